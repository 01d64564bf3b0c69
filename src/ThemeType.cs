/// <summary>
/// 主题: the value indexes ThemeManager.tenmeData.
/// </summary>
public enum ThemeType
{
    Glow01,
    Glow02,
    Horse01,
    BasketBall01,
    BasketBall02,
    football01
}
