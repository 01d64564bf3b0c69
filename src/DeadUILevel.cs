/*
 * Shows the current and next level numbers and a fill bar with an icon that follows the fill.
 */
using UnityEngine;

public class DeadUILevel : MonoBehaviour{
	public UILabel currLevel;
	public UILabel nextLevel;
	public UISprite processUISprite;
	public Transform processIcon;

	public void SetProcess(int level,float process){
		currLevel.text = level.ToString();
		nextLevel.text = (level + 1).ToString();

		processUISprite.fillAmount = process;
		// The icon moves from y 189 at no fill to y -190 at full fill; for example, 0.5 gives y
		// -0.5.
		processIcon.localPosition = Vector3.Lerp(Vector3.up * 189,Vector3.up * -190,processUISprite.fillAmount);
	}
}
