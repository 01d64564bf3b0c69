/// <summary>
/// 琴键: a song's notes are the digits 1 to 7.
/// </summary>
public enum PianoType
{
    piano_01 = 1,
    piano_02 = 2,
    piano_03 = 3,
    piano_04 = 4,
    piano_05 = 5,
    piano_06 = 6,
    piano_07 = 7
}
