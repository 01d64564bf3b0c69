/*
 * Tints the ball red while it falls through platforms and back to normal when it hits something.
 * AddListener subscribes to both messages and applies the normal look at once; RemoveListener
 * removes both subscriptions.
 */
using UnityEngine;

public class BallChangeColor : MonoBehaviour {
  public Material mMat;
  public Material redMat;
  public ParticleSystem ps;
  public Color oriColor;
  public Color redColor;

	public void AddListener () {
    Messenger.AddListener<int> ("Messenger_PassPlatform", PassPlatform);
    Messenger.AddListener ("Messenger_BallHitCollider", BallHitCollider);
    BallHitCollider ();
  }

  public void RemoveListener () {
    Messenger.RemoveListener<int> ("Messenger_PassPlatform", PassPlatform);
    Messenger.RemoveListener ("Messenger_BallHitCollider", BallHitCollider);
  }

  private void PassPlatform (int continueCount) {
    // Only counts above 1 turn the ball red. Passes broadcast the count before it rises, so red
    // starts on the third platform in a row.
    if (continueCount > 1) {
      if (mMat != null) {
        renderer.material = redMat;
      }
      if (ps != null) {
        ps.startColor = redColor;
      }
    }
  }

  private void BallHitCollider () {
    if (mMat != null) {
      renderer.material = mMat;
    }
    if (ps != null) {
      ps.startColor = oriColor;
    }
  }

}
