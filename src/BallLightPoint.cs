/*
 * Toggles a yellow light point. isShow remembers whether it should be visible, so StartRotate
 * hides it for a spin and StopRotate restores it only if it was shown.
 */
using UnityEngine;

public class BallLightPoint : MSingleton<BallLightPoint> {
  public GameObject yellowLightPoint;

  private bool isShow = false;

  void Awake () {
    base.Awake ();
  }

  public void Show () {
    isShow = true;
    NGUITools.SetActive (yellowLightPoint, true);
  }

  public void Hide () {
    isShow = false;
    NGUITools.SetActive (yellowLightPoint, false);
  }

  public void StartRotate () {
    if (isShow) {
      NGUITools.SetActive (yellowLightPoint, false);
    }
  }

  public void StopRotate () {
    if (isShow) {
      NGUITools.SetActive (yellowLightPoint, true);
    }
  }
}
