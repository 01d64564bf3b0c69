/*
 * Builds in code the scene graph the game scripts expect, and sets their inspector fields to blank
 * materials, textures, clips, curves and colours. Program passes Build to Host.LoadScene. Build
 * creates managers in a fixed order, then calls BuildCameras, BuildBall, BuildColours and BuildUI.
 * That order matters because later steps look up "Main Camera", "BallCamera", "Trails",
 * "ColorController", "UICamera" and "EffectCamera" by name. The materials cache is shared with
 * Prefabs through Mat, so one name always gives one Material. Build also fills four static fields
 * that Program reads to drive and report the game.
 */
using System.Collections.Generic;
using UIFrame;
using UnityEngine;

/// <summary>
/// The scene the editor would hold: the objects with the game's scripts, their inspector fields set to
/// what the scripts read (blank materials, textures and clips), the cameras, the ball and the UI.
/// Built in the order the scripts wake: the platform manager before the UI manager.
/// </summary>
public static class Scene
{
    /// <summary>
    /// One Material per name, kept for the life of the program; nothing in this file clears it. All
    /// fields assigned Mat("trail") hold one object, so a colour set on it shows through every one
    /// of them.
    /// </summary>
    static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

    /// <summary>
    /// Build sets these four; they are null until it has run. Program drags through TouchArea,
    /// looks for ball skins under BallModel, and reads the colours of the two materials.
    /// </summary>
    public static PlatformControl TouchArea;
    public static Transform BallModel;
    public static Material TrailMaterial;
    public static Material BackgroundMaterial;

    public static void Build()
    {
        // Program's first drag starts at mouseX 240, half this width.
        Screen.width = 480;
        Screen.height = 800;
        Physics.gravity = new Vector3(0f, -150f, 0f);

        new GameObject("PoolManager").AddComponent<PoolManager>();
        new GameObject("PoolController").AddComponent<PoolController>();

        // The tower root holds PlatformManager, the cylinders and the music box. BuildUI gives
        // this transform to the touch control as the object it turns.
        GameObject tower = new GameObject("Tower");
        PlatformManager platforms = Child(tower.transform, "PlatformManager").AddComponent<PlatformManager>();
        GameObject cylinders = Child(tower.transform, "Cylinders");
        platforms.cylindersParent = cylinders.transform;
        // Three keys: 0 at time 0, 1 at time 0.5, and back to 0 at time 1.
        platforms.pianoKeyAnimaCurve = Curve(0f, 0f, 0.5f, 1f, 1f, 0f);
        platforms.pianoLightLineAnimaCurve = Curve(0f, 0f, 1f, 1f);
        platforms.platformRotateCurve = Curve(0f, 0f, 1f, 1f);
        platforms.pianoKeyOriMat = Mat("key");
        platforms.pianoKeyBeHitMat = Mat("key_hit");
        platforms.lightLineColorArr = new Color[0];
        platforms.musicBoxTrans = Child(tower.transform, "MusicBox").transform;
        platforms.musicBoxAnim = Child(platforms.musicBoxTrans, "MusicBoxModel").AddComponent<Animator>();

        // Six theme entries are created, but only entry 0 gets paths and settings. The other five
        // keep the defaults of new ThemeData().
        ThemeManager theme = new GameObject("ThemeManager").AddComponent<ThemeManager>();
        theme.themeType = ThemeType.Glow01;
        theme.tenmeData = new ThemeData[6];
        for (int i = 0; i < theme.tenmeData.Length; i++)
            theme.tenmeData[i] = new ThemeData();
        ThemeData piano = theme.tenmeData[0];
        // The same folder Prefabs.RegisterPlatforms registers under, so folder plus subfolder
        // names give registered keys. The effect paths below match Prefabs' particle paths.
        piano.platformsPath = "Platforms/_17Platform_Piano/";
        piano.breakEffectPath = "PoolManager/Particle/BreakEffect";
        piano.superBreakEffectPath = "PoolManager/Particle/SuperBreakEffect";
        piano.dropEffectPath = "PoolManager/Particle/DropEffect";
        piano.deadEffectPath = "PoolManager/Particle/DeadEffect";
        piano.platformEffectPath = "PoolManager/Particle/PlatformEffect";
        piano.shockEffectPath = "PoolManager/Particle/ShockEffect";
        piano.bg = Tex("bg");
        piano.cylinderHeight = 125.6f;
        piano.isShowPlatformEffect = true;
        piano.isShowBreakEffect = true;
        piano.isCylinderRotate = true;
        piano.isExitCylinder = true;
        piano.isShowDropEffect = true;
        theme.bgMat = Mat("bg");
        // This is the same "Cylinders" object whose transform went to platforms.cylindersParent,
        // passed here as a GameObject.
        theme.cylindersParent = cylinders;
        theme.platformManager = platforms;

        new GameObject("GameController").AddComponent<GameController>();

        StaveController staves = new GameObject("StaveController").AddComponent<StaveController>();
        staves.mat = Mat("stave_note");
        staves.beMat = Mat("stave_note_lit");
        staves.isShowStaveNote = true;
        new GameObject("RotateMusicNoteController").AddComponent<RotateMusicNoteController>();

        SoundController sound = new GameObject("SoundController").AddComponent<SoundController>();
        // Clips keeps the order of the names, so index i holds the i-th name listed.
        sound.audioClipArray = Clips("Bg_Wind", "Button", "Drop_Leaf", "Break_Break", "Break_Crush", "Dead", "Win");
        sound.pianoAudiolClips = Clips("piano_01", "piano_02", "piano_03", "piano_04", "piano_05", "piano_06", "piano_07");

        ParticleSystemController particles = new GameObject("ParticleSystemController").AddComponent<ParticleSystemController>();
        particles.boingMat = Mat("boing");
        // Eleven textures, motivate_0 to motivate_10.
        particles.motivateTipTexture = new Texture[11];
        for (int i = 0; i < particles.motivateTipTexture.Length; i++)
            particles.motivateTipTexture[i] = Tex("motivate_" + i);
        new GameObject("PlatformBreakEffect").AddComponent<PlatformBreakEffect>();

        // The cameras must exist before BuildBall, which finds two of them by name. BuildColours
        // needs the "Trails" object BuildBall makes.
        BuildCameras();
        BallParticle ballParticle = BuildBall(tower.transform);
        BuildColours(ballParticle);

        new GameObject("BallsManager").AddComponent<BallsManager>();
        new GameObject("LoginDays").AddComponent<LoginDays>();
        new GameObject("AdsController").AddComponent<AdsController>();
        new GameObject("RateController").AddComponent<RateController>();

        // Comes last because it finds "ColorController", "UICamera" and "EffectCamera" by name.
        BuildUI(tower.transform);
    }

    /// <summary>
    /// The main camera sits at z = -50, the same posZ the follow controller gets in BuildBall. The
    /// UI camera is the one that carries the UICamera component.
    /// </summary>
    static void BuildCameras()
    {
        GameObject main = new GameObject("Main Camera");
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        main.transform.position = new Vector3(0f, 44.33154f, -50f);
        GameObject ui = new GameObject("UICamera");
        ui.AddComponent<Camera>();
        ui.AddComponent<UICamera>();
        new GameObject("BallCamera").AddComponent<Camera>();
        new GameObject("EffectCamera").AddComponent<Camera>();
    }

    static BallParticle BuildBall(Transform tower)
    {
        // The ball lives under its own RotateCircle root, not under the tower.
        GameObject circle = new GameObject("RotateCircle");
        GameObject go = Child(circle.transform, "Ball");
        go.tag = "Ball";
        // Fifty units up and at z = -Radius, over segment 6 of an unrotated ring.
        go.transform.localPosition = new Vector3(0f, 50f, -Prefabs.Radius);
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<BallPhysics>();
        Ball ball = go.AddComponent<Ball>();
        ball.faceMat = Mat("ball_face");
        ball.rotateCircle = circle.transform;
        ball.successEffect = Child(go.transform, "SuccessEffect");
        // GameObject.Find needs BuildCameras to have run first.
        ball.mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        ball.ballCamera = GameObject.Find("BallCamera").GetComponent<Camera>();
        ball.dropEffectOffsetY = 0.8f;
        ball.dropEffectPosZ = -Prefabs.Radius;

        // Program.Show reports BallEntity children of this model, and adds "(burst)" when the
        // model is inactive in the hierarchy.
        GameObject model = Child(go.transform, "BallModel");
        ball.ballEntity = model;
        BallModel = model.transform;
        BallScale scale = model.AddComponent<BallScale>();
        scale.scaleAnimaClip = new AnimationClip();
        scale.scaleAnimaClip.name = "ball_scale";
        // The blank clip is added under the same name it carries, "ball_scale".
        model.AddComponent<Animation>().AddClip(scale.scaleAnimaClip, "ball_scale");
        model.AddComponent<BallRotate>().curve = Curve(0f, 0f, 1f, 1f);
        go.AddComponent<BallSelect>().ballsParent = model.transform;

        BallTrail trail = Child(go.transform, "Trails").AddComponent<BallTrail>();
        // Six children named after TrailType values 0 to 5, all on the shared "trail" material.
        // BallSkin's (id - 1) % 6 picks each index once.
        trail.trailRenderers = new GameObject[6];
        for (int i = 0; i < trail.trailRenderers.Length; i++)
        {
            trail.trailRenderers[i] = Child(trail.transform, ((BallTrail.TrailType)i).ToString());
            trail.trailRenderers[i].AddComponent<TrailRenderer>().sharedMaterial = Mat("trail");
        }
        TrailChangeColor trailColour = trail.gameObject.AddComponent<TrailChangeColor>();
        // TrailMaterial, the trail renderers' material and ColorController.musicBallTrailMat are
        // one object. Program reads its "_TintColor".
        TrailMaterial = trailColour.mMat = Mat("trail");
        trailColour.oriColor = new Color(0.5f, 0.8f, 1f);
        trailColour.redColor = new Color(1f, 0.3f, 0.2f);

        BallLightPoint light = Child(go.transform, "LightPoint").AddComponent<BallLightPoint>();
        light.yellowLightPoint = Child(light.transform, "YellowLightPoint");

        BallParticle particle = Child(go.transform, "SpeedUp").AddComponent<BallParticle>();
        // One object for each speed-up level. The names match the SpeedUp enum members BallSkin
        // assigns.
        particle.speedUp01Effects = new[] { Child(particle.transform, "Fire") };
        particle.speedUp02Effects = new[] { Child(particle.transform, "FireSmoke") };
        particle.speedUp03Effects = new[] { Child(particle.transform, "LargeFireSmoke") };
        particle.speedUp04Effects = new[] { Child(particle.transform, "LargeFireSmokeLight") };

        // A separate root, not a child of the ball. It has four effects, matching BallSkin's dead
        // types 0 to 3.
        BallDead dead = new GameObject("BallDead").AddComponent<BallDead>();
        dead.deadEffects = new[] { Child(dead.transform, "Pop"), Child(dead.transform, "Bomb"), Child(dead.transform, "Skull"), Child(dead.transform, "Mud") };

        // Found by name, and its posZ of -50 matches the main camera's z.
        MainCameraController follow = GameObject.Find("Main Camera").AddComponent<MainCameraController>();
        follow.ballTrans = go.transform;
        follow.Yoffset = -5.67f;
        follow.posZ = -50f;
        return particle;
    }

    static void BuildColours(BallParticle ballParticle)
    {
        SceneColorController scene = new GameObject("SceneColorController").AddComponent<SceneColorController>();
        // Program reads this material's "_MainColor" as the background colour.
        BackgroundMaterial = scene.pianoBgMat = Mat("piano_bg");
        scene.pianoCylinderMat = Mat("piano_cylinder");
        scene.pianoBgOriColor = new Color(0.1f, 0.1f, 0.3f);
        scene.pianoGrowColor = new Color(0.6f, 0.1f, 0.4f);
        scene.pianoCylinderOriColor = new Color(0.2f, 0.2f, 0.5f);
        scene.pianoCylinderGrowColor = new Color(0.8f, 0.2f, 0.5f);
        scene.effect02 = Child(scene.transform, "Effect02");
        scene.effect02BgRenderer = scene.effect02.AddComponent<MeshRenderer>();
        scene.effect02BgRenderer.sharedMaterial = Mat("effect02_bg");
        scene.effect03 = Child(scene.transform, "Effect03");
        scene.bgRedColor = new Color(0.6f, 0.1f, 0.1f);

        ColorController colours = new GameObject("ColorController").AddComponent<ColorController>();
        // Needs BuildBall to have created "Trails" first.
        colours.tcc = GameObject.Find("Trails").GetComponent<TrailChangeColor>();
        colours.scc = scene;
        colours.musicBallTrailMat = Mat("trail");
        // Each palette has six entries; see Colours for how entry i is worked out.
        colours.musicBallTrailColors = Colours(0.5f);
        colours.musicBallMat = Mat("music_ball");
        colours.musicBallColors = Colours(0.6f);
        colours.musicBallDefaultColors = Colours(0.6f);
        colours.musicBallHighLightColors = Colours(0.9f);
        colours.musicBallLightColors = Colours(0.8f);
        colours.musicBallRimColors = Colours(0.7f);
        // Six powers, one per palette entry. The other per-palette arrays here also have six.
        colours.musicRimPowers = new float[] { 1, 1, 1, 1, 1, 1 };
        // The same cached object as scene.pianoCylinderMat above, and "bg" below is the same as
        // theme.bgMat.
        colours.cylinderMat = Mat("piano_cylinder");
        colours.cylinderColors = Colours(0.3f);
        colours.cylinderDefaultColors = Colours(0.3f);
        colours.cylinderHighLightColors = Colours(0.5f);
        colours.cylinderLightColors = Colours(0.4f);
        colours.cylinderRimColors = Colours(0.2f);
        colours.cylinderRimPowers = new float[] { 2, 2, 2, 2, 2, 2 };
        colours.bgMat = Mat("bg");
        colours.bgMainColors = Colours(0.1f);
        colours.bglights = new float[] { 1, 1, 1, 1, 1, 1 };
        colours.musicBeNote = Mat("music_be_note");
        colours.musicBeNoteMainTextures = new Texture[6];
        for (int i = 0; i < colours.musicBeNoteMainTextures.Length; i++)
            colours.musicBeNoteMainTextures[i] = Tex("music_be_note_" + i);
        colours.musicBoxPlatform = Mat("music_box_platform");
        colours.musicBoxPlatformColors = Colours(0.4f);
        colours.musicBoxPlatformDefaultColors = Colours(0.4f);
        colours.musicBoxPlatformHighLightColors = Colours(0.6f);
        colours.musicBoxPlatformLightColors = Colours(0.5f);
        colours.musicBoxPlatformRimColors = Colours(0.3f);
        colours.musicBoxPlatformRimPowers = new float[] { 1, 1, 1, 1, 1, 1 };
        // Six Vector4 values, all zero.
        colours.musicBoxPlatformLightDir = new Vector4[6];
        colours.musicDescColors = Colours(1f);
        colours.bp = ballParticle;
        // These six "Fire_i" children are separate from the single "Fire" object BuildBall gave
        // the speed-up list.
        colours.speed01objs = new GameObject[6];
        for (int i = 0; i < colours.speed01objs.Length; i++)
            colours.speed01objs[i] = Child(ballParticle.transform, "Fire_" + i);
    }

    static void BuildUI(Transform tower)
    {
        GameObject root = new GameObject("UI Root");
        GameObject top = Child(root.transform, "TopUI");

        // Program.Drag sends OnPress and OnDrag straight to this object. Its collider makes it a
        // button to the UI camera.
        PlatformControl touch = Child(root.transform, "TouchArea").AddComponent<PlatformControl>();
        touch.gameObject.AddComponent<BoxCollider>();
        touch.platformTrans = tower;
        touch.maxRotateSpeed = 100f;
        touch.minSwipeDistX = 0f;
        touch.rotateSpeed = 480f;
        TouchArea = touch;

        BlackMaskTransit mask = Child(root.transform, "BlackMaskTransit").AddComponent<BlackMaskTransit>();
        mask.blackMask = Sprite(mask.transform, "BlackMask", "black");
        // The black mask starts fully transparent, with its collider off.
        mask.blackMask.gameObject.AddComponent<BoxCollider>().enabled = false;
        mask.blackMask.alpha = 0f;

        ToastLabel toast = Child(top.transform, "ToastLabel").AddComponent<ToastLabel>();
        toast.mUIWidget = toast.gameObject.AddComponent<UIWidget>();
        toast.mUIWidget.alpha = 0f;
        UILabel toastText = Label(toast.transform, "Toast", "");
        toast.uiLabelArr = new[] { toastText };
        toast.taArr = new[] { Tween<TweenAlpha>(toastText.gameObject, 1f) };
        toast.tsArr = new[] { Tween<TweenScale>(toastText.gameObject, 0.3f) };
        UILabel newBest = Label(top.transform, "NewBest", "New Best");
        toast.newBestUIWidget = newBest;
        newBest.alpha = 0f;
        toast.newBestTA = Tween<TweenAlpha>(newBest.gameObject, 2f);
        toast.newBestTA.to = 0f;
        toast.newBestTP = Tween<TweenPosition>(newBest.gameObject, 2f);
        toast.newBestTS = Tween<TweenScale>(newBest.gameObject, 2f);

        // The windows become children of the root in this order. Program.Covered walks them in the
        // same order, so a later window with its mask showing, such as RateUI, covers buttons in
        // earlier ones.
        UIManager manager = root.AddComponent<UIManager>();
        manager.gameUI = BuildGameUI(root.transform, top.transform);
        manager.deadUI = BuildDeadUI(root.transform);
        manager.successUI = BuildSuccessUI(root.transform);
        manager.ballUI = BuildBallUI(root.transform);
        manager.ballStateUI = BuildBallStateUI(root.transform);
        manager.rateUI = BuildRateUI(root.transform);

        MusicDescEffect desc = new GameObject("MusicDescEffect").AddComponent<MusicDescEffect>();
        desc.effect1 = Child(desc.transform, "Effect1");
        desc.effect2 = Child(desc.transform, "Effect2");
        // The song label's parent is the "MusicDesc" sprite from BuildGameUI, so the game UI must
        // be built first.
        desc.musicDescSprite = manager.gameUI.songNameUILabel.transform.parent.GetComponent<UISprite>();
        desc.topUI = top.transform;
        desc.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        desc.effectCamera = GameObject.Find("EffectCamera").GetComponent<Camera>();
        // Finds the controller BuildColours made and gives it a texture that lives under the
        // effect.
        GameObject.Find("ColorController").GetComponent<ColorController>().musicDescTexture = Child(desc.transform, "MusicDescTexture").AddComponent<UITexture>();
    }

    /// <summary>
    /// Each window starts inactive, with a full "mask" sprite whose collider catches taps.
    /// Program.Covered checks that mask, and ShowWidget leaves "BgMask" out of its button list.
    /// </summary>
    static T Window<T>(Transform root, string name) where T : BaseUI
    {
        GameObject go = Child(root, name);
        go.SetActive(false);
        T ui = go.AddComponent<T>();
        ui.bgMask = Sprite(go.transform, "BgMask", "mask").gameObject;
        ui.bgMask.AddComponent<BoxCollider>();
        return ui;
    }

    /// <summary>
    /// The combo tip goes under TopUI instead of the window, so Program labels it "Top".
    /// </summary>
    static GameUI BuildGameUI(Transform root, Transform top)
    {
        GameUI ui = Window<GameUI>(root, "GameUI");
        Transform t = ui.transform;
        ui.topUITrans = top;
        ui.testTypeAorB = Label(t, "TestType", "");
        ui.levelDataObj = Child(t, "LevelData");
        ui.processSlider = Sprite(ui.levelDataObj.transform, "ProcessBg", "process_bg");
        ui.processSlider00 = Sprite(ui.levelDataObj.transform, "Process", "process");
        // Program prints the fill of any sprite named "Process" as progress; here it starts at 0.
        ui.processSlider00.fillAmount = 0f;
        ui.processIcon = Child(ui.levelDataObj.transform, "ProcessIcon").transform;
        ui.currLevelLabel = Label(ui.levelDataObj.transform, "CurrLevel", "");
        ui.nextLevelLabel = Label(ui.levelDataObj.transform, "NextLevel", "");
        ui.bestScoreTittle = Child(t, "BestScoreTittle");
        ui.currScoreTittle = Child(t, "CurrScoreTittle");
        ui.soundHoldBtn = Button(t, "SoundBtn", "shengYin_01", ui.ClickSoundOnOffBtn);
        ui.soundBtn = ui.soundHoldBtn.GetComponent<UISprite>();
        ui.noAdsBtn = Button(t, "NoAdsBtn", "noAds", ui.NoAdsBtn);
        ui.ballBtn = Button(t, "BallBtn", "ball", ui.ClickBallBtn);
        ui.changeTypeBtn = Button(t, "ChangeTypeBtn", "button_01", ui.ClickChangeType);
        Label(ui.changeTypeBtn.transform, "ChangeTypeLabel", "");
        ui.changeTypeBtn.AddComponent<UIButtonScale>();
        ui.slideGuide = Child(t, "SlideGuide");
        Label(ui.slideGuide.transform, "SlideGuideLabel", "Slide to turn the tower");
        ui.normalTip = Child(t, "NormalTip");
        ui.endlessTip = Child(t, "EndlessTip");
        UISprite songBg = Sprite(t, "MusicDesc", "music_desc");
        ui.songNameUILabel = Label(songBg.transform, "SongName", "");

        ScoreCon score = Child(t, "Score").AddComponent<ScoreCon>();
        score.numSprite = new UISprite[0];
        score.scoreLabel = Label(score.transform, "ScoreLabel", "");
        // The score label pops from 1.3 times its size and moves from -6 to -11.36, taking 0.2 s.
        score.scoreTweenSca = Tween<TweenScale>(score.scoreLabel.gameObject, 0.2f);
        score.scoreTweenSca.from = Vector3.one * 1.3f;
        score.scoreTweenPos = Tween<TweenPosition>(score.scoreLabel.gameObject, 0.2f);
        score.scoreTweenPos.from = new Vector3(0f, -6f, 0f);
        score.scoreTweenPos.to = new Vector3(0f, -11.36f, 0f);
        score.bestScoreEffect = Child(score.transform, "BestScoreEffect");
        score.bestScoreEffect.AddComponent<ParticleSystem>();
        score.scoreBg = Sprite(score.transform, "ScoreBg", "score_bg");
        score.ps1 = Child(score.transform, "ps1").AddComponent<ParticleSystem>();
        score.ps2 = Child(score.transform, "ps2").AddComponent<ParticleSystem>();
        score.ps3 = Child(score.transform, "ps3").AddComponent<ParticleSystem>();
        ui.scoreCon = score;

        ComboTipCon combo = Child(top, "ComboTip").AddComponent<ComboTipCon>();
        combo.mUIWidget = combo.gameObject.AddComponent<UIWidget>();
        combo.mUIWidget.alpha = 0f;
        combo.numLabel = Label(combo.transform, "Combo", "");
        combo.fadeOutAnimaCurve = Curve(0f, 0f, 1f, 1f);
        combo.fadeAwayAnimaCurve = Curve(0f, 0f, 1f, 1f);
        combo.bgSprite = new[] { Sprite(combo.transform, "ComboBg", "combo_bg") };
        // One background sprite with its width, at matching indexes.
        combo.bgSpriteWidth = new[] { 120 };
        combo.numLabelOriColor = Color.white;
        combo.numLabelBeColor = Color.yellow;
        ui.comboTipCon = combo;
        return ui;
    }

    static DeadUI BuildDeadUI(Transform root)
    {
        DeadUI ui = Window<DeadUI>(root, "DeadUI");
        Transform t = ui.transform;
        ui.centerUI = Child(t, "Center");
        ui.currScoreUILabel = Label(ui.centerUI.transform, "Score", "");
        ui.bestScoreUILabel = Label(ui.centerUI.transform, "Best", "");
        ui.stageUILabel = Label(ui.centerUI.transform, "Stage", "");
        // The continue timer slider sits under this button, so Program reports it with the DeadUI
        // window.
        ui.ContinueBtn = Button(ui.centerUI.transform, "ContinueBtn", "continue", ui.ClickReviveBtn);
        Label(ui.ContinueBtn.transform, "ContinueLabel", "Continue");
        ui.continueTimerSlider = Child(ui.ContinueBtn.transform, "ContinueTimer").AddComponent<UISlider>();
        ui.restartBtn = Button(ui.centerUI.transform, "RestartBtn", "restart", ui.ClickRestartBtn);
        Label(ui.restartBtn.transform, "RestartLabel", "Restart");
        ui.downBg = Child(t, "DownBg");
        DeadUILevel level = Child(t, "Level").AddComponent<DeadUILevel>();
        level.currLevel = Label(level.transform, "CurrLevel", "");
        level.nextLevel = Label(level.transform, "NextLevel", "");
        // This sprite is also named "Process", so the dead screen's progress gets printed too.
        level.processUISprite = Sprite(level.transform, "Process", "process");
        level.processIcon = Child(level.transform, "ProcessIcon").transform;
        ui.deadUILevel = level;
        return ui;
    }

    static SuccessUI BuildSuccessUI(Transform root)
    {
        SuccessUI ui = Window<SuccessUI>(root, "SuccessUI");
        Transform t = ui.transform;
        ui.sucessLabelBg = Child(t, "SuccessLabelBg").AddComponent<UIWidget>();
        ui.passLabel = Label(t, "PassLabel", "");
        ui.npcBall = Child(t, "NpcBall");
        ui.chatPanel = Child(t, "ChatPanel");
        ui.chatText = Label(ui.chatPanel.transform, "ChatText", "");
        ui.currScore = Label(t, "Score", "");
        ui.bestScore = Label(t, "Best", "");
        ui.passLevelLabel01 = Label(t, "PassLevel01", "");
        ui.passLevelLabel02 = Label(t, "PassLevel02", "");
        Tween<TweenScale>(ui.passLevelLabel02.gameObject, 0.3f);
        // The pass-level tween is the one stored; the tween on the second label is built but kept
        // in no field.
        ui.levelPassTween = Tween<TweenScale>(ui.passLevelLabel01.gameObject, 0.3f);
        return ui;
    }

    static BallUI BuildBallUI(Transform root)
    {
        BallUI ui = Window<BallUI>(root, "BallUI");
        // The grid sits under the scroll view.
        ui.uiScrollView = Child(ui.transform, "ScrollView").AddComponent<UIScrollView>();
        ui.uiGrid = Child(ui.uiScrollView.transform, "Grid").AddComponent<UIGrid>();
        ui.process = Label(ui.transform, "Process", "");
        Button(ui.transform, "BackBtn", "back", ui.ClickHideBtn);
        return ui;
    }

    static BallStateUI BuildBallStateUI(Transform root)
    {
        BallStateUI ui = Window<BallStateUI>(root, "BallStateUI");
        ui.ballUISprite = Sprite(ui.transform, "Ball", "");
        ui.desc = Label(ui.transform, "Desc", "");
        ui.process = Label(ui.transform, "Process", "");
        // The OK label goes under the button that Button returns.
        Label(Button(ui.transform, "OKBtn", "ok", ui.ClickOKBtn).transform, "OKLabel", "OK");
        return ui;
    }

    static RateUI BuildRateUI(Transform root)
    {
        RateUI ui = Window<RateUI>(root, "RateUI");
        ui.rateBg = Child(ui.transform, "RateBg");
        ui.rateBg.AddComponent<UIWidget>();
        Label(ui.rateBg.transform, "RateText", "Enjoying the game? Rate it!");
        // The rate and close buttons sit inside the rate background, not directly under the
        // window.
        Label(Button(ui.rateBg.transform, "RateBtn", "rate", ui.ClickRateBtn).transform, "RateLabel", "Rate");
        Label(Button(ui.rateBg.transform, "CloseBtn", "close", ui.ClickCloseBtn).transform, "CloseLabel", "Later");
        ui.showAnimaCurve = Curve(0f, 0f, 1f, 1f);
        ui.hideAnimaCurve = Curve(0f, 0f, 1f, 1f);
        ui.fitScale_Windows = ui.rateBg.AddComponent<FitScale_Windows>();
        return ui;
    }

    /// <summary>
    /// With worldPositionStays false, the child keeps its default local position, rotation and
    /// scale under the parent.
    /// </summary>
    public static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static UILabel Label(Transform parent, string name, string text)
    {
        UILabel label = Child(parent, name).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    public static UISprite Sprite(Transform parent, string name, string spriteName)
    {
        UISprite sprite = Child(parent, name).AddComponent<UISprite>();
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>A button with its On Click entry, as the inspector holds it.</summary>
    static GameObject Button(Transform parent, string name, string spriteName, EventDelegate.Callback onClick)
    {
        // The collider lets Program.Click and the UI camera reach the button, and the UIButton's
        // onClick list holds the callback.
        UISprite sprite = Sprite(parent, name, spriteName);
        sprite.gameObject.AddComponent<BoxCollider>();
        sprite.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(onClick));
        return sprite.gameObject;
    }

    /// <summary>A tween as the inspector leaves it: off until a script plays it.</summary>
    public static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        // Disabled so the tween does not play until a script enables it.
        T tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.enabled = false;
        return tween;
    }

    /// <summary>One shared blank material for each name, as an asset would be.</summary>
    public static Material Mat(string name)
    {
        // The first call for a name makes a "Blank"-shader material named after it. Later calls
        // return that same object.
        Material mat;
        if (!materials.TryGetValue(name, out mat))
        {
            mat = new Material(Shader.Find("Blank"));
            mat.name = name;
            materials[name] = mat;
        }
        return mat;
    }

    static Texture Tex(string name)
    {
        // Looks under "Textures/" by the given name.
        return Resources.Load<Texture>("Textures/" + name);
    }

    /// <summary>
    /// One entry per name, loaded from "Sounds/".
    /// </summary>
    static AudioClip[] Clips(params string[] names)
    {
        AudioClip[] clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
            clips[i] = Resources.Load<AudioClip>("Sounds/" + names[i]);
        return clips;
    }

    /// <summary>
    /// Entry i is (light, light * (i + 1) / 6, 1 - light). With light 0.5, entry 0 is (0.5, 0.083,
    /// 0.5) and entry 5 is (0.5, 0.5, 0.5).
    /// </summary>
    static Color[] Colours(float light)
    {
        Color[] colours = new Color[6];
        for (int i = 0; i < colours.Length; i++)
            colours[i] = new Color(light, light * (i + 1) / 6f, 1f - light);
        return colours;
    }

    /// <summary>A curve through the given time and value pairs.</summary>
    static AnimationCurve Curve(params float[] pairs)
    {
        // Integer division drops an unpaired last value. Six values give three keys: (0,0),
        // (0.5,1), (1,0).
        Keyframe[] keys = new Keyframe[pairs.Length / 2];
        for (int i = 0; i < keys.Length; i++)
            keys[i] = new Keyframe(pairs[2 * i], pairs[2 * i + 1]);
        return new AnimationCurve(keys);
    }
}
