/*
 * Recolours the ball, trail, cylinder, background, note and platform materials for the current
 * level each time the game starts. Six palettes cycle with the level number, and every array is
 * read at the same palette index, so each array needs at least six entries. The materials are
 * changed in place, and SceneColorController and TrailChangeColor receive the new cylinder,
 * background and trail colours.
 */
using UnityEngine;

public class ColorController : MonoBehaviour 
{
    public TrailChangeColor tcc;
    public SceneColorController scc;
    public Material musicBallTrailMat;
    public Color[] musicBallTrailColors;

    public Material musicBallMat;
    public Color[] musicBallColors;
    public Color[] musicBallDefaultColors;
    public Color[] musicBallHighLightColors;
    public Color[] musicBallLightColors;
    public Color[] musicBallRimColors;
    public float[] musicRimPowers;

    public Material cylinderMat;
    public Color[] cylinderColors;
    public Color[] cylinderDefaultColors;
    public Color[] cylinderHighLightColors;
    public Color[] cylinderLightColors;
    public Color[] cylinderRimColors;
    public float[] cylinderRimPowers;

    public Material bgMat;
    public Color[] bgMainColors;
    public float[] bglights;

    public Material musicBeNote;
    public Texture[] musicBeNoteMainTextures;

    public Material musicBoxPlatform;
    public Color[] musicBoxPlatformColors;
    public Color[] musicBoxPlatformDefaultColors;
    public Color[] musicBoxPlatformHighLightColors;
    public Color[] musicBoxPlatformLightColors;
    public Color[] musicBoxPlatformRimColors;
    public float[] musicBoxPlatformRimPowers;
    public Vector4[] musicBoxPlatformLightDir;

    public Color[] musicDescColors;
    public UISprite musicDescSprite;
    public UITexture musicDescTexture;

    public BallParticle bp;
    public GameObject[] speed01objs;
    public GameObject[] speed02objs;

    public int currLevelz;

    void Awake()
    {
        // The listener is registered in Awake, so it is in place before GameController.Start
        // broadcasts the start message.
        Messenger.AddListener("Messenger_StartGame", ChangeScene);
    }

    void ChangeScene()
    {
        int curr = PlayerPrefsManger.CURRLEVEL;
        // Levels start at 1, so level 1 gives palette 0, level 6 gives 5 and level 7 wraps back to
        // 0.
        int colorIndex = (curr - 1) % 6;

        // The trail's original colour is stored as well as applied, because TrailChangeColor
        // reapplies oriColor whenever the ball hits a collider.
        tcc.oriColor = musicBallTrailColors[colorIndex];
        musicBallTrailMat.SetColor("_TintColor", musicBallTrailColors[colorIndex]);

        musicBallMat.SetColor("_Color", musicBallColors[colorIndex]);
        musicBallMat.SetColor("_DefaultColor", musicBallDefaultColors[colorIndex]);
        musicBallMat.SetColor("_HighLightColor", musicBallHighLightColors[colorIndex]);
        musicBallMat.SetColor("_LightColor", musicBallLightColors[colorIndex]);
        musicBallMat.SetColor("_RimColor", musicBallRimColors[colorIndex]);
        musicBallMat.SetFloat("_RimPower", musicRimPowers[colorIndex]);

        scc.SetNewCylinderColor(cylinderRimColors[colorIndex]);

        cylinderMat.SetColor("_Color", cylinderColors[colorIndex]);
        cylinderMat.SetColor("_DefaultColor", cylinderDefaultColors[colorIndex]);
        cylinderMat.SetColor("_HighLightColor", cylinderHighLightColors[colorIndex]);
        cylinderMat.SetColor("_LightColor", cylinderLightColors[colorIndex]);
        cylinderMat.SetColor("_RimColor", cylinderRimColors[colorIndex]);
        cylinderMat.SetFloat("_RimPower", cylinderRimPowers[colorIndex]);

        scc.SetNewBgColor(bgMainColors[colorIndex]);

        bgMat.SetColor("_MainColor", bgMainColors[colorIndex]);
        bgMat.SetFloat("_Light", bglights[colorIndex]);
        // The second background renderer gets the same colour and light as the first.
        scc.effect02BgRenderer.material.SetColor("_MainColor", bgMainColors[colorIndex]);
        scc.effect02BgRenderer.material.SetFloat("_Light", bglights[colorIndex]);

        musicBeNote.SetTexture("_MainTex", musicBeNoteMainTextures[colorIndex]);

        musicBoxPlatform.SetColor("_Color", musicBoxPlatformColors[colorIndex]);
        musicBoxPlatform.SetColor("_DefaultColor", musicBoxPlatformDefaultColors[colorIndex]);
        musicBoxPlatform.SetColor("_HighLightColor", musicBoxPlatformHighLightColors[colorIndex]);
        musicBoxPlatform.SetColor("_LightColor", musicBoxPlatformLightColors[colorIndex]);
        musicBoxPlatform.SetColor("_RimColor", musicBoxPlatformRimColors[colorIndex]);
        musicBoxPlatform.SetFloat("_RimPower", musicBoxPlatformRimPowers[colorIndex]);
        musicBoxPlatform.SetVector("_LightDir", musicBoxPlatformLightDir[colorIndex]);

        musicDescTexture.color = musicDescColors[colorIndex];

        // Replaces BallParticle's first tier-one speed-up effect with this palette's object;
        // BallParticle uses element 0 for its only Fire type.
        bp.speedUp01Effects[0] = speed01objs[colorIndex];
    }
}
