/*
 * Builds and tears down a downward spiral of pooled platforms and the staff cylinders around it,
 * for both story and endless games, driven by the start, pass-platform and revive messages
 * registered in Awake. Story mode keeps every platform in a list indexed by currPlatformIndex,
 * while endless mode keeps a queue whose head is the current platform. In both modes, passing a
 * platform removes it (by a break effect or a falling-parts coroutine) and builds one more below,
 * so the same number stays ahead (in story mode, until the end platform exists). Cylinders come
 * either as tall repeated columns or as fixed-height pieces placed with each platform, and a
 * descending list of cylinders more than 15 units below the current platform is trimmed as play
 * goes down. Init must run before any pass or revive: it stops coroutines, returns everything to
 * the pool and rebuilds the shared state, some of which is static so the static getters can read
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controllers the generate and destroy of platform.
/// </summary>
public class PlatformManager : MSingleton<PlatformManager>
{
    #region Define
    public Color[] lightLineColorArr;
    /// <summary>
    /// Parent for every staff cylinder spawned here, so cylinder positions set through
    /// localPosition are relative to it rather than to this manager.
    /// </summary>
    public Transform cylindersParent;

    //平台组和五线谱圆柱组所使用的实际变量
    private static int currPlatformIndex = 0;
    /// <summary>
    /// Set to currPlatforms.Count when the end platform is born, so it counts every platform of the
    /// level including the start one.
    /// </summary>
    private int currPlatformsCount = 0;
    /// <summary>
    /// Story-mode cylinders, tall and fixed-height alike; ClearCylinders returns every non-null
    /// entry to Pool_Platform.
    /// </summary>
    private List<GameObject> currCylinders = new List<GameObject>();
    /// <summary>
    /// Vertical spacing between consecutive tall cylinders; the story, music-box and endless
    /// cylinder layouts all step by this value.
    /// </summary>
    private float cylinderHeight = 125.6f;
    /// <summary>
    /// Local y of the most recently born platform; each new platform subtracts its tier's height
    /// step first, so the tower grows downward from the start platform at 0.
    /// </summary>
    private float currentYOffset = 0f;
    /// <summary>
    /// Yaw in degrees for the next platform, reset to -20 in Init and shifted by a random signed
    /// step after each placement (before it, for the harder tiers).
    /// </summary>
    private float constructAngle = -20f;
    /// <summary>
    /// Index passed to the story builders for the next platform; it counts the start platform too,
    /// so Init's eight calls (indices -1 to 6) leave it at 8.
    /// </summary>
    private int currBornIndex = 0;
    /// <summary>
    /// Level data for the running story game, loaded in Init and read by the builders and by
    /// GetProcess.
    /// </summary>
    private StageStory currStageStory;

    //复活次数
    private int reviveCount = 0;
    
    //变色和涟漪的实适用变量
    public float offset = 0.2f;
    public float duration = 0.3f;
    public AnimationCurve curve;

    //破碎效果
    public AnimationCurve platformRotateCurve;
    public AnimationCurve platformRotateCurveTest;

    //钢琴按键及线
    public AnimationCurve pianoKeyAnimaCurve;
    public AnimationCurve pianoLightLineAnimaCurve;
    public Material pianoKeyOriMat;
    public Material pianoKeyBeHitMat;

    //是否为音乐盒五线谱
    public bool isMusicBoxCylinders;
    /// <summary>
    /// Music box moved to sit 4 units above the platform being hit or revived, and parked at local
    /// y 120 by ClearCylinders.
    /// </summary>
    public Transform musicBoxTrans;
    /// <summary>
    /// Its game object is switched off and on in MoveAwayCylinder so the animation starts over.
    /// </summary>
    public Animator musicBoxAnim;
    /// <summary>
    /// Cylinders more than 15 units below the current platform, kept in descending height order;
    /// UpdateMusicNoteCylinder trims from the front and GetNoteParentCylinder reads the front.
    /// </summary>
    private List<Transform> musicNoteRotateCylinders = new List<Transform>();
    /// <summary>
    /// Maps a story platform to the fixed-height cylinder spawned 4 units above it, so HitPlatform
    /// can find and fade that cylinder; each platform may be a key only once, because
    /// Dictionary.Add throws on duplicates.
    /// </summary>
    private Dictionary<Transform, Transform> platformCylinderDic = new Dictionary<Transform, Transform>();
    /// <summary>
    /// Switch checked by both BornStoryFixedHeightCylinderNew overloads before they place a
    /// per-platform cylinder.
    /// </summary>
    public bool isFixedHeightCylinderNew = true;
    /// <summary>
    /// Pool preloading runs on the first Init only.
    /// </summary>
    private bool isInitPool = false;

    //延迟消除圆柱
    private List<Transform> delayCylinders = new List<Transform>();

    //破碎效果
    private List<Collider> PlatformColliders = new List<Collider>();
    /// <summary>
    /// Collider-keyed copies taken from each breaking PlatformEntity; DestroyPlatform removes its
    /// own entries at the end and ClearPlatforms clears them all.
    /// </summary>
    private Dictionary<Collider, Vector3> platformPartPos = new Dictionary<Collider, Vector3>();
    private Dictionary<Collider, Quaternion> platformPartRot = new Dictionary<Collider, Quaternion>();
    private List<Transform> platformPartsTrans = new List<Transform>();
    /// <summary>
    /// Original local poses of each falling part, used to put the part back at the end of
    /// DestroyPlatform, or in ClearPlatforms when the coroutine was cut short.
    /// </summary>
    private Dictionary<Transform, Vector3> platformPartOriPos = new Dictionary<Transform, Vector3>();
    private Dictionary<Transform, Quaternion> platformPartOriRot = new Dictionary<Transform, Quaternion>();
    /// <summary>
    /// Platforms whose DestroyPlatform coroutine is running; ClearPlatforms returns whatever is
    /// left here, after removing the ones it already returned as active list members.
    /// </summary>
    private List<Transform> destroyingPlatformList = new List<Transform>();
    /// <summary>
    /// Rotators stopped while their platform breaks; ClearPlatforms restarts every entry, and
    /// DestroyPlatform restarts and removes its own.
    /// </summary>
    private List<PlatformRotate> platformRotateList = new List<PlatformRotate>();

    //无尽模式专用变量
    public int preLoadPlatformCount = 10;//预加载平台个数
    /// <summary>
    /// Number of tall cylinders kept stacked in endless mode; a recycled cylinder is moved down by
    /// this many cylinder heights.
    /// </summary>
    public int preLoadCylindersCount = 3;//预加载五线谱圆柱体个数
    /// <summary>
    /// Platforms passed in the current endless game; GetProcess divides it by 30.
    /// </summary>
    private int passLevelCount;
    /// <summary>
    /// When the top endless cylinder is at least this far above the current platform,
    /// UpdateBornPlatform recycles it below the stack.
    /// </summary>
    public float cyclindersUpdateHeight = 93f;//更新 五线谱圆柱体 的高度
    /// <summary>
    /// Local position of the highest endless cylinder; the following ones go down from here by
    /// cylinderHeight.
    /// </summary>
    public Vector3 firstCyclinderPos = Vector3.up * 18;//第一个圆柱体位置
    /// <summary>
    /// Position within the current endless stage, counted from 1; BornEndlessItem receives this
    /// value minus 1 as its index.
    /// </summary>
    private int endlessPlatformsAmount;
    /// <summary>
    /// Endless stage id, starting at 1 and capped at the number of endless stages.
    /// </summary>
    private int currEndlessLevel = 1;

    //一次消灭多个平台，掉下落的方块动画的字典
    private Dictionary<Transform, List<Transform>> platformDropDic = new Dictionary<Transform, List<Transform>>(); 

    //正在淡出的圆柱集合
    private List<CylinderEntity> ceList = new List<CylinderEntity>(); 

    #endregion

    #region Property

    /// <summary>
    /// Story platforms, top to bottom. The list is static, together with currPlatformIndex, so the
    /// static getters can read it; as a result every instance shares one list.
    /// </summary>
    private static List<GameObject> currPlatforms = new List<GameObject>();
    /// <summary>
    /// Endless platforms in building order; the head is the current platform, the next one to be
    /// passed. Static so the getters can read it.
    /// </summary>
    private static Queue<Transform> platformsQueue = new Queue<Transform>();//无尽模式平台队列
    /// <summary>
    /// Endless tall or fixed-height cylinders in building order; the head is the highest one.
    /// </summary>
    private Queue<Transform> cylindersQueue = new Queue<Transform>();//无尽模式五线谱圆柱体队列

    /// <summary>
    ///圆柱高度
    /// </summary>
    /// <value>The cylinder height.</value>
    public float CylinderHeight
    {
        // Write-only; a new value applies only to cylinders spawned afterwards, because existing
        // ones keep the spacing they were placed with.
        set
        {
            cylinderHeight = value;
        }
    }

    /// <summary>
    /// Gets the process.
    /// </summary>
    /// <value>The process.</value>
    public float GetProcess
    {
        // Progress from 0 upward. Endless: passLevelCount / 30, so 15 passes give 0.5, and the
        // value keeps growing past 1. Story: the current index minus 2 and minus one per revive
        // (each revive inserts an extra platform to pass), clamped at 0, over count - 2. With
        // count 32, index 17 and no revive, that is 15 / 30 = 0.5.
        get
        {
            if (GameController.CurrGameType == GameType.Endless)
            {
                return passLevelCount / 30f;
            }
            else
            {
                int tempIndex = Mathf.Max(0, currPlatformIndex - (2 + reviveCount));
                return tempIndex / (float)(currStageStory.count - 2);
            }
        }
    }

    /// <summary>
    /// Gets the currStageStory.
    /// </summary>
    /// <value>The currStageStory.</value>
    public StageStory CurrStageStory
    {
        get
        {
            return currStageStory;
        }
    }

    #endregion
    #region Awake and Init

    /// <summary>
    /// Registers handlers for a passed platform (with its combo count), for game start and for
    /// revive; the base class's Awake runs first.
    /// </summary>
    void Awake()
    {
        base.Awake();
        Messenger.AddListener<int>("Messenger_PassPlatform", DestroyCurrPlatform);
        Messenger.AddListener("Messenger_StartGame", Init);
        Messenger.AddListener("Messenger_Revive", Revive);
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    private void Init()
    {
        // Coroutines are stopped before clearing, so no break, drop-effect or fade coroutine from
        // the last game can despawn or restore objects after the new level is built;
        // ClearPlatforms and ClearCylinders then undo their half-finished work.
        StopAllCoroutines();
        ClearPlatforms();
        ClearCylinders();
        // Resets the build cursor: index, yaw, y offset, born index and revive count all return to
        // their starting values for the new layout.
        currPlatformIndex = 0;
        constructAngle = -20f;
        currentYOffset = 0f;
        currBornIndex = 0;
        reviveCount = 0;
        if (!isInitPool)
        {
            InitPool();
        }

        // Notes and cylinders owned by the other controllers are returned before new ones are
        // placed.
        MSingleton<RotateMusicNoteController>.Instance.DespawnAllNote();
        MSingleton<StaveController>.Instance.DespawnAllCylinders();
        // Endless builds its platform queue first, because InitEndlessCylinders reads the current
        // platform position from that queue.
        if (GameController.CurrGameType == GameType.Endless)
        {
            InitEndlessPlatform();
            InitEndlessCylinders();
        }
        else
        {
            // The saved level is clamped to the number of levels in the table in use, so a player
            // beyond the last level replays the last one; group A uses the original table and
            // other groups use the new one.
            int currLevel = Mathf.Min(PlayerPrefsManger.CURRLEVEL, DataManager.GetStageStoryCount());
            if (ABTest.GetCurrABTypeStr() != "A")
            {
                currLevel = Mathf.Min(PlayerPrefsManger.CURRLEVEL, DataManager.GetStageStoryNewCount());
            }

            // Records a level-start analytics event with the unclamped saved level.
            FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Start, PlayerPrefsManger.CURRLEVEL.ToString());
            if (ABTest.IsReadNewStoryData())
            {
				currStageStory = DataManager.GetStageStoryNewByID(currLevel);
			}
			else
			{
				currStageStory = DataManager.GetStageStoryByID(currLevel);
			}

            // Builds the start platform (index -1) and the first seven level platforms (indices 0
            // to 6); later ones are born one at a time as platforms are passed. Each iteration
            // fetches the same level's data again from the table chosen by the A/B setting.
            for (int i = -1; i < 7; i++)
            {
                StageStory tempStageStory = null;
				if (ABTest.IsReadNewStoryData())
				{
					tempStageStory = DataManager.GetStageStoryNewByID(currLevel);
				}
				else
				{
                	tempStageStory = DataManager.GetStageStoryByID(currLevel);
				}
                if (ABTest.IsUseNewStoryLogic())
                {
					BornStoryItemNew(tempStageStory, i);
				}
				else
				{
					BornStoryItem(tempStageStory, i);
				}
                currBornIndex++;
            }

            // Tall cylinders are laid out only after the platforms exist, because
            // BornStoryCylinders measures from currPlatforms[0] and from the current platform.
            if (!MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder)
            {
                BornStoryCylinders();
            }
        }
    }

    //预实例化平台和五线谱圆柱对象池
    private void InitPool()
    {
        // Set first so a later Init skips preloading; every platform path is then preloaded into
        // Pool_Platform.
        isInitPool = true;
        string[] pathArr = PlatformPath.GetAllPath();
        for (int i = 0; i < pathArr.Length; i++)
        {
            MSingleton<PoolController>.Instance.PreLoad(pathArr[i], "Pool_Platform");
        }
    }
    
    /// <summary>
    /// Clears the platforms.
    /// </summary>
    private void ClearPlatforms()
    {
        //despawn currPlatforms
        for (int i = 0; i < currPlatforms.Count; i++)
        {
            // Only active platforms are returned. A platform that is mid-break is still active, so
            // it is returned here and removed from destroyingPlatformList, which keeps the later
            // loop from returning it again.
            if (currPlatforms[i].activeSelf)
            {
                DespawnDropEffect(currPlatforms[i].transform);
                PoolManager.Pools["Pool_Platform"].Despawn(currPlatforms[i].transform);
                if (destroyingPlatformList.Contains(currPlatforms[i].transform))
                {
                    destroyingPlatformList.Remove(currPlatforms[i].transform);
                }
            }
        }
        currPlatforms.Clear();

        //despawn platformsQueue
        foreach (var item in platformsQueue)
        {
            if (item.gameObject.activeSelf)
            {
                DespawnDropEffect(item);
                PoolManager.Pools["Pool_Platform"].Despawn(item);
                if (destroyingPlatformList.Contains(item))
                {
                    destroyingPlatformList.Remove(item);
                }
            }
        }
        platformsQueue.Clear();

        //上一局的全部父级变回自身
        if(PlatformColliders.Count > 0)
        {
            // Re-enables every collider disabled by an interrupted break.
            for (int i = 0; i < PlatformColliders.Count; i++)
            {
                PlatformColliders[i].enabled = true;
            }
        }
        // Puts each falling part back in its saved local pose before its platform is reused from
        // the pool.
        for (int i = 0; i < platformPartsTrans.Count; i++)
        {
            platformPartsTrans[i].localPosition = platformPartOriPos[platformPartsTrans[i]];
            platformPartsTrans[i].localRotation = platformPartOriRot[platformPartsTrans[i]];
        }
        PlatformColliders.Clear();
        platformPartPos.Clear();
        platformPartRot.Clear();
        platformPartsTrans.Clear();
        platformPartOriPos.Clear();
        platformPartOriRot.Clear();

        //上一局正在破碎的模块都返回自身
        for (int i = 0; i < destroyingPlatformList.Count; i++)
        {
            // Platforms still breaking that were not in the lists above go back to the pool here.
            DespawnDropEffect(destroyingPlatformList[i]);
            PoolManager.Pools["Pool_Platform"].Despawn(destroyingPlatformList[i]);
        }
        destroyingPlatformList.Clear();

        // Drop-effect lists are forgotten here; effects of platforms returned above were already
        // sent back by DespawnDropEffect.
        platformDropDic.Clear();

        //启动平台的自转，重新注入运动字典里
        for (int i = 0; i < platformRotateList.Count; i++)
        {
            // Rotators stopped by an interrupted break are started again.
            platformRotateList[i].StartRotate();
        }
        platformRotateList.Clear();
    }
    /// <summary>
    /// Clears the cylinders.
    /// </summary>
    private void ClearCylinders()
    {
        //清空延迟消除 五线谱圆柱 集合
        delayCylinders.Clear();

        //清空音乐盒
        if (musicBoxTrans != null)
        {
            // The music box is parked at local y 120 until a hit or a revive moves it.
            musicBoxTrans.localPosition = Vector3.up * 120f;
        }

        //清空五线谱平台键 字典
        platformCylinderDic.Clear();

        //停止所有圆柱淡入淡出动画
        for (int i = 0; i < ceList.Count; i++)
        {
            // Fade coroutines were stopped by Init, so each cylinder caught mid-fade is reset here
            // through BeOri, because the end of CylinderFadeAway will not run.
            ceList[i].BeOri();
        }
        ceList.Clear();

        //清除平台模式的 五线谱圆柱体
        for (int i = 0; i < currCylinders.Count; i++)
        {
            if (currCylinders[i] != null)
            {
                PoolManager.Pools["Pool_Platform"].Despawn(currCylinders[i].transform);
            }
        }
        currCylinders.Clear();

        //清除无尽模式的 五线谱圆柱体
        foreach (var item in cylindersQueue)
        {
            if (item != null)
            {
                PoolManager.Pools["Pool_Platform"].Despawn(item);
            }
        }
        cylindersQueue.Clear();
    }
    #endregion
    #region CreateMode
    /// <summary>
    /// Borns the cylinders.
    /// </summary>
    private void BornStoryCylinders()
    {
        // Nothing is built when the theme has no cylinders or uses fixed-height ones, which the
        // platform builders place instead.
        if (!MSingleton<ThemeManager>.Instance.IsExitCylinder)
        {
            return;
        }
        if (MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder)
        {
            return;
        }

        // The music-box layout hangs cylinders down from the music box and never adds to
        // musicNoteRotateCylinders.
        if (isMusicBoxCylinders)//五线谱上的钢琴键
        {
            BornMusicBoxCylinders();
            return;
        }
        musicNoteRotateCylinders.Clear();

        List<Transform> transforms = new List<Transform>();
        Vector3 currPlatformPos = GetCurrPlatformPos();

        // Total drop of the level: each tier's count times its per-platform height step, matching
        // how far BornStoryItem lowers currentYOffset.
        float totalHeight = currStageStory.startHeight * currStageStory.startCount +
            currStageStory.easyCount * currStageStory.easyHeight +
            currStageStory.middleCount * currStageStory.middleHeight +
            currStageStory.hardHeight * currStageStory.hardCount +
            currStageStory.veryHardCount * currStageStory.veryHardHeight;

        //防止全新的story数值配置生成空白圆柱
        if (ABTest.IsUseNewStoryLogic())
        {
            // Under the new story logic, BornStoryItemNew steps by fixed 15, 15, 17.5, 18 and 18
            // units, so the total uses the same constants instead of the table heights.
            totalHeight = 15 * currStageStory.startCount + currStageStory.easyCount * 15 +
            currStageStory.middleCount * 17.5f +
            18 * currStageStory.hardCount + 18 * currStageStory.veryHardCount;
        }

        // Starts at the bottom of the level and stacks upward. Example: totalHeight 500 and height
        // 125.6 give postCount 3 + 7 = 10, so 12 cylinders run from y -500 up to -500 + 11 × 125.6
        // = 881.6.
        float y = currPlatforms[0].transform.localPosition.y - totalHeight;
        int postCount = (int)(totalHeight / cylinderHeight) + 2 + 5;
        for (int i = 0; i < postCount + 2; i++)
        {
            Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            itemTransform.SetParent(cylindersParent, false);
            itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
            itemTransform.localScale = Vector3.one;

            itemTransform.localPosition = Vector3.up * y;

            currCylinders.Add(itemTransform.gameObject);
            y += cylinderHeight;

            // Only cylinders more than 15 units below the current platform go into the
            // note-cylinder list.
            if (currPlatformPos.y - itemTransform.position.y > 15f)
            {
                musicNoteRotateCylinders.Add(itemTransform);
            }
            transforms.Add(itemTransform);
        }
        // Both lists were filled bottom-up; reversing makes them top-down, so the ten extra
        // cylinders below can be appended in the same descending order.
        transforms.Reverse();
        musicNoteRotateCylinders.Reverse();

        // currCylinders[0] is the lowest cylinder of the loop above; ten more hang below it, each
        // one cylinderHeight further down.
        Vector3 oriItemPos = currCylinders[0].transform.localPosition;//音符上的最后一个圆柱的坐标
        for (int i = 0; i < 10; i++)
        {
            Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            itemTransform.SetParent(cylindersParent, false);
            itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
            itemTransform.localScale = Vector3.one;

            itemTransform.localPosition = Vector3.down * (i + 1) * cylinderHeight + oriItemPos;

            currCylinders.Add(itemTransform.gameObject);

            if (currPlatformPos.y - itemTransform.position.y > 15f)
            {
                musicNoteRotateCylinders.Add(itemTransform);
            }
            transforms.Add(itemTransform);
        }

        // StaveController receives the cylinders in top-down order.
        for (int i = 0; i < transforms.Count; i++)
        {
            MSingleton<StaveController>.Instance.BornCylinders(transforms[i]);
        }
    }
    /// <summary>
    /// 音乐盒 五线谱圆柱
    /// </summary>
    private void BornMusicBoxCylinders()
    {
        musicNoteRotateCylinders.Clear();//不产生旋转的圆柱

        // Cylinders start one height below the music box and go down. postCount is
        // floor(totalHeight / cylinderHeight) + 10, for example 3 + 10 = 13 cylinders for 500
        // units and height 125.6.
        Vector3 musicBoxTransPos = musicBoxTrans.localPosition;
        float totalHeight = currStageStory.startHeight * currStageStory.startCount +
            currStageStory.easyCount * currStageStory.easyHeight +
            currStageStory.middleCount * currStageStory.middleHeight +
            currStageStory.hardHeight * currStageStory.hardCount +
            currStageStory.veryHardCount * currStageStory.veryHardHeight;
        float y = musicBoxTransPos.y - cylinderHeight;
        int postCount = (int)(totalHeight / cylinderHeight) + 10;
        for (int i = 0; i < postCount; i++)
        {
            Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            itemTransform.SetParent(cylindersParent, false);
            itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
            itemTransform.localScale = Vector3.one;

            itemTransform.localPosition = Vector3.up * y;
            y -= cylinderHeight;

            currCylinders.Add(itemTransform.gameObject);

            //不加入"旋转的方法"
            MSingleton<StaveController>.Instance.BornCylinders(itemTransform);
        }
    }
    /// <summary>
    /// 五线谱圆柱（平台模式）
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="type">Type.</param>
    private void BornStoryFixedHeightCylinder(Vector3 pos, PlatformPath.CylinderHeightType type)
    {
        // Only for fixed-height themes. The cylinder is centred on the platform's world position
        // and tracked only in currCylinders, so HitPlatform never fades it.
        if (!MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder)
        {
            return;
        }

        string resName = PlatformPath.GetCylinderPath(type);
        Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(resName, "Pool_Platform");
        itemTransform.SetParent(cylindersParent, false);
        itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
        itemTransform.localScale = Vector3.one;

        itemTransform.position = pos;
        currCylinders.Add(itemTransform.gameObject);
    }

    /// <summary>
    /// 五线谱圆柱（全新模式）
    /// </summary>
    /// <param name="platform">Platform.</param>
    /// <param name="type">Type.</param>
    private void BornStoryFixedHeightCylinderNew(Transform platform, PlatformPath.CylinderHeightTypeNew type)
    {
        // Places the cylinder 4 units above the platform and registers it under that platform.
        // Calling this twice for the same platform throws in Dictionary.Add, which is why Revive
        // removes the old entry first.
        if (!isFixedHeightCylinderNew)
        {
            return;
        }

        Vector3 pos = platform.position;
        string resName = PlatformPath.GetCylinderPathNew(type);
        Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(resName, "Pool_Platform");
        itemTransform.SetParent(cylindersParent, false);
        itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
        itemTransform.localScale = Vector3.one;

        itemTransform.position = pos + Vector3.up * 4f;
        currCylinders.Add(itemTransform.gameObject);
        platformCylinderDic.Add(platform, itemTransform);
    }
    /// <summary>
    /// 五线谱圆柱（全新模式） 无尽模式
    /// </summary>
    /// <returns>The story fixed height cylinder new.</returns>
    /// <param name="pos">Position.</param>
    /// <param name="type">Type.</param>
    private void BornStoryFixedHeightCylinderNew(Vector3 pos, PlatformPath.CylinderHeightTypeNew type)
    {
        // Same placement as the overload above, but without a platform key, so these cylinders
        // (the stacks above the start platform and below the end platform) are never faded by
        // MoveAwayCylinder.
        if (!isFixedHeightCylinderNew)
        {
            return;
        }

        string resName = PlatformPath.GetCylinderPathNew(type);
        Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(resName, "Pool_Platform");
        itemTransform.SetParent(cylindersParent, false);
        itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
        itemTransform.localScale = Vector3.one;

        itemTransform.position = pos + Vector3.up * 4f;
        currCylinders.Add(itemTransform.gameObject);
    }
    #endregion
    #region Platforms

    /// <summary>
    /// 原版
    /// Borns the story item.
    /// </summary>
    /// <param name="stageStory">Stage story.</param>
    /// <param name="index">Index.</param>
    private Transform BornStoryItem(StageStory stageStory, int index)
    {
        // Index -1 is the start platform at local zero, 0 to count - 1 are level platforms, and
        // count is the end platform; any higher index returns null, so born calls after the end
        // platform do nothing.
        if (index > stageStory.count)
        {
            return null;
        }

        // Each branch sets both height types, which pick the fixed-height cylinder prefabs that go
        // with the platform.
        bool isStart = false;
        bool isEnd = false;

        GameObject currGo = null;
        PlatformPath.CylinderHeightType heightType = PlatformPath.CylinderHeightType.height15;//固定高度圆柱的高度类型
        PlatformPath.CylinderHeightTypeNew heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;//全新固定高度圆柱的高度类型

        if (index == -1)
        {
            isStart = true;
            heightType = PlatformPath.CylinderHeightType.height18;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height180;
            currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(currGo);

            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.zero;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
            currGo.transform.localScale = Vector3.one;
        }
        else if (index < stageStory.startCount)
        {
            heightType = PlatformPath.CylinderHeightType.height15;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;
            // Lowers the cursor before placing, then turns the yaw for the next platform.
            currentYOffset = currentYOffset - stageStory.startHeight;
            currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(currGo);

            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.up * currentYOffset;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            currGo.transform.localScale = Vector3.one;

            // Random.Range(-5, 6) gives an integer from -5 to 5 and Mathf.Sign maps 0 to +1, so
            // the turn is positive in 6 of 11 cases; the magnitude comes from the tier's angle
            // range.
            constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageStory.startAngleMin, stageStory.startAngleMax);
        }
        else if (index < stageStory.startCount + stageStory.easyCount)
        {
            heightType = PlatformPath.CylinderHeightType.height15;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset = currentYOffset - stageStory.easyHeight;
            currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(currGo);
            
            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.up * currentYOffset;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            currGo.transform.localScale = Vector3.one;

            constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageStory.easyAngleMin, stageStory.easyAngleMax);
        }
        else if (index < stageStory.count)
        {
            // Past start and easy, the tier is chosen at random, not by index. A draw from
            // [start+easy, count) below start+easy+middle gives a middle platform. Example with
            // start 2, easy 3, middle 5 and count 20: the draws run 5 to 19, so 5 of 15 values
            // pick middle.
            if ((Random.Range(stageStory.startCount + stageStory.easyCount, stageStory.count) <
                (stageStory.startCount + stageStory.easyCount + stageStory.middleCount)))
            {
                // In this tier the yaw turns before placement, so this platform already gets its
                // own increment.
                constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageStory.middleAngleMin, stageStory.middleAngleMax);
                heightType = PlatformPath.CylinderHeightType.height16;
                heightTypeNew = PlatformPath.CylinderHeightTypeNew.height160;
                currentYOffset = currentYOffset - stageStory.middleHeight;
                currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform").gameObject;
                currPlatforms.Add(currGo);
                
                if (currGo.transform.parent != this.transform)
                {
                    currGo.transform.SetParent(this.transform, false);
                }
                currGo.transform.localPosition = Vector3.up * currentYOffset;
                currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                currGo.transform.localScale = Vector3.one;
            }
            else if ((Random.Range(stageStory.startCount + stageStory.easyCount, stageStory.count) <
                (stageStory.startCount + stageStory.easyCount + stageStory.middleCount + stageStory.hardCount)))
            {
                // Reached only when the first draw failed. A fresh draw below
                // start+easy+middle+hard gives a hard platform, otherwise very hard; with hard 4
                // in the example above, 9 of 15 values pass this second draw.
                constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageStory.hardAngleMin, stageStory.hardAngleMax);
                heightType = PlatformPath.CylinderHeightType.height17;
                heightTypeNew = PlatformPath.CylinderHeightTypeNew.height170;
                currentYOffset = currentYOffset - stageStory.hardHeight;
                currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardPath(), "Pool_Platform").gameObject;
                currPlatforms.Add(currGo);

                if (currGo.transform.parent != this.transform)
                {
                    currGo.transform.SetParent(this.transform, false);
                }
                currGo.transform.localPosition = Vector3.up * currentYOffset;
                currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                currGo.transform.localScale = Vector3.one;
            }
            else
            {
                // The very hard tier turns by the hard angle range but lowers by veryHardHeight.
                constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageStory.hardAngleMin, stageStory.hardAngleMax);
                heightType = PlatformPath.CylinderHeightType.height18;
                heightTypeNew = PlatformPath.CylinderHeightTypeNew.height180;
                currentYOffset = currentYOffset - stageStory.veryHardHeight;
                currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetVeryHardPath(), "Pool_Platform").gameObject;
                currPlatforms.Add(currGo);

                if (currGo.transform.parent != this.transform)
                {
                    currGo.transform.SetParent(this.transform, false);
                }
                currGo.transform.localPosition = Vector3.up * currentYOffset;
                currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                currGo.transform.localScale = Vector3.one;
            }
        }
        else
        {
            // End platform: unrotated, one startHeight below the previous platform, and the point
            // where currPlatformsCount is captured.
            isEnd = true;
            heightType = PlatformPath.CylinderHeightType.height15;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset = currentYOffset - stageStory.startHeight;
            currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetLastPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(currGo);

            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.up * currentYOffset;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
            currGo.transform.localScale = Vector3.one;

            currPlatformsCount = currPlatforms.Count;
        }
        // Switching a pooled object off and on fires its components' OnDisable and OnEnable again,
        // so they reset as they would on a fresh spawn.
        currGo.SetActive(false);
        currGo.SetActive(true);
        // The platform's position tween is stopped and disabled so it cannot move the platform
        // away from the position just set.
        TweenPosition tween = currGo.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.StopAllCoroutines();
            tween.enabled = false;
        }

        // Both cylinder calls run for every platform; each returns early unless its own theme or
        // field switch is on.
        BornStoryFixedHeightCylinder(currGo.transform.position, heightType);
        BornStoryFixedHeightCylinderNew(currGo.transform, heightTypeNew);

        // The start platform gets ten 180-type cylinders above it, at 18, 36 … 180 units. The end
        // platform gets six 150-type cylinders below it, at 15, 30 … 90 units, which extends the
        // column beyond the level.
        if (isStart)
        {
            Vector3 pos = currGo.transform.position + Vector3.up * 18f;
            for (int i = 0; i < 10; i++)
            {
                BornStoryFixedHeightCylinderNew(pos + Vector3.up * 18f * i, PlatformPath.CylinderHeightTypeNew.height180);
            }
        }
        else if (isEnd)
        {
            Vector3 pos = currGo.transform.position - Vector3.up * 15f;
            for (int i = 0; i < 6; i++)
            {
                BornStoryFixedHeightCylinderNew(pos - Vector3.up * 15f * i, PlatformPath.CylinderHeightTypeNew.height150);
            }
        }

        return currGo.transform;
    }

    /// <summary>
    /// 全新
    /// Borns the story item new.
    /// </summary>
    /// <returns>The story item new.</returns>
    /// <param name="stageStory">Stage story.</param>
    /// <param name="index">Index.</param>
    private Transform BornStoryItemNew(StageStory stageStory, int index)
    {
        // Same index scheme as BornStoryItem, but tiers follow the index strictly and steps are
        // fixed: 15 for start and easy, 17.5 for middle, and 18 for hard and very hard.
        if (index > stageStory.count)
        {
            return null;
        }

        bool isStart = false;
        bool isEnd = false;

        GameObject currGo = null;
        PlatformPath.CylinderHeightType heightType = PlatformPath.CylinderHeightType.height15;//固定高度圆柱的高度类型
        PlatformPath.CylinderHeightTypeNew heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;//全新固定高度圆柱的高度类型

        if (index == -1)
        {
            isStart = true;
            heightType = PlatformPath.CylinderHeightType.height18;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height180;
            currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(currGo);

            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.zero;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
            currGo.transform.localScale = Vector3.one;
        }
        else if (index < stageStory.startCount)
        {
            heightType = PlatformPath.CylinderHeightType.height15;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset = currentYOffset - 15f;
            currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(currGo);

            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.up * currentYOffset;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            currGo.transform.localScale = Vector3.one;

            // Random.Range(-5, 5) yields -5 to 4, so with Sign(0) = +1 the turn is positive in 5
            // of 10 cases. Integer maxima are excluded, so start turns 20 to 59 degrees, easy 60
            // to 79, middle 80 to 119 and hard 90 to 179.
            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(20, 60);
        }
        else if (index < stageStory.startCount + stageStory.easyCount)
        {
            heightType = PlatformPath.CylinderHeightType.height15;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset = currentYOffset - 15f;
            // About 5 in 100 easy slots reuse a start prefab.
            if (UnityEngine.Random.Range(0, 100) < 5)
            {
                currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
            }
            else
            {
                currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
            }
            currPlatforms.Add(currGo);

            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.up * currentYOffset;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            currGo.transform.localScale = Vector3.one;

            constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(60, 80);
        }
        else if (index < stageStory.count)
        {
            if (index < (stageStory.startCount + stageStory.easyCount + stageStory.middleCount))
            {
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(80, 120);
                heightType = PlatformPath.CylinderHeightType.height16;
                heightTypeNew = PlatformPath.CylinderHeightTypeNew.height175;
                currentYOffset = currentYOffset - 17.5f;
                // Middle slot: 5% start prefab; otherwise a second, independent 5% draw picks
                // easy. Easy therefore comes out at about 4.75% and normal at about 90.25%.
                if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform").gameObject;
                }
                else if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
                }
                else
                {
                    currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform").gameObject;
                }
                currPlatforms.Add(currGo);
                
                if (currGo.transform.parent != this.transform)
                {
                    currGo.transform.SetParent(this.transform, false);
                }
                currGo.transform.localPosition = Vector3.up * currentYOffset;
                currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                currGo.transform.localScale = Vector3.one;
            }
            else if (index < (stageStory.startCount + stageStory.easyCount + stageStory.middleCount + stageStory.hardCount))
            {
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(90, 180);
                heightType = PlatformPath.CylinderHeightType.height17;
                heightTypeNew = PlatformPath.CylinderHeightTypeNew.height180;
                currentYOffset = currentYOffset - 18f;
                // The hard slot uses the same two-draw scheme: about 5% easy, 4.75% normal and
                // 90.25% hard.
                if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform").gameObject;
                }
                else if (UnityEngine.Random.Range(0, 100) < 5)
                {
                    currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform").gameObject;
                }
                else
                {
                    currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardPath(), "Pool_Platform").gameObject;
                }
                currPlatforms.Add(currGo);

                if (currGo.transform.parent != this.transform)
                {
                    currGo.transform.SetParent(this.transform, false);
                }
                currGo.transform.localPosition = Vector3.up * currentYOffset;
                currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                currGo.transform.localScale = Vector3.one;
            }
            else
            {
                // Very hard always uses its own prefab and the same 90 to 179 degree turn as hard.
                constructAngle += Mathf.Sign(UnityEngine.Random.Range(-5, 5)) * UnityEngine.Random.Range(90, 180);
                heightType = PlatformPath.CylinderHeightType.height18;
                heightTypeNew = PlatformPath.CylinderHeightTypeNew.height180;
                currentYOffset = currentYOffset - 18f;
                currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetVeryHardPath(), "Pool_Platform").gameObject;
                currPlatforms.Add(currGo);

                if (currGo.transform.parent != this.transform)
                {
                    currGo.transform.SetParent(this.transform, false);
                }
                currGo.transform.localPosition = Vector3.up * currentYOffset;
                currGo.transform.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
                currGo.transform.localScale = Vector3.one;
            }
        }
        else
        {
            isEnd = true;
            heightType = PlatformPath.CylinderHeightType.height15;
            heightTypeNew = PlatformPath.CylinderHeightTypeNew.height150;
            currentYOffset = currentYOffset - 15f;
            currGo = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetLastPlatformPath(), "Pool_Platform").gameObject;
            currPlatforms.Add(currGo);

            if (currGo.transform.parent != this.transform)
            {
                currGo.transform.SetParent(this.transform, false);
            }
            currGo.transform.localPosition = Vector3.up * currentYOffset;
            currGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
            currGo.transform.localScale = Vector3.one;

            currPlatformsCount = currPlatforms.Count;
        }
        // Only the tween is stopped here; the object is not toggled off and on.
        TweenPosition tween = currGo.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.StopAllCoroutines();
            tween.enabled = false;
        }

        BornStoryFixedHeightCylinder(currGo.transform.position, heightType);
        BornStoryFixedHeightCylinderNew(currGo.transform, heightTypeNew);

        if (isStart)
        {
            Vector3 pos = currGo.transform.position + Vector3.up * 18f;
            for (int i = 0; i < 10; i++)
            {
                BornStoryFixedHeightCylinderNew(pos + Vector3.up * 18f * i, PlatformPath.CylinderHeightTypeNew.height180);
            }
        }
        else if (isEnd)
        {
            Vector3 pos = currGo.transform.position - Vector3.up * 15f;
            for (int i = 0; i < 6; i++)
            {
                BornStoryFixedHeightCylinderNew(pos - Vector3.up * 15f * i, PlatformPath.CylinderHeightTypeNew.height150);
            }
        }

        return currGo.transform;
    }

    /// <summary>
    /// 球碰撞到平台后，将圆柱分成小块掉落
    /// </summary>
    public void DestroySuccessPlatform()
    {
        // Public entry that treats a pass as a single, non-combo hit: count 0 selects the normal
        // break effect.
        DestroyCurrPlatform(0);
    }



    /// <summary>
    /// Handler for the pass message. A continuousCount below 3 shows the normal break effect, 3 or
    /// more the super one. Endless mode recycles its queue instead and returns early.
    /// </summary>
    private void DestroyCurrPlatform(int continuousCount)
    {
        if (GameController.CurrGameType == GameType.Endless)
        {
            UpdateBornPlatform(continuousCount);
            UpdateMusicNoteCylinder();
            return;
        }

        // With the break effect, the platform goes straight back to the pool and the effect is
        // drawn from its transform. Otherwise the DestroyPlatform coroutine animates its parts
        // falling and returns the platform 1.5 seconds later.
        if (MSingleton<ThemeManager>.Instance.IsShowBreakEffect)
        {
            DespawnDropEffect(currPlatforms[currPlatformIndex].transform);
            PoolManager.Pools["Pool_Platform"].Despawn(currPlatforms[currPlatformIndex].transform);
            if (continuousCount < 3)
            {
                MSingleton<PlatformBreakEffect>.Instance.ShowBreakEffect(currPlatforms[currPlatformIndex].transform);
            }
            else
            {
                MSingleton<PlatformBreakEffect>.Instance.ShowSuperBreakEffect(currPlatforms[currPlatformIndex].transform);
            }
        }
        else
        {
            // Started by name with one argument; StopAllCoroutines in Init ends it.
            StartCoroutine("DestroyPlatform", currPlatforms[currPlatformIndex].transform);
        }
        
        // Advances before building the next platform and trimming the note cylinders, because
        // UpdateMusicNoteCylinder measures from the new current platform.
        currPlatformIndex++;
        if (ABTest.IsUseNewStoryLogic())
        {
            BornStoryItemNew(currStageStory, currBornIndex);
        }
        else
        {
            BornStoryItem(currStageStory, currBornIndex);
        }
        currBornIndex++;

        UpdateMusicNoteCylinder();
    }

    /// <summary>
    /// 破碎模块（篮球）
    /// </summary>
    /// <returns>The basket ball platform.</returns>
    /// <param name="platformTrans">Platform trans.</param>
    IEnumerator DestroyBasketBallPlatform(Transform platformTrans)
    {
        // Picks the net whose child position, with y set to 0, has the smallest squared distance
        // to the ball, and plays its pass animation. After 0.3 seconds it returns the platform and
        // shows the break effect.
        BacketBallNet[] netScrArr = platformTrans.GetComponentsInChildren<BacketBallNet>();
        BacketBallNet passNet = null;

        // Start value far above the distances compared here, so the first net wins the first
        // comparison.
        float sqr = 1000000000f;

        for (int i = 0; i < netScrArr.Length; i++)
        {
            Vector3 newPos = netScrArr[i].transform.FindChild("wang_01").position;
            newPos.y = 0;
            float tempSqr = Vector3.SqrMagnitude(Ball.Instance.transform.position - newPos);
            if (tempSqr < sqr)
            {
                sqr = tempSqr;
                passNet = netScrArr[i];
            }
        }
        // A platform without nets skips the animation and is still returned to the pool.
        if (passNet != null)
        {
            passNet.PlayPassAnim();
        }

        yield return new WaitForSeconds(0.3f);
        DespawnDropEffect(platformTrans);
        PoolManager.Pools["Pool_Platform"].Despawn(platformTrans);

        MSingleton<PlatformBreakEffect>.Instance.ShowBreakEffect(platformTrans);
    }

    /// <summary>
    /// 复活
    /// </summary>
    private void Revive()
    {
        // Spawns a start-type platform 15 units above the current one and makes it the new current
        // platform, so the player resumes on it.
        GameObject go = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform").gameObject;
        go.transform.SetParent(this.transform, false);
        // World rotation is reset here, whereas the builders set local rotation.
        go.transform.rotation = Quaternion.Euler(Vector3.zero);
        go.transform.localScale = Vector3.one;
        if (GameController.CurrGameType == GameType.Endless)
        {
            // Reads the queue head, which throws if the queue is empty. A Queue cannot push to its
            // front, so the new platform is queued first and all old entries are moved in behind
            // it.
            go.transform.localPosition = platformsQueue.Peek().localPosition + Vector3.up * 15f;
            Queue<Transform> tempQueue = new Queue<Transform>();
            tempQueue.Enqueue(go.transform);
            int tempCount = platformsQueue.Count;
            for (int i = 0; i < tempCount; i++)
            {
                tempQueue.Enqueue(platformsQueue.Dequeue());
            }
            platformsQueue = tempQueue;
        }
        else
        {
            // Inserting at currPlatformIndex makes the new platform current and shifts the old
            // current one to the next index; GetProcess subtracts reviveCount to make up for the
            // extra platform.
            Transform currPlatform = currPlatforms[currPlatformIndex].transform;
            go.transform.localPosition = currPlatform.localPosition + Vector3.up * 15f;
            currPlatforms.Insert(currPlatformIndex, go);

            if (isFixedHeightCylinderNew)
            {
                // The old current platform gets a fresh 150-type cylinder either way. If
                // HitPlatform already removed its cylinder, a new one is made; otherwise the old
                // one is hidden and its key removed first, so Dictionary.Add does not throw. The
                // music box moves 4 units above the revive platform.
                if (!platformCylinderDic.ContainsKey(currPlatform))
                {
                    BornStoryFixedHeightCylinderNew(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
                    musicBoxTrans.localPosition = go.transform.localPosition + Vector3.up * 4f;
                }
                else
                {
                    NGUITools.SetActive(platformCylinderDic[currPlatform].gameObject, false);
                    platformCylinderDic.Remove(currPlatform);
                    BornStoryFixedHeightCylinderNew(currPlatform, PlatformPath.CylinderHeightTypeNew.height150);
                    musicBoxTrans.localPosition = go.transform.localPosition + Vector3.up * 4f;
                }
            }
        }
        TweenPosition tween = go.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.StopAllCoroutines();
            tween.enabled = false;
        }
        // Counted so GetProcess can discount the inserted platforms.
        reviveCount++;
    }

    /// <summary>
    /// Gets the platform.
    /// </summary>
    /// <returns>The platform.</returns>
    public static Vector3 GetCurrPlatformPos()
    {
        // Endless reads the queue head, which throws if the queue is empty.
        if (GameController.CurrGameType == GameType.Endless)
        {
            return platformsQueue.Peek().position;
        }
        else
        {
            if (currPlatformIndex >= currPlatforms.Count)
            {
                // Past the end of the story list, a position far below everything is returned, so
                // each "more than 15 units below the platform" test is false for every cylinder.
                return Vector3.down * 9999999f;
            }
            return currPlatforms[currPlatformIndex].transform.position;
        }
    }

    /// <summary>
    /// 获取当前踩过的平台
    /// </summary>
    /// <returns>The curr platform.</returns>
    public static Transform GetCurrPlatform()
    {
        if (GameController.CurrGameType == GameType.Endless)
        {
            return platformsQueue.Peek();
        }
        else
        {
            // Returns null past the end of the list; UpdateMusicNoteCylinder and
            // DespawnDropEffectCor check for it.
            if (currPlatforms.Count <= currPlatformIndex)
            {
                return null;
            }
            return currPlatforms[currPlatformIndex].transform;
        }
    }

    /// <summary>
    /// Sets the parent of the platform .
    /// </summary>
    /// <param name="trans">Trans.</param>
    private void SetParent(Transform trans)
    {
        // Reparents only when needed and keeps the local pose, the same as the inline checks in
        // the story builders.
        if (trans.parent != this.transform)
        {
            trans.SetParent(this.transform, false);
        }
    }

    public void PlatformPlayAnimation()
    {
    }

    /// <summary>
    /// 模块破碎效果
    /// </summary>
    /// <returns>The platform.</returns>
    /// <param name="platform">Platform.</param>
    IEnumerator DestroyPlatform(Transform platform)
    {
        // Marks the platform as breaking, so ClearPlatforms can return it if Init stops this
        // coroutine.
        if (!destroyingPlatformList.Contains(platform))
        {
            destroyingPlatformList.Add(platform);
        }

        Collider[] _meshColliders = null;
        List<Transform> _parts = null;

        // PlatformEntity is added on demand and initialised each time. Its collider and part data
        // are then copied into the manager's shared collections, so an interrupted break can still
        // be undone.
        PlatformEntity entity = platform.GetComponent<PlatformEntity>();
        if (entity == null)
        {
            entity = platform.gameObject.AddComponent<PlatformEntity>();
        }
        entity.Init();
        _meshColliders = entity.colliders;
        _parts = entity.colliderTransforms;
        // Colliders are disabled for the fall and re-enabled at the end.
        for (int i = 0; i < entity.PlatformColliders.Count; i++)
        {
            PlatformColliders.Add(entity.PlatformColliders[i]);
            entity.PlatformColliders[i].enabled = false;
        }
        foreach (var item in entity.platformPartPos)
        {
            // Dictionary.Add here requires that no other running break has already registered the
            // same collider or part.
            platformPartPos.Add(item.Key, item.Value);
        }
        foreach (var item in entity.platformPartRot)
        {
            platformPartRot.Add(item.Key, item.Value);
        }
        // The parts that fall are the entity's platformPartTransforms, which replace the collider
        // transforms read above.
        _parts = entity.platformPartTransforms;
        for (int i = 0; i < entity.platformPartTransforms.Count; i++)
        {
            platformPartsTrans.Add(entity.platformPartTransforms[i]);
        }
        foreach (var item in entity.platformPartOriPos)
        {
            platformPartOriPos.Add(item.Key, item.Value);
        }
        foreach (var item in entity.platformPartOriRot)
        {
            platformPartOriRot.Add(item.Key, item.Value);
        }
        // Each piano key on the platform is told that the platform is breaking.
        for (int i = 0; i < entity.pianoKeyArr.Length; i++)
        {
            entity.pianoKeyArr[i].DestroyPlatform();
        }

        // Rotators are recorded before being stopped, so ClearPlatforms can restart them.
        platformRotateList.AddRange(entity.platformRotateList);
        for (int i = 0; i < entity.platformRotateList.Count; i++)
        {
            entity.platformRotateList[i].StopRotate();
        }

        // Detached with its world pose kept, so moving this manager no longer moves the breaking
        // platform.
        platform.SetParent(null, true);
        float time = 0;

        // oriPos pins the platform root; only its parts move.
        Vector3 oriPos = platform.position;
        float[] gravityArr = new float[_parts.Count];
        for (int i = 0; i < _parts.Count; i++)
        {
            // Each part gets its own downward acceleration, between -170 and -80 units per second
            // squared; the forward speed is 45 for all parts.
            gravityArr[i] = Random.Range(-170f, -80f);
        }

        float[] partSpeedArr = new float[_parts.Count];
        float[] forwardSpeed = new float[_parts.Count];
        for (int i = 0; i < _parts.Count; i++)
        {
            forwardSpeed[i] = Random.Range(45f, 45f);
        }

        // Each frame, vertical velocity increases by dt × gravity. The part moves dt × 45 along
        // its forward axis in x and z, moves velocity × dt in y, and pitches -80 degrees per
        // second. With gravity -100, a part has fallen about 50 units after one second; the loop
        // ends after 1.5 seconds.
        while (time < 1.5f)
        {
            time = time + Time.deltaTime;

            platform.position = oriPos;
            for (int i = 0; i < _parts.Count; i++)
            {
                Transform trans = _parts[i];
                Vector3 forward = trans.forward * Time.deltaTime * forwardSpeed[i];
                partSpeedArr[i] += Time.deltaTime * gravityArr[i];

                trans.position += new Vector3(forward.x, partSpeedArr[i] * Time.deltaTime, forward.z);
                trans.Rotate(-80 * Time.deltaTime * Vector3.right, Space.Self);
            }
            // The root is put back at oriPos before and after yielding, so nothing else in the
            // frame shifts it.
            platform.position = oriPos;
            yield return null;
            platform.position = oriPos;
        }

        for (int i = 0; i < _parts.Count; i++)
        {
            // Parts are restored to their saved local pose and removed from tracking; if
            // ClearPlatforms has already emptied the tracking, nothing is done.
            if (platformPartsTrans.Count > 0)
            {
                Transform trans = _parts[i];
                trans.localPosition = platformPartOriPos[trans];
                trans.localRotation = platformPartOriRot[trans];
                platformPartOriPos.Remove(trans);
                platformPartOriRot.Remove(trans);
                platformPartsTrans.Remove(trans);
            }
        }

        // Colliders are switched back on and their tracking entries are dropped.
        for (int i = 0; i < _meshColliders.Length; i++)
        {
            _meshColliders[i].enabled = true;
            if (PlatformColliders.Contains(_meshColliders[i].collider))
            {
                platformPartPos.Remove(_meshColliders[i].collider);
                platformPartRot.Remove(_meshColliders[i].collider);
                PlatformColliders.Remove(_meshColliders[i].collider);
            }
        }
        // The platform is reattached to this manager, its rotators are restarted and removed from
        // the shared list, and its drop effects are returned before it goes back to the pool.
        platform.transform.parent = this.transform;
        for (int i = 0; i < entity.platformRotateList.Count; i++)
        {
            entity.platformRotateList[i].StartRotate();
            platformRotateList.Remove(entity.platformRotateList[i]);
        }
        DespawnDropEffect(platform);
        PoolManager.Pools["Pool_Platform"].Despawn(platform);
        if (destroyingPlatformList.Contains(platform))
        {
            destroyingPlatformList.Remove(platform);
        }
    }
    #endregion
    #region EndlessFunc

    /// <summary>
    /// 无尽模式 初始化平台
    /// </summary>
    private void InitEndlessPlatform()
    {
        // Starts at endless stage 1. The preload count is clamped to the stage size and written
        // back to the field, so it stays clamped for later games.
        currEndlessLevel = 1;
        StageEndless stageEndless = DataManager.GetStageEndlessByID(currEndlessLevel);
        preLoadPlatformCount = Mathf.Min(preLoadPlatformCount, stageEndless.count);
        // Index -1 is the start platform, so preLoadPlatformCount + 1 platforms are queued; with
        // 10, that is 11.
        for (int i = -1; i < preLoadPlatformCount; i++)
        {
            BornEndlessItem(stageEndless, i);
        }
        // The stage position is set to the number of stage platforms already built, so the next
        // born index continues from there.
        endlessPlatformsAmount = preLoadPlatformCount;
        passLevelCount = 0;
    }
    /// <summary>
    /// 无尽模式 初始化五线谱圆柱体
    /// </summary>
    private void InitEndlessCylinders()
    {
        // Same gating as the story layout: no cylinders, or fixed-height ones placed per platform
        // instead.
        if (!MSingleton<ThemeManager>.Instance.IsExitCylinder)
        {
            return;
        }
        if (MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder)
        {
            return;
        }

        musicNoteRotateCylinders.Clear();
        Vector3 currPlatformPos = GetCurrPlatformPos();
        for (int i = 0; i < preLoadCylindersCount; i++)
        {
            Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
            itemTransform.parent = cylindersParent;
            itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
            itemTransform.localScale = Vector3.one;

            // Stacks downward from firstCyclinderPos. With 3 cylinders and height 125.6, they sit
            // at local y 18, -107.6 and -233.2.
            itemTransform.localPosition = firstCyclinderPos + Vector3.down * cylinderHeight * i;
            cylindersQueue.Enqueue(itemTransform);

            if (currPlatformPos.y - itemTransform.position.y > 15f)
            {
                musicNoteRotateCylinders.Add(itemTransform);
            }
        }
    }
    /// <summary>
    /// 无尽模式 固定高度圆柱
    /// </summary>
    /// <param name="pos">Position.</param>
    /// <param name="type">Type.</param>
    private void InitEndlessFixedHeightCylinders(Vector3 pos, PlatformPath.CylinderHeightType type)
    {
        // Fixed-height themes get one cylinder at each endless platform's position, queued into
        // cylindersQueue so UpdateBornCylinderPlatform can return it later.
        if (!MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder)
        {
            return;
        }

        string resName = PlatformPath.GetCylinderPath(type);
        Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(resName, "Pool_Platform");
        itemTransform.SetParent(cylindersParent, false);
        itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
        itemTransform.localScale = Vector3.one;

        itemTransform.position = pos;
        cylindersQueue.Enqueue(itemTransform);
    }


    /// <summary>
    /// Runs on each endless pass, before the passed platform leaves the queue.
    /// </summary>
    private void UpdateBornPlatform(int continuousCount)
    {
        // Compares the highest cylinder with the platform just passed; when the gap reaches
        // cyclindersUpdateHeight (93 by default), one cylinder is recycled.
        if (cylindersQueue.Count > 0 && cylindersQueue.Peek().position.y - platformsQueue.Peek().position.y >= cyclindersUpdateHeight)
        {
            UpdateBornCylinderPlatform();
        }

        passLevelCount++;
        // The passed platform leaves the queue and is destroyed the same way as in story mode.
        Transform platformTransForm = platformsQueue.Dequeue();
        if (MSingleton<ThemeManager>.Instance.IsShowBreakEffect)
        {
            DespawnDropEffect(platformTransForm);
            PoolManager.Pools["Pool_Platform"].Despawn(platformTransForm);
            if (continuousCount < 3)
            {
                MSingleton<PlatformBreakEffect>.Instance.ShowBreakEffect(platformTransForm);
            }
            else
            {
                MSingleton<PlatformBreakEffect>.Instance.ShowSuperBreakEffect(platformTransForm);
            }
        }
        else
        {
            StartCoroutine("DestroyPlatform", platformTransForm);
        }

        // Advances within the stage; past the stage size it wraps to 1 and moves to the next
        // stage, stopping at the last. Example with stage size 20: position 20 is born as index
        // 19, and the next pass wraps to 1 and builds stage 2, index 0.
        endlessPlatformsAmount++;
        if (endlessPlatformsAmount > DataManager.GetStageEndlessByID(currEndlessLevel).count)
        {
            endlessPlatformsAmount = 1;
            currEndlessLevel = Mathf.Min(currEndlessLevel + 1, DataManager.GetStageEndlessCount());
        }
        BornEndlessItem(DataManager.GetStageEndlessByID(currEndlessLevel), endlessPlatformsAmount - 1);
    }

    private void UpdateBornCylinderPlatform()
    {
        if (!MSingleton<ThemeManager>.Instance.IsExitCylinder)
        {
            return;
        }

        // The local position is read before the cylinder goes back to the pool.
        Transform cylinderTransForm = cylindersQueue.Dequeue();
        Vector3 pos = cylinderTransForm.localPosition;
        PoolManager.Pools["Pool_Platform"].Despawn(cylinderTransForm);

        // Fixed-height cylinders are only removed here; new ones come with each born platform.
        if (MSingleton<ThemeManager>.Instance.IsFixedHeightCylinder)
        {
            return;
        }

        //五线谱跟踪底下的平台
        Transform itemTransform = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetCylinderPath(), "Pool_Platform");
        itemTransform.SetParent(cylindersParent, false);
        itemTransform.localRotation = Quaternion.Euler(Vector3.zero);
        itemTransform.localScale = Vector3.one;

        // The recycled slot goes preLoadCylindersCount heights below the removed one, right under
        // the lowest. Example with 3 cylinders and height 125.6: the cylinder at 18 is replaced at
        // 18 - 376.8 = -358.8, under the one at -233.2.
        itemTransform.localPosition = pos + Vector3.down * cylinderHeight * preLoadCylindersCount;
        cylindersQueue.Enqueue(itemTransform);

        if (GetCurrPlatformPos().y - itemTransform.position.y > 15f)
        {
            musicNoteRotateCylinders.Add(itemTransform);
        }
    }

    /// <summary>
    /// Endless counterpart of BornStoryItem, with no end platform and no upper index limit. From
    /// start+easy on, indices choose middle, hard or very hard by the same two random draws. Each
    /// platform is enqueued and, when the theme uses them, given a fixed-height cylinder.
    /// </summary>
    private void BornEndlessItem(StageEndless stageEndless, int index)
    {
        Transform platformTransForm = null;

        PlatformPath.CylinderHeightType heightType = PlatformPath.CylinderHeightType.height15;//固定高度圆柱的高度类型
        if (index == -1)
        {
            heightType = PlatformPath.CylinderHeightType.height18;
            platformTransForm = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetFirstPlatformPath(), "Pool_Platform");
            platformTransForm.SetParent(this.transform, false);
            platformTransForm.localPosition = Vector3.zero;
            platformTransForm.localRotation = Quaternion.Euler(Vector3.zero);
            platformTransForm.localScale = Vector3.one;
        }
        else if (index < stageEndless.startCount)
        {
            heightType = PlatformPath.CylinderHeightType.height15;
            currentYOffset = currentYOffset - stageEndless.startHeight;
            platformTransForm = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetStartPath(), "Pool_Platform");
            platformTransForm.SetParent(this.transform, false);
            platformTransForm.localPosition = Vector3.up * currentYOffset;
            platformTransForm.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platformTransForm.localScale = Vector3.one;

            constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageEndless.startAngleMin, stageEndless.startAngleMax);
        }
        else if (index < (stageEndless.startCount + stageEndless.easyCount))
        {
            heightType = PlatformPath.CylinderHeightType.height15;
            currentYOffset = currentYOffset - stageEndless.easyHeight;
            platformTransForm = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetEasyPath(), "Pool_Platform");
            platformTransForm.SetParent(this.transform, false);
            platformTransForm.localPosition = Vector3.up * currentYOffset;
            platformTransForm.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platformTransForm.localScale = Vector3.one;

            constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageEndless.easyAngleMin, stageEndless.easyAngleMax);
        }
        else if ((Random.Range(stageEndless.startCount + stageEndless.easyCount, stageEndless.count) <
            (stageEndless.startCount + stageEndless.easyCount + stageEndless.middleCount)))
        {
            heightType = PlatformPath.CylinderHeightType.height16;
            currentYOffset = currentYOffset - stageEndless.middleHeight;
            platformTransForm = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetNormalPath(), "Pool_Platform");
            platformTransForm.SetParent(this.transform, false);
            platformTransForm.localPosition = Vector3.up * currentYOffset;
            platformTransForm.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platformTransForm.localScale = Vector3.one;

            constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageEndless.middleAngleMin, stageEndless.middleAngleMax);
        }
        else if ((Random.Range(stageEndless.startCount + stageEndless.easyCount, stageEndless.count) <
            (stageEndless.startCount + stageEndless.easyCount + stageEndless.middleCount + stageEndless.hardCount)))
        {
            heightType = PlatformPath.CylinderHeightType.height17;
            currentYOffset = currentYOffset - stageEndless.hardHeight;
            platformTransForm = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetHardPath(), "Pool_Platform");
            platformTransForm.SetParent(this.transform, false);
            platformTransForm.localPosition = Vector3.up * currentYOffset;
            platformTransForm.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platformTransForm.localScale = Vector3.one;

            constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageEndless.hardAngleMin, stageEndless.hardAngleMax);
        }
        else
        {
            heightType = PlatformPath.CylinderHeightType.height18;
            currentYOffset = currentYOffset - stageEndless.veryHardHeight;
            platformTransForm = MSingleton<PoolController>.Instance.SpawnItem(PlatformPath.GetVeryHardPath(), "Pool_Platform");
            platformTransForm.SetParent(this.transform, false);
            platformTransForm.localPosition = Vector3.up * currentYOffset;
            platformTransForm.localRotation = Quaternion.Euler(Vector3.up * constructAngle);
            platformTransForm.localScale = Vector3.one;

            constructAngle += Mathf.Sign(Random.Range(-5, 6)) * Random.Range(stageEndless.hardAngleMin, stageEndless.hardAngleMax);
        }
        TweenPosition tween = platformTransForm.GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.StopAllCoroutines();
            tween.enabled = false;
        }
        // Enqueued last, so the queue stays in building order with the highest remaining platform
        // at its head.
        platformsQueue.Enqueue(platformTransForm);

        //生成平台下的五线谱圆柱
        InitEndlessFixedHeightCylinders(platformTransForm.position, heightType);
    }
    #endregion
    #region DropEffect

    /// <summary>
    /// 一次踏踩多个平台的动画，收集字典
    /// </summary>
    /// <param name="dropEffectTrans">Drop effect trans.</param>
    public void SpawnDropEffect(Transform dropEffectTrans)
    {
        // Files the effect under the current platform, once per effect, and schedules it to be
        // returned 1.5 seconds later.
        Transform platformTrans = GetCurrPlatform();
        if (!platformDropDic.ContainsKey(platformTrans))
        {
            platformDropDic.Add(platformTrans, new List<Transform>());
        }

        if (!platformDropDic[platformTrans].Contains(dropEffectTrans))
        {
            platformDropDic[platformTrans].Add(dropEffectTrans);
        }

        StartCoroutine("DespawnDropEffectCor", dropEffectTrans);

    }

    private IEnumerator DespawnDropEffectCor(Transform dropEffectTrans)
    {
        // After 1.5 seconds, returns the effect only if it is still filed under whichever platform
        // is current then. If the player has moved on, it stays filed under the old platform until
        // DespawnDropEffect clears that platform.
        yield return new WaitForSeconds(1.5f);
        Transform platformTrans = GetCurrPlatform();
        if (platformTrans != null && platformDropDic.ContainsKey(platformTrans)
            && platformDropDic[platformTrans].Contains(dropEffectTrans))
        {
            PoolManager.Pools["Pool_Particle"].Despawn(dropEffectTrans, true);
            platformDropDic[platformTrans].Remove(dropEffectTrans);
        }
    }

    /// <summary>
    /// 最后一个踩下去时，执行动画
    /// </summary>
    /// <param name="platformTrans">Platform trans.</param>
    private void DespawnDropEffect(Transform platformTrans)
    {
        // Returns each effect filed under the platform to the particle pool, last-added first and
        // skipping destroyed ones, then forgets the platform's list; a platform with no list is
        // ignored.
        if (platformDropDic.ContainsKey(platformTrans))
        {
            if (platformDropDic[platformTrans].Count > 0)
            {
                for (int i = platformDropDic[platformTrans].Count - 1; i >= 0; i--)
                {
                    Transform tempDropEffectTrans = platformDropDic[platformTrans][i];
                    if (tempDropEffectTrans != null)
                    {
                        PoolManager.Pools["Pool_Particle"].Despawn(tempDropEffectTrans, true);
                    }
                }
            }

            platformDropDic.Remove(platformTrans);
        }
    }
    #endregion
    #region Cylinders

    /// <summary>
    /// 获取 圆柱里 小球-模型间的那个圆柱的位置
    /// </summary>
    /// <returns>The note parent cylinder.</returns>
    public Transform GetNoteParentCylinder()
    {
        // Expects a non-empty note list. The front cylinder is returned if it is more than 15
        // units below the current platform; otherwise the list is searched from index 1 for the
        // first such cylinder, and the ones skipped on the way are removed.
        Vector3 currPlatformPos = GetCurrPlatform().position;
        if ((currPlatformPos.y - musicNoteRotateCylinders[0].position.y) > 15f)
        {
            return musicNoteRotateCylinders[0];
        }

        Transform tempTrans = null;
        List<Transform> removeList = new List<Transform>();
        //预防间隔时间过长，先移除不等于该y的圆柱体
        for (int i = 1; i < musicNoteRotateCylinders.Count; i++)
        {
            // Example: platform at y -100, cylinders at -60, -90 and -200. The front entry, -60,
            // fails; -90 is only 10 below and is removed; -200 is 100 below and is returned. The
            // front entry itself stays, and null is returned if no entry qualifies.
            if ((currPlatformPos.y - musicNoteRotateCylinders[i].position.y) > 15f)
            {
                tempTrans = musicNoteRotateCylinders[i];
                break;
            }

            removeList.Add(musicNoteRotateCylinders[i]);
        }
        if (removeList.Count > 0)
        {
            for (int i = 0; i < removeList.Count; i++)
            {
                musicNoteRotateCylinders.Remove(removeList[i]);
            }
        }

        return tempTrans;
    }

    /// <summary>
    /// Updates the music note cylinder. 更换跟随角色的圆柱体
    /// </summary>
    private void UpdateMusicNoteCylinder()
    {
        // Past the end of the story list there is nothing to measure from.
        if (GetCurrPlatform() == null)
        {
            return;
        }
        Vector3 currPlatformPos = GetCurrPlatform().position;
        List<Transform> removeList = new List<Transform>();
        // Because the list is in descending order, leading cylinders that are no longer more than
        // 15 units below the platform are dropped, and the scan stops at the first one that still
        // is.
        for (int i = 0; i < musicNoteRotateCylinders.Count; i++)
        {
            if ((currPlatformPos.y - musicNoteRotateCylinders[i].position.y) <= 15f)
            {
                removeList.Add(musicNoteRotateCylinders[i]);
            }
            else
            {
                break;
            }
        }

        for (int i = 0; i < removeList.Count; i++)
        {
            musicNoteRotateCylinders.Remove(removeList[i]);
        }
    }

    /// <summary>
    /// 开始
    /// </summary>
    public void HitPlatform(bool isShowPiano = true)
    {
        // Fades the current platform's own cylinder; with isShowPiano, the music box is also moved
        // and its animation restarted.
        MoveAwayCylinder(GetCurrPlatform(), isShowPiano);
    }


    /// <summary>
    /// Move away cylinder.
    /// </summary>
    /// <param name="platformTrans">Platform trans.</param>
    private void MoveAwayCylinder(Transform platformTrans, bool isShowPiano = true)
    {
        // Platforms without a registered cylinder are ignored. The entry is removed before fading,
        // so a second hit on the same platform does nothing.
        if (!platformCylinderDic.ContainsKey(platformTrans))
        {
            return;
        }

        Transform cylinderTrans = platformCylinderDic[platformTrans];
        platformCylinderDic.Remove(platformTrans);

        if (isShowPiano)
        {
            musicBoxTrans.position = platformTrans.position + Vector3.up * 4f;
            // Switching the animator's object off and on restarts its animation from the default
            // state.
            musicBoxAnim.gameObject.SetActive(false);
            musicBoxAnim.gameObject.SetActive(true);
        }

        // Started by name, so StopAllCoroutines in Init ends it and ClearCylinders then resets the
        // cylinder.
        StartCoroutine("CylinderFadeAway", cylinderTrans);
    }

    private IEnumerator CylinderFlyAway(Transform cylinderTrans)
    {
        // Detaches the cylinder, then for 1.5 seconds moves it backward at 45 units per second
        // while it falls and pitches -180 degrees per second. Both speed additions run every
        // frame, so its vertical speed drops by 260 per second each second. Afterwards it is
        // hidden and reattached to its old parent.
        float time = 0;
        float speed = 0;
        Transform oriTrans = cylinderTrans.parent;
        cylinderTrans.parent = null;

        while (time < 1.5f)
        {
            time = time + Time.deltaTime;
            speed += Time.deltaTime * -130;

            Vector3 forward = -cylinderTrans.forward * Time.deltaTime * 45;
            speed += Time.deltaTime * -130;
            cylinderTrans.position += new Vector3(forward.x, speed * Time.deltaTime, forward.z);
            cylinderTrans.Rotate(-180 * Time.deltaTime * Vector3.right, Space.Self);

            yield return null;
        }
        NGUITools.SetActive(cylinderTrans.gameObject, false);
        cylinderTrans.parent = oriTrans;
    }

    /// <summary>
    /// Cylinders the fade away.
    /// </summary>
    /// <returns>The fade away.</returns>
    /// <param name="cylinderTrans">Cylinder trans.</param>
    private IEnumerator CylinderFadeAway(Transform cylinderTrans)
    {
        // Tracked in ceList so ClearCylinders can reset the cylinder if this coroutine is stopped.
        CylinderEntity ce = cylinderTrans.GetComponent<CylinderEntity>();
        ceList.Add(ce);


        float time = 0;
        float alpha = 1f;

        // Reading .material gives each renderer its own material instance, so only this cylinder
        // fades.
        Color oriCylinderColor = ce.cylinderRenderer.material.GetColor("_Color");
        Color oriStaveColor = ce.staveRenderer.material.GetColor("_Color");

        while (time < 1.5f && alpha > 0.01f)
        {
            time = time + Time.deltaTime;

            // alpha is lerped from its own previous value with a growing factor, so it falls
            // slowly at first and then faster; at 60 frames per second the first frame gives about
            // 0.989. It reaches 0 once time hits 1.5, ending the loop, or the loop ends earlier
            // when alpha drops to 0.01 or below.
            alpha = Mathf.Lerp(alpha, 0, time / 1.5f);
            oriCylinderColor.a = alpha;
            oriStaveColor.a = alpha;

            ce.cylinderRenderer.material.SetColor("_Color", oriCylinderColor);
            ce.staveRenderer.material.SetColor("_Color", oriStaveColor);
            yield return null;
        }
        // The cylinder is hidden, restored by BeOri and removed from tracking.
        NGUITools.SetActive(cylinderTrans.gameObject, false);
        ce.BeOri();
        ceList.Remove(ce);
    }
    #endregion


}
