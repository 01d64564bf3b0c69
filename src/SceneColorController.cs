/*
 * Tints the background and cylinder materials as the ball passes platforms in a row, and fades
 * them back after a hit. Pass picks a target color from the streak count and sets isChange. Update
 * then lerps both background materials toward that target each frame, plus the cylinder rim color
 * unless the Diffuse swap in Start is active. HitCollider clears isChange and starts BeOri to ease
 * back to the original colors. In Story mode the second background layer fades in once
 * PlatformManager progress passes one third, and StartGame resets these stages.
 */
using UnityEngine;
using System.Collections;

public class SceneColorController : MonoBehaviour {
	
	/** 为了解决平台和背景的分离问题 不同色系*/
	private Material basketballBgMat;
	
	private Material bgMat;
	
	/** 为了解决平台和背景的分离问题 不同色系*/
	private Color basketballBgOriColor, basketballBgGrowColor;
	
	private Material basketballCylinderMat;
	
	private Color basketballCylinderOriColor, basketballCylinderGrowColor;
	
	/** 公开: 琴键BgMat */
	public Material pianoBgMat;
	
	/** 公开: 琴键CylinderMat */
	public Material pianoCylinderMat;
	
	/** 公开: 琴键BgMat原始颜色 */
	public Color pianoBgOriColor;
	
	/** 公开: 琴键BgMat生长颜色 */
	public Color pianoGrowColor;
	
	/** 公开: 琴键Cylinder原始颜色 */
	public Color pianoCylinderOriColor;
	
	/** 公开: 琴键CylinderMat生长颜色 */
	public Color pianoCylinderGrowColor;
	
	/** 公开: 使用以下用**************/
	public bool isUseManyColor = false;
	
	/** 公开：音乐平台的颜色 */
	public Color[] pianoBgGrowColorArr;
	
	/** 公开：音乐圆柱的颜色 */
	public Color[] pianoCylinderGrowColorArr;
	
	/** 是否生长 */
	private bool isChange = false;
	
	/** 私有：目标著色 */
	private Color targetBasketballBgMatColor;
	
	/** 私有：目标高光 */
	private Color targetBasketballCylinderMatColor;
	
	/** 是否normal径 */
	private bool isCylinderNormalMat = false;
	
	/** 公开：第二个效果的go */
	public GameObject effect02;
	
	/** 公开：第二个效果的背景render */
	public Renderer effect02BgRenderer;
	
	/** 公开：背景的原始颜色 */
	public Color bgOriColor;
	
	/** 公开：背景的红色 */
	public Color bgRedColor;
	
	/** 公开：第三个效果go */
	public GameObject effect03;
	
	/** 私有：当前的进度，1 2 3 */
	private int currProcess = 0;
	
	/** 公开：当前的最大数 */
	public int maxCount = 6;
	
	/** 私有：过渡速度 */
	private float crossSpeed = 20;
	
	void Awake()
	{
		basketballBgMat = pianoBgMat;
		bgMat = effect02BgRenderer.material;
		
		// Render queue 2900 sits just below Unity's Transparent queue at 3000, so both backgrounds
		// draw before ordinary transparent objects.
		bgMat.renderQueue = 2900;
		basketballBgMat.renderQueue = 2900;
		
		basketballBgOriColor = pianoBgOriColor;
		basketballBgGrowColor = pianoGrowColor;
		
		basketballCylinderMat = pianoCylinderMat;
		basketballCylinderOriColor = pianoCylinderOriColor;
		basketballCylinderGrowColor = pianoCylinderGrowColor;
		
		Messenger.AddListener<int>("Messenger_PassPlatform", Pass);
		Messenger.AddListener("Messenger_BallHitCollider", HitCollider);
		
		// 初始化
		basketballBgMat.SetColor("_MainColor", basketballBgOriColor);
		bgMat.SetColor("_MainColor", basketballBgOriColor);

		if (!isCylinderNormalMat) {
			basketballCylinderMat.SetColor("_RimColor", basketballCylinderOriColor);
		}
		
		Messenger.AddListener("Messenger_StartGame", StartGame);
		
		if (isUseManyColor) 
		{
			// With the color arrays in use, the streak index is capped by the background array's
			// length, so the cylinder array needs at least that many entries.
			maxCount = pianoBgGrowColorArr.Length;
		}
	}
	
	/** 信使：设置背景的颜色 */
	public void SetNewBgColor(Color oriColor)
	{
		this.basketballBgOriColor = oriColor;
		this.pianoBgOriColor = oriColor;
		this.bgOriColor = oriColor;
	}
	
	/** 信使：设置圆柱的颜色 */
	public void SetNewCylinderColor(Color oriColor)
	{
		this.basketballCylinderOriColor = oriColor;
	}
	
	/** 因为平台用了normal的shader 数值上发生了变化，所以需要额外处理 */
	void Start() 
	{
		// On one specific phone model the cylinder switches to the built-in Diffuse shader.
		// isCylinderNormalMat then keeps every later _RimColor write off that material.
		if (Platform.GetPhoneModel() == "SM-T210")
		{
			pianoCylinderMat.shader = Shader.Find("Diffuse");
			isCylinderNormalMat = true;
		}
	}
	
	void Update()
	{
		if (isChange) 
		{
			
			// Each frame closes a fraction crossSpeed*deltaTime of the remaining gap, about 0.33
			// at 60 fps, so the color settles within a few frames. Color.Lerp clamps factors above
			// 1, which makes the color snap.
			basketballBgMat.SetColor("_MainColor", 
				Color.Lerp(basketballBgMat.GetColor("_MainColor"), targetBasketballBgMatColor, crossSpeed * Time.deltaTime));
			
			bgMat.SetColor("_MainColor", 
				Color.Lerp(bgMat.GetColor("_MainColor"), targetBasketballBgMatColor, crossSpeed * Time.deltaTime));
			
			if (!isCylinderNormalMat)
			{
				basketballCylinderMat.SetColor("_RimColor", 
				Color.Lerp(basketballCylinderMat.GetColor("_RimColor"), targetBasketballCylinderMatColor, crossSpeed * Time.deltaTime));
			}
		}
	}
	
	/** 私有: 经过平台 */
	void Pass(int continuousCount)
	{
		// 背景->背景层2
		if (GameController.CurrGameType.Equals(GameType.Story) && currProcess != 3 && currProcess != 2)
		{
			if (currProcess == 1 && MSingleton<PlatformManager>.Instance.GetProcess > 0.333f)
			{
				ChangeToSecondEffect();
			}
			else if (currProcess == 2 && MSingleton<PlatformManager>.Instance.GetProcess > 0.666f)
			{
				ChangeToThirdEffect();
			}
		}
		
		// Stopping BeOri keeps a fade-back still in progress from fighting the new target.
		StopCoroutine("BeOri");
		isChange = true;
		// Example with maxCount 6: a streak of 9 picks index 5. In the blend branch, 9 gives
		// min(10/6, 1) = 1, the full grow color, while a streak of 2 gives 3/6 = 0.5.
		int currIndex = Mathf.Min(continuousCount, maxCount - 1);
		if (isUseManyColor) 
		{
			targetBasketballBgMatColor = pianoBgGrowColorArr[currIndex];
			targetBasketballCylinderMatColor = pianoCylinderGrowColorArr[currIndex];
		}
		else
		{
			targetBasketballBgMatColor = 
			Color.Lerp(basketballBgOriColor, basketballBgGrowColor, Mathf.Min((continuousCount + 1)/6f, 1));
			
			targetBasketballCylinderMatColor = 
			Color.Lerp(basketballCylinderOriColor, basketballCylinderGrowColor, Mathf.Min((continuousCount + 1)/6f, 1));
		}
	}
	
	/** 私有：碰撞到collier */
	void HitCollider()
	{
		// Only the first hit after a pass starts BeOri, because further hits find isChange false.
		if (isChange)
		{
			isChange = false;
			StartCoroutine("BeOri");
		}
	}
	
	/**************** 第一个效果 *********************/
	/** 私有: 回到原始 */
	IEnumerator BeOri()
	{
		// Runs for about half a second and closes 3*deltaTime of the gap each frame, about 5% at
		// 60 fps. That leaves roughly a fifth of the difference after 30 frames.
		float timer = 0.5f;
		while (timer > 0)
		{
			timer -= Time.deltaTime;
			basketballBgMat.SetColor("_MainColor", 
				Color.Lerp(basketballBgMat.GetColor("_MainColor"), basketballBgOriColor, 3 * Time.deltaTime));
			
			bgMat.SetColor("_MainColor", 
				Color.Lerp(bgMat.GetColor("_MainColor"), basketballBgOriColor, 3 * Time.deltaTime));
			
			if (!isCylinderNormalMat)
			{
				basketballCylinderMat.SetColor("_RimColor", 
					Color.Lerp(basketballCylinderMat.GetColor("_RimColor"), basketballCylinderOriColor, 3 * Time.deltaTime));
			}

			yield return null;
		}
	}
	/**************** 第三个效果 *********************/
	private void StartGame()
	{
		StopCoroutine("TransitSecond");
		StopCoroutine("TransitThird");
		NGUITools.SetActive(effect02, false);
		NGUITools.SetActive(effect03, false);
		currProcess = 1;
		bgOriColor.a = 0;
		effect02BgRenderer.material.SetColor("_MainColor", bgOriColor);
		// Restores the fade-back target, which ChangeToThirdEffect replaces with the red color.
		basketballBgOriColor = pianoBgOriColor;
		
		StartCoroutine("BeOri");
	}
	
	private void ChangeToSecondEffect()
	{
		NGUITools.SetActive(effect02, true);
		StartCoroutine("TransitSecond");
		currProcess = 2;
	}
	
	IEnumerator TransitSecond()
	{
		float timer = 0;
		while (timer <= 1)
		{
			timer += Time.deltaTime;
			// Alpha rises with elapsed seconds and reaches 1 after about one second.
			bgOriColor.a = timer/1;
			effect02BgRenderer.material.SetColor("_MainColor", bgOriColor);
			yield return null;
		}
	}
	
	private void ChangeToThirdEffect()
	{
		StopCoroutine("TransitSecond");
		NGUITools.SetActive(effect03, true);
		StartCoroutine("TransitThird");
		currProcess = 3;
		basketballBgOriColor = bgRedColor;
	}
	
	IEnumerator TransitThird()
	{
		float timer = 0;
		while (timer <= 1)
		{
			timer += Time.deltaTime;
			// Blends from bgOriColor, with whatever alpha TransitSecond left, to bgRedColor over
			// about one second.
			Color targetColor = Color.Lerp(bgOriColor, bgRedColor, timer/1);
			effect02BgRenderer.material.SetColor("_MainColor", targetColor);
			yield return null;
		}
	}
}
