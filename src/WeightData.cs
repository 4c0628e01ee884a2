/// <summary>
/// 权重数据: [min,max] 范围及其权重
/// </summary>
public class WeightData
{
    public int min;
    public int max;
    public int weight;

    /// <summary>
    /// Stores the three values as given, without requiring min to be at most max.
    /// </summary>
    public WeightData(int min, int max, int weight)
    {
        this.min = min;
        this.max = max;
        this.weight = weight;
    }
}
