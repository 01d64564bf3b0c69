/// <summary>
/// A stage of the endless tower: the platforms it streams before the next stage takes over.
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
