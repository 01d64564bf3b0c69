/// <summary>
/// SoundController maps its clips by position: the seven effects in audioClipArray first, then the
/// seven piano keys in pianoAudiolClips.
/// </summary>
public enum SoundsType
{
    Bg_Wind,
    Button,
    Drop_Leaf,
    Break_Break,
    Break_Crush,
    Dead,
    Win,
    piano_01,
    piano_02,
    piano_03,
    piano_04,
    piano_05,
    piano_06,
    piano_07
}
