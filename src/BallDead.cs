/*
 * Shows one of several death effects at the ball's position. Awake hides them all, and the current
 * type is used as the index into deadEffects, so the array order must match the enum. HideDeadPS
 * hides only the current type, so changing the type while an effect shows leaves the old one
 * visible.
 */
using UnityEngine;

public class BallDead : MSingleton<BallDead> {
  public enum DeadEffectType {
    Pop = 0,
    Bomb = 1,
    Skull = 2,
    Mud = 3
  };

  public GameObject[] deadEffects;

  private DeadEffectType currDeadEffectType;

  void Awake () {
    base.Awake ();

    for (int i = 0; i < deadEffects.Length; i ++) {
      NGUITools.SetActive (deadEffects[i], false);
    }
  }

  public void ChangeDeadEffectType (DeadEffectType deadEffectType) {
    currDeadEffectType = deadEffectType;
  }

	public void ShowDeadPS () {
    transform.position = Ball.Instance.transform.position;
    NGUITools.SetActive (deadEffects[(int)currDeadEffectType], true);
  }

  public void HideDeadPS () {
    NGUITools.SetActive (deadEffects[(int)currDeadEffectType], false);
  }
}
