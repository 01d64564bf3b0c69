/*
 * Fills Host.Prefabs with builder functions keyed by resource path, so each registered path has a
 * function that builds a GameObject when called. Register drives the file: it walks the platform
 * folders, cylinder heights, ball skins, UI items, staves and effect names, and hands each path
 * and builder to Add. The builders use Scene's helpers. Scene.Mat returns one cached material per
 * name, so prefabs built here share material objects with the fields Scene sets, such as the key
 * material PlatformManager holds. Program calls Register before Host.LoadScene, so every path is
 * stored before the scene is built.
 */
using System;
using UnityEngine;

/// <summary>
/// The prefab assets the editor's files would hold, registered for Resources: ring platforms, cylinders,
/// ball skins, UI items, note staves and blank effects. They hold no rule of the game.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Scene places the ball and its drop effect at z = -Radius. With the ring unrotated, that
    /// point lies over segment 6, since 6 * 30 = 180 degrees.
    /// </summary>
    public const float Radius = 9.7f;
    /// <summary>
    /// Ring reads layout[0] to layout[Segments - 1], so a layout string shorter than twelve
    /// characters would throw. Every layout registered here has exactly twelve.
    /// </summary>
    public const int Segments = 12;

    /// <summary>The names of the effect prefabs and the music note, so the screen can tell which are showing.</summary>
    public static readonly string[] Effects = { "BreakEffect", "SuperBreakEffect", "DropEffect", "PlatformEffect", "DeadEffect", "ShockEffect", "GoalEffect", "note" };

    /// <summary>
    /// The theme data Scene builds names the first piano folder and the particle paths registered
    /// here.
    /// </summary>
    public static void Register()
    {
        // A ring of twelve segments: 'k' a key, 'f' a fail key, '.' a gap, 's' a success segment.
        RegisterPlatforms("Platforms/_17Platform_Piano/", "");
        // Registers the same eleven paths a second time, with "_new" appended to each file name.
        RegisterPlatforms("Platforms/_17Platform_Piano_new_new/", "_new");
        // The five heights differ only in their path. All five use the same builder, and
        // Scene.Mat's cache gives them the same material.
        foreach (string height in new[] { "150", "160", "170", "175", "180" })
            Add("Platforms/FixedHeightCylinders/zhuzi_" + height, () => Cylinder("zhuzi", true));

        for (int i = 1; i <= 6; i++)
        {
            // A for loop has one shared variable. If the lambda captured i, every builder would
            // read 7 when it ran later, so each iteration copies i into its own id.
            int id = i;
            Add("Ball/Ball_0" + id, () => BallSkin(id));
        }
        // Every stave path below shares the one Stave builder.
        Add("PoolManager/UI/BallSkinsItem", SkinItem);
        Add("PoolManager/UI/GoalLabel", GoalLabel);
        foreach (string stave in new[] { "cylinder_stave", "cylinder_stave1", "cylinder_stave2", "cylinder_stave3" })
            Add("PoolManager/Note/" + stave, Stave);
        // The note prefab holds only a MusicNoteRotate component, with no renderer.
        Add("PoolManager/Note/note", () =>
        {
            GameObject go = new GameObject();
            go.AddComponent<MusicNoteRotate>();
            return go;
        });
        // Effects also contains "note", so a blank particle object is registered under
        // "PoolManager/Particle/note" as well. Program.Show counts clones named effect + "(Clone)"
        // for each name in the list.
        foreach (string effect in Effects)
            Add("PoolManager/Particle/" + effect, () =>
            {
                GameObject go = new GameObject();
                go.AddComponent<ParticleSystem>();
                return go;
            });
    }

    /// <summary>
    /// Stores the builder, not a built object. Every builder in this file creates a new GameObject
    /// each time it is invoked.
    /// </summary>
    static void Add(string path, Func<GameObject> builder)
    {
        Host.Prefabs[path] = builder;
    }

    /// <summary>
    /// Both callers pass a folder that ends in "/", so the subfolder is joined straight onto it.
    /// Across the levels, later layouts hold more 'f' segments.
    /// </summary>
    static void RegisterPlatforms(string folder, string suffix)
    {
        Add(folder + "zStart/start" + suffix, () => Ring(".kkkkkkkkkkk"));
        Add(folder + "zSuccess/success" + suffix, () => Ring("ssssssssssss"));
        Add(folder + "zCylinder/cylinder" + suffix, () => Cylinder("cylinder", false));
        Add(folder + "1begin/begin_01" + suffix, () => Ring("kkkkk..kkkkk"));
        Add(folder + "1begin/begin_02" + suffix, () => Ring("kk.kkkkk.kkk"));
        Add(folder + "2easy/easy_01" + suffix, () => Ring("kkf..kkkkkkk"));
        Add(folder + "2easy/easy_02" + suffix, () => Ring("kkkkkf.kkkkk"));
        Add(folder + "3normal/normal_01" + suffix, () => Ring("kff.kkkkfkkk"));
        Add(folder + "3normal/normal_02" + suffix, () => Ring("kkkf.fkkkkkk"));
        Add(folder + "4hard/hard_01" + suffix, () => Ring("ffkk.kkffkkk"));
        Add(folder + "4hard/hard_02" + suffix, () => Ring("kkff.fkkkffk"));
        Add(folder + "5veryhard/veryhard_01" + suffix, () => Ring("fff.fkkkffkk"));
    }

    /// <summary>Segment k sits k * 30 degrees round the tower's axis, its middle at the ball's radius.</summary>
    static GameObject Ring(string layout)
    {
        // For "kkkkk..kkkkk", segments 5 and 6 are skipped. The ring then has ten children, and
        // the point under an unrotated ball at 180 degrees falls in a gap.
        GameObject go = new GameObject();
        for (int k = 0; k < Segments; k++)
        {
            // A gap adds no child at all. Program's KindAt finds no box there and reports "gap".
            if (layout[k] == '.')
                continue;
            GameObject segment = new GameObject("segment_" + k);
            segment.transform.SetParent(go.transform, false);
            segment.transform.localRotation = Quaternion.Euler(0f, k * 360f / Segments, 0f);
            // Any character other than 'f' or 's', including 'k', gives the "Normal" tag.
            segment.tag = layout[k] == 'f' ? "Fail" : layout[k] == 's' ? "Success" : "Normal";
            BoxCollider box = segment.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, 0f, Radius);
            // The width is 2 * R * tan(15°) ≈ 19.4 * 0.268 ≈ 5.20. At radius R, neighbouring boxes
            // meet on the 15-degree line between them. The boxes are 1.5 high and 4 deep.
            box.size = new Vector3(2f * Radius * Mathf.Sin(Mathf.PI / Segments) / Mathf.Cos(Mathf.PI / Segments), 1.5f, 4f);
            box.isTrigger = true;
            // This is the same cached "key" material Scene assigns to
            // PlatformManager.pianoKeyOriMat.
            segment.AddComponent<MeshRenderer>().sharedMaterial = Scene.Mat("key");
            // Success segments get no PianoKey. For the others, the sound type runs 1 to 7 and
            // wraps: k = 0 gives 1, k = 6 gives 7, k = 7 gives 1, k = 11 gives 5. Scene loads
            // seven piano clips.
            if (layout[k] != 's')
                segment.AddComponent<PianoKey>().keySoundType = (PianoType)(k % 7 + 1);
        }
        return go;
    }

    /// <summary>
    /// Without an entity, the prefab is a single renderer with the named material. With one, it
    /// gains "cylinder" and "stave" children whose renderers start on the entity's original
    /// materials.
    /// </summary>
    static GameObject Cylinder(string name, bool withEntity)
    {
        GameObject go = new GameObject();
        go.AddComponent<MeshRenderer>().sharedMaterial = Scene.Mat(name);
        if (!withEntity)
            return go;
        CylinderEntity entity = go.AddComponent<CylinderEntity>();
        entity.oriCylinderMaterial = Scene.Mat("cylinder");
        entity.oriStaveMaterial = Scene.Mat("stave");
        entity.cylinderRenderer = Scene.Child(go.transform, "cylinder").AddComponent<MeshRenderer>();
        entity.cylinderRenderer.sharedMaterial = entity.oriCylinderMaterial;
        entity.staveRenderer = Scene.Child(go.transform, "stave").AddComponent<MeshRenderer>();
        entity.staveRenderer.sharedMaterial = entity.oriStaveMaterial;
        return go;
    }

    /// <summary>
    /// Called with ids 1 to 6. The rotate animation is on for ids 2, 4 and 6. The trail type (id -
    /// 1) % 6 gives each skin a different one of Scene's six trail children. The dead effect (id -
    /// 1) % 4 runs 0, 1, 2, 3, 0, 1 over Scene's four dead effects. Only skin 1 has the yellow
    /// point.
    /// </summary>
    static GameObject BallSkin(int id)
    {
        GameObject go = new GameObject();
        go.AddComponent<MeshRenderer>().sharedMaterial = Scene.Mat("ball_0" + id);
        BallEntity entity = go.AddComponent<BallEntity>();
        entity.isPlayScaleAnima = true;
        entity.isPlayRotateAnima = id % 2 == 0;
        entity.trailType = (BallTrail.TrailType)((id - 1) % 6);
        entity.deadEffectType = (BallDead.DeadEffectType)((id - 1) % 4);
        entity.speedUp01Type = BallParticle.SpeedUp01Type.Fire;
        entity.speedUp02Type = BallParticle.SpeedUp02Type.FireSmoke;
        entity.speedUp03Type = BallParticle.SpeedUp03Type.LargeFireSmoke;
        entity.speedUp04Type = BallParticle.SpeedUp04Type.LargeFireSmokeLight;
        entity.isYellowPoint = id == 1;
        entity.ballChangeColor = go.AddComponent<BallChangeColor>();
        // The same cached material object as the skin's own renderer.
        entity.ballChangeColor.mMat = Scene.Mat("ball_0" + id);
        entity.ballChangeColor.redMat = Scene.Mat("ball_red");
        entity.ballChangeColor.ps = go.AddComponent<ParticleSystem>();
        entity.ballChangeColor.oriColor = Color.white;
        entity.ballChangeColor.redColor = Color.red;
        Scene.Child(go.transform, "SkinTrail_0" + id).AddComponent<TrailRenderer>();
        return go;
    }

    /// <summary>
    /// Scene.Tween leaves the slide tween disabled: 0.2 s, ending ten units to the right.
    /// </summary>
    static GameObject SkinItem()
    {
        GameObject go = new GameObject();
        go.AddComponent<BoxCollider>();
        BallSkinItem item = go.AddComponent<BallSkinItem>();
        item.mBg = Scene.Sprite(go.transform, "Bg", "xuanQiu_bg_01");
        item.itemSprite = Scene.Sprite(go.transform, "Icon", "");
        item.processSlider = Scene.Child(go.transform, "Progress").AddComponent<UISlider>();
        item.introLabel_Type = Scene.Label(go.transform, "Type", "");
        item.introLabel_Condition = Scene.Label(go.transform, "Condition", "");
        item.equipIcon = Scene.Child(go.transform, "Equipped");
        Scene.Label(item.equipIcon.transform, "EquippedLabel", "equipped");
        item.tp = Scene.Tween<TweenPosition>(go, 0.2f);
        item.tp.to = Vector3.right * 10f;
        item.itemBg = Scene.Sprite(go.transform, "ItemBg", "diZuoi02");
        return go;
    }

    /// <summary>
    /// Three 2-second tweens, all disabled until played: alpha to 0, a move 60 units up, and a
    /// scale left at its default end.
    /// </summary>
    static GameObject GoalLabel()
    {
        GameObject go = new GameObject();
        GoalLabel goal = go.AddComponent<GoalLabel>();
        goal.scoreUILabel = go.AddComponent<UILabel>();
        goal.ta = Scene.Tween<TweenAlpha>(go, 2f);
        goal.ta.to = 0f;
        goal.tp = Scene.Tween<TweenPosition>(go, 2f);
        goal.tp.to = Vector3.up * 60f;
        goal.ts = Scene.Tween<TweenScale>(go, 2f);
        return go;
    }

    /// <summary>
    /// The fourteen notes stand 360 / 14 ≈ 25.7 degrees apart. They share the "stave_note"
    /// material, which is the same object as StaveController.mat in Scene.
    /// </summary>
    static GameObject Stave()
    {
        GameObject go = new GameObject();
        StaveEntity stave = go.AddComponent<StaveEntity>();
        stave.notes = new Transform[14];
        for (int i = 0; i < stave.notes.Length; i++)
        {
            GameObject note = Scene.Child(go.transform, "note_" + i);
            note.AddComponent<MeshRenderer>().sharedMaterial = Scene.Mat("stave_note");
            note.transform.localRotation = Quaternion.Euler(0f, i * 360f / stave.notes.Length, 0f);
            stave.notes[i] = note.transform;
        }
        return go;
    }
}
