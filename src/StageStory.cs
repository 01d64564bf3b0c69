/// <summary>
/// A story level: a stage whose platforms end with the success platform, with its very hard ones
/// counted and the chat shown after it.
/// </summary>
public class StageStory : StageEndless
{
    public int veryHardCount;

    public string chat02;
    public string chat03;
}
