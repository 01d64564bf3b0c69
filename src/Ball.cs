/*
 * Controls the falling ball: it reacts to trigger hits on colliders tagged Normal, Fail or
 * Success, and Update detects when the ball drops past the current platform. Each platform passed
 * raises continuousCount, and a Normal or Fail hit after three passes smashes the platform instead
 * of bouncing or dying. Results go out as Messenger broadcasts and calls to PlatformManager,
 * BallScale, sound and particle singletons. The start and revive messages reset the ball.
 * Pass-football mode switches global gravity and drag between passing and dropping, and a success
 * spins rotateCircle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Ball : MSingleton<Ball> {
  public float startSize;

  /// <summary>
  /// Number of platforms passed since the last hit. Every OnTriggerEnter that gets past its early
  /// returns resets it.
  /// </summary>
  private int continuousCount = 0;

  private Animation mAnima;

  private BallPhysics ballPhysics;

  public GameObject successEffect = null;

  private Transform mTrans = null;

  public float startDrag = 1.5f, endDrag = 0.5f;

  /// <summary>
  /// Once this many platforms (3) are passed in a row, the next Normal or Fail hit smashes the
  /// platform instead of bouncing or killing the ball.
  /// </summary>
  private int superContinuousCount = 3;

  private bool setUpvelocity = false;

  private bool isSuccess = false;

  public float yOffset = -0.9f;

  /// <summary>
  /// Time.time of the last trigger hit, used to spot several triggers firing in one frame.
  /// </summary>
  private float lastCollisionTime = -1f;

  public Material faceMat;
  public Texture faceUp;
  public Texture faceDown;

  public float passDrag;
  // 控制方向
  public Vector3 passVelocity;
  public float dropGravity;
  public float dropDrag;

  public bool isPassFootball;

  public float dropEffectOffsetY = 0f;
  public float dropEffectPosZ;
  public Vector3 dropEffectEuler;

  public GameObject ballEntity;

  public GameObject deadPS;

  private float rotateSpeed;
  private Vector3 rotateAroundAxis = new Vector3(0f, 30f, -2.3f);

  private bool isRotateStart = false;
  /// <summary>
  /// A success sets this, and the next non-endless GameStart then plays the three-circle intro spin
  /// and clears it.
  /// </summary>
  public bool IsRotateStart {
    set {
      isRotateStart = value;
    }
    get {
      return isRotateStart;
    }
  }
  public Transform rotateCircle;

  /// <summary>
  /// Turned off for 0.35 s after a bounce or a death, so Update does not count the platform just
  /// hit as passed.
  /// </summary>
  private bool isCheckPassPlatform = true;

  private Vector3 successSpeed;

  private bool isSameFrame = false;
  /// <summary>
  /// Set by a smash so that further triggers in the same frame are ignored.
  /// </summary>
  private bool isSuperBreakInSameFrame = false;
  private Transform deadPSEffectTrans;

  public Camera ballCamera;
  public Camera mainCamera;
  private int cullingMaskNotRotate = 2871;
  private int cullingMaskRotate = 3895;
  private bool isPlayRotate = false;

  void Awake () {
    base.Awake ();

    ballPhysics = GetComponent<BallPhysics> ();

    mTrans = transform;

    Messenger.AddListener ("Messenger_StartGame", GameStart);
    Messenger.AddListener ("Messenger_Revive", Revive);
  }

  private int SumDistinctValuesOfAllSubarrays (int[] arr) {
    int total = 0;
    List<int> arrList = new List<int> ();
    for (int i = 0; i < arr.Length; i ++) {
      for (int j = i; j < arr.Length; j ++) {
        int temp = 0;
        for (int k = i; k <= j; k ++) {
          if (arrList.Contains (arr[k])) {
            continue;
          }
          Debug.Log (arr[k]);
          temp += arr[k];
          arrList.Add (arr[k]);
        }
        total += temp;
        arrList.Clear ();
      }
    }
    return total;
  }

  void OnTriggerEnter (Collider other) {
    if (!GameController.IsGameActive) {
      return;
    }

    // Time.time does not change within a frame, so equality means another trigger already fired
    // this frame. Drop effects are then skipped, and after a smash the whole hit is dropped.
    if (Time.time == lastCollisionTime) {
      isSameFrame = true;
      if (isSuperBreakInSameFrame) {
        return;
      }
    } else {
      isSameFrame = false;
      isSuperBreakInSameFrame = false;
    }

    lastCollisionTime = Time.time;

    // In pass-football mode every hit first switches gravity off and sets the pass drag.
    StartPass ();

    if (other.gameObject.CompareTag ("Normal")) {
      Messenger.Broadcast ("Messenger_BallHitCollider");

      // On a Normal hit the motivate tip needs at least two passed platforms; Fail and Success
      // hits show it from one.
      if (continuousCount > 1) {
        Messenger.Broadcast<int> ("Messenger_ShowMotivateTip", continuousCount);
      }

      // Smash: the platform breaks, the count is broadcast and then cleared, and the ball gets a
      // new velocity instead of a plain bounce.
      if (continuousCount >= superContinuousCount) {
        PlatformManager.Instance.HitPlatform (true);
        ParticleSystemController.Instance.ShowShockEffect (continuousCount);
        Messenger.Broadcast<int> ("Messenger_PassPlatform", continuousCount);
        Messenger.Broadcast ("Messenger_BallHitCollider");
        ballPhysics.SetVelocity ();
        ResetContinuousCount ();
        PlayDropPS (other.transform);
        SoundController.Instance.PlayEffect (SoundsType.Break_Crush);
        if (faceUp != null) {
          faceMat.SetTexture ("_MainTex", faceUp);
        }
        BallScale.Instance.PlayScaleAnima ();
        Messenger.Broadcast ("Messenger_BallHitPlatform");
        Platform.Vibrate (50);
        // Makes other triggers in this frame return early, so a second collider cannot also bounce
        // or kill the ball.
        isSuperBreakInSameFrame = true;
      } else {
        if (isPassFootball) {
          FollowBallNpc.Instance.MoveToOriginal ();
        }
        ballPhysics.SetVelocity ();
        PlayDropPS (other.transform);
        SoundController.Instance.PlayEffect (SoundsType.Drop_Leaf);
        BallScale.Instance.PlayScaleAnima ();
        Messenger.Broadcast ("Messenger_BallHitPlatform");
        PlatformManager.Instance.PlatformPlayAnimation ();
        PlayRipple (other.transform);
        // Turns off pass detection for 0.35 s while the ball bounces off this platform.
        isCheckPassPlatform = false;
        Invoke ("SetCheckPassPlatform", 0.35f);
        PlatformManager.Instance.HitPlatform (true);
      }
    } else if (other.gameObject.CompareTag ("Fail")) {
      Messenger.Broadcast ("Messenger_BallHitCollider");
      if (continuousCount > 0) {
        Messenger.Broadcast<int> ("Messenger_ShowMotivateTip", continuousCount);
      }
      if (continuousCount >= superContinuousCount) {
        PlatformManager.Instance.HitPlatform (true);
        ParticleSystemController.Instance.ShowShockEffect (continuousCount);
        Messenger.Broadcast<int> ("Messenger_PassPlatform", continuousCount);
        Messenger.Broadcast ("Messenger_BallHitCollider");
        ballPhysics.SetVelocity ();
        ResetContinuousCount ();
        PlayDropPS (other.transform);
        SoundController.Instance.PlayEffect (SoundsType.Break_Crush);
        if (faceUp != null) {
          faceMat.SetTexture ("_MainTex", faceUp);
        }
        BallScale.Instance.PlayScaleAnima ();
        Messenger.Broadcast ("Messenger_BallHitPlatform");
        Platform.Vibrate (50);
        isSuperBreakInSameFrame = true;
      } else {
        // Without a smash the ball dies: physics freezes, the ball entity hides, and the death
        // effect plays. In story mode the current level is also recorded as failed.
        ballPhysics.SetKinematic (true);
        Messenger.Broadcast ("Messenger_GameFail");
        NGUITools.SetActive (ballEntity, false);
        PlayDeadPS ();
        SoundController.Instance.PlayEffect (SoundsType.Dead);
        PlayRipple (other.transform);
        PianoKey key = other.gameObject.GetComponent<PianoKey> ();
        if (key != null) {
          key.PlayEffect ();
        }
        if (GameController.CurrGameType == GameType.Story) {
          FlurryManager.RecordFlurry (FlurryManager.Event_Level.Level_Fail, PlayerPrefsManger.CURRLEVEL.ToString ());
        }
        isCheckPassPlatform = false;
        Invoke ("SetCheckPassPlatform", 0.35f);
      }
    } else if (other.gameObject.CompareTag ("Success")) {
      // The final platform ends the level, whatever the count.
      PlatformManager.Instance.HitPlatform (true);
      if (continuousCount > 0) {
        Messenger.Broadcast<int> ("Messenger_ShowMotivateTip", continuousCount);
      }
      Messenger.Broadcast ("Messenger_BallHitCollider");
      isSuccess = true;
      Messenger.Broadcast ("Messenger_GameSuccess");
      SoundController.Instance.PlayEffect (SoundsType.Win);
      PlayDropPS (other.transform);
      BallScale.Instance.PlayScaleAnima ();
      PlatformManager.Instance.PlatformPlayAnimation ();
      PlayRipple (other.transform);
      ballPhysics.SetVelocity ();
      PlatformManager.Instance.DestroySuccessPlatform ();
      // Starts the four-circle spin now; the flag makes the next GameStart play the intro spin.
      StartRotate (false);
      isRotateStart = true;
    } else if (isPassFootball) {
      ballPhysics.SetVelocity ();
      // 重复代码
      Messenger.Broadcast ("Messenger_BallHitPlatform");
      BallScale.Instance.PlayScaleAnima ();
    }
    // Every hit that gets this far ends the run, so the count resets and the ball shows faceUp.
    ResetContinuousCount ();
    if (faceUp != null) {
      faceMat.SetTexture ("_MainTex", faceUp);
    }
  }

  private void SetCheckPassPlatform () {
    isCheckPassPlatform = true;
  }

  void Update () {
    if (!GameController.IsGameActive) {
      return;
    }

    // The ball has passed a platform when its y plus yOffset is below the platform's y. With the
    // default -0.9, a ball at 10.5 over a platform at 10 gives 9.6 and counts as a pass.
    if (mTrans.position.y + yOffset < PlatformManager.GetCurrPlatformPos ().y 
        && isCheckPassPlatform) {
      PlatformManager.Instance.HitPlatform (false);
      StartDrop ();
      // The count is broadcast before the increment, so the first platform passed reports 0 and
      // the third reports 2.
      Messenger.Broadcast<int> ("Messenger_PassPlatform", continuousCount);
      Messenger.Broadcast<int> ("Messenger_ShowContinueTip", continuousCount);
      SoundController.Instance.PlayEffect (SoundsType.Break_Break);
      AddContinuousCount ();
      if (faceDown != null) {
        faceMat.SetTexture ("_MainTex", faceDown);
      }
      if (isPassFootball) {
        FollowBallNpc.Instance.MoveToTop ();
      }
    }

    if (!isPassFootball && !isPlayRotate) {
      // Drag moves from startDrag to endDrag as platform progress rises; with the defaults,
      // progress 0.5 gives drag 1.0. Pass mode and the spin skip this and keep their own drag.
      ballPhysics.Rigid.drag = Mathf.Lerp (startDrag, endDrag, PlatformManager.Instance.GetProcess);
    }
  }

  void LateUpdate () {
    if (setUpvelocity && !isPassFootball) {
      ballPhysics.SetVelocity ();
      setUpvelocity = false;
    }
  }

  private void Revive () {
    isSuccess = false;
    NGUITools.SetActive (ballEntity, true);
    ballPhysics.SetKinematic (false);
    NGUITools.SetActive (successEffect, false);
    // Puts the ball back 30 units above where it died, or 19.5 in pass mode, and resets the camera
    // to the same spot GameStart uses.
    mTrans.localPosition += Vector3.up * 30f;
    if (isPassFootball) {
      mTrans.localPosition -= Vector3.up * 10.5f;
      StartDrop ();
    }
    StopDeadPS ();
    BallScale.Instance.StopPlay ();
    Camera.main.transform.position = new Vector3 (0f, 44.33154f, -50f);
  }

  private void GameStart () {
    StopRotate ();

    isSuccess = false;
    NGUITools.SetActive (ballEntity, true);
    ballPhysics.SetKinematic (false);
    BallScale.Instance.StopPlay ();
    NGUITools.SetActive (successEffect, false);
    // Fixed start position; pass mode starts lower and drops under its own gravity.
    mTrans.localPosition = new Vector3 (0f, 50f, -9.7f);
    if (isPassFootball) {
      mTrans.localPosition = new Vector3 (0f, 39.43f, -9f);
      StartDrop ();
    }
    mTrans.localRotation = Quaternion.identity;
    Camera.main.transform.position = new Vector3 (0f, 44.33154f, -50f);

    StopDeadPS ();

    if (isPassFootball) {
      FollowBallNpc.Instance.MoveToOriginal ();
    }

    // Endless games never play the intro spin, and the flag is cleared after one use.
    if (GameController.CurrGameType == GameType.Endless) {
      isRotateStart = false;
    }

    // Intro spin: the ball starts 100 units higher and the camera 90 higher, and the ball is
    // thrown down at 150 while rotateCircle turns three full circles.
    if (isRotateStart) {
      mTrans.localPosition += Vector3.up * 100f;
      Camera.main.transform.position += Vector3.up * 90f;
      StartRotate (true);
      isRotateStart = false;
      rigidbody.velocity = Vector3.down * 150f;
    }
  }

  private void ResetContinuousCount () {
    continuousCount = 0;
  }

  private void AddContinuousCount () {
    continuousCount ++;
  }

  private void PlayRipple (Transform collision) {
    // Ripples only appear when the theme allows platform effects; each one goes back to the pool
    // after 0.4 s.
    if (!ThemeManager.Instance.IsShowPlatformEffect) {
      return;
    }
    Transform trans = PoolController.Instance.SpawnItem (ConstantVar.ResourcePath_Particle_PlatformEffect, "Pool_Particle");
    trans.position = collision.transform.position;
    trans.rotation = Quaternion.Euler (Vector3.zero);
    StartCoroutine ("DespawnPlatformEffect", trans);
  }

  IEnumerator DespawnPlatformEffect (Transform trans) {
    yield return new WaitForSeconds (0.4f);
    PoolManager.Pools["Pool_Particle"].Despawn (trans);
  }

  IEnumerator DoScaleAnimation () {
    float timer = 0;
    mTrans.localScale = new Vector3 (0.85f, 0.55f, 0.85f);
    while (timer < 0.2f) {
      timer += Time.deltaTime;
    }
    yield return null;
  }

  private void PlayDropPS (Transform other) {
    // Only the first trigger of a frame spawns a drop effect.
    if (isSameFrame) {
      return;
    }
    Transform trans = PoolController.Instance.SpawnItem (ConstantVar.ResourcePath_Particle_DropEffect, "Pool_Particle");
    trans.localRotation = Quaternion.Euler (Vector3.right * -90f);
    // Four themes use fixed heights above the platform. Every other theme uses dropEffectOffsetY,
    // dropEffectPosZ and dropEffectEuler from the inspector.
    if (ThemeManager.Instance.themeType == ThemeType.Horse01) {
      trans.position = new Vector3 (0f, other.transform.position.y + 1.6f, -11f);
    } else if (ThemeManager.Instance.themeType == ThemeType.Glow02) {
      trans.position = new Vector3 (0f, other.transform.position.y + 2f, -11f);
    } else if (ThemeManager.Instance.themeType == ThemeType.BasketBall01) {
      trans.position = new Vector3 (0f, other.transform.position.y + 0.8f, -11f);
      trans.localRotation = Quaternion.identity;
    } else if (ThemeManager.Instance.themeType == ThemeType.BasketBall02) {
      trans.position = new Vector3 (0f, other.transform.position.y + 1.3f, -11f);
      trans.localRotation = Quaternion.identity;
    } else {
      trans.position = new Vector3 (0f, other.transform.position.y + dropEffectOffsetY, dropEffectPosZ);
      trans.localRotation = Quaternion.Euler (dropEffectEuler);
    }
    // Parenting the effect to the platform's parent makes it move with the platforms.
    trans.parent = other.transform.parent;
    PlatformManager.Instance.SpawnDropEffect (trans);
    NGUITools.SetActive (trans.gameObject, false);
    NGUITools.SetActive (trans.gameObject, true);
  }

  private void PlayDeadPS () {
    BallDead.Instance.ShowDeadPS ();
  }

  private void StopDeadPS () {
    BallDead.Instance.HideDeadPS ();
  }

  private void StartDrop () {
    if (!isPassFootball) {
      return;
    }

    // Physics.gravity is global, so this changes gravity for every rigidbody in the scene, not
    // only the ball.
    Physics.gravity = Vector3.up * dropGravity;
    ballPhysics.Rigid.drag = dropDrag;
  }

  private void StartPass () {
    if (!isPassFootball) {
      return;
    }

    Physics.gravity = Vector3.zero;
    ballPhysics.Rigid.drag = passDrag;
  }

  void Pass (Vector3 speed) {
    if (!isPassFootball) {
      return;
    }

    ballPhysics.SetVelocity (speed);
    // An upward kick cancels any pending StartDrop, so gravity stays off while the ball rises.
    if (speed.y > 0f) {
      CancelInvoke ("StartDrop");
    }
  }

  /// <summary>
  /// Kicks the ball with passVelocity while gravity is off. The drop gravity comes back 0.68 s
  /// later, and this Invoke is scheduled after Pass has already cancelled any earlier one.
  /// </summary>
  private void PassByDestroy () {
    if (!isPassFootball) {
      return;
    }

    StartPass ();
    Pass (passVelocity);
    FollowBallNpc.Instance.MoveToOriginal ();
    Invoke ("StartDrop", 0.68f);
  }

  /// <summary>
  /// Restarts the spin by name, with three circles at game start and four on success. It hides the
  /// ball camera and changes the main camera mask until the spin ends or StopRotate runs.
  /// </summary>
  private void StartRotate (bool isStart = false) {
    if (isStart) {
      StopCoroutine ("RotateAroundCylinder");
      StartCoroutine ("RotateAroundCylinder",3);
    } else {
      StopCoroutine ("RotateAroundCylinder");
      StartCoroutine ("RotateAroundCylinder",4);
    }
    NGUITools.SetActive (ballCamera.gameObject, false);
    mainCamera.cullingMask = cullingMaskRotate;
  }

  private void StopRotate () {
    StopCoroutine ("RotateAroundCylinder");
    rotateCircle.localEulerAngles = Vector3.zero;
    isPlayRotate = false;
    BallLightPoint.Instance.StopRotate ();
    NGUITools.SetActive (ballCamera.gameObject, true);
    mainCamera.cullingMask = cullingMaskNotRotate;
  }

  /// <summary>
  /// Turns rotateCircle about Y through 360 times circles degrees, so four circles means 1440.
  /// Speed rises at 4600 per second up to 1000 in the first 45 degrees and falls at 1300 per second
  /// down to 200 in the last 45. The success spin waits 0.8 s first, and the end restores the same
  /// state StopRotate does.
  /// </summary>
  IEnumerator RotateAroundCylinder (int circles) {
    BallLightPoint.Instance.StartRotate ();
    isPlayRotate = true;
    rigidbody.drag = 4;
    if (circles == 4) {
      yield return new WaitForSeconds (0.8f);
    }
    rotateCircle.localEulerAngles = Vector3.zero;
    float eulerY = 0.0f;
    float targetEulerY = 360 * circles;
    float speed = 0.0f;
    while (eulerY <= targetEulerY) {
      if (eulerY < 45) {
        speed = Mathf.Min (speed + Time.deltaTime * 4600, 1000);
      }
      if (eulerY > targetEulerY - 45) {
        speed = Mathf.Max (speed - Time.deltaTime * 1300, 200);
      }      
      eulerY += Time.deltaTime * speed;
      rotateCircle.localEulerAngles = Vector3.up * eulerY;
      yield return null;
    }
    rotateCircle.localEulerAngles = Vector3.zero;
    isPlayRotate = false;
    BallLightPoint.Instance.StopRotate ();
    NGUITools.SetActive (ballCamera.gameObject, true);
    mainCamera.cullingMask = cullingMaskNotRotate;
  }

}
