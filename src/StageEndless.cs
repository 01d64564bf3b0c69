/// <summary>
/// A stage of platforms: how many of each kind, the drop before each kind and the range of the turn
/// between platforms. The endless tower streams one stage after another.
/// </summary>
public class StageEndless
{
    public int count;
    public int startCount;
    public int easyCount;
    public int middleCount;
    public int hardCount;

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
}
