/// <summary>
/// A story level: how many platforms of each kind, the drop before each kind and the range of the
/// turn between platforms, and the chat shown after it.
/// </summary>
public class StageStory
{
    public int count;
    public int startCount;
    public int easyCount;
    public int middleCount;
    public int hardCount;
    public int veryHardCount;

    public float startHeight;
    public float easyHeight;
    public float middleHeight;
    public float hardHeight;
    public float veryHardHeight;

    public float startAngleMin;
    public float startAngleMax;
    public float easyAngleMin;
    public float easyAngleMax;
    public float middleAngleMin;
    public float middleAngleMax;
    public float hardAngleMin;
    public float hardAngleMax;

    public string chat02;
    public string chat03;
}
