/// <summary>
/// 游戏模式: the story levels or the endless tower.
/// </summary>
public enum GameType
{
    Story,
    Endless
}
