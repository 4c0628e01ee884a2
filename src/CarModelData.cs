/// <summary>
/// A cell of the car-model grid: state 0 owned, 1 locked, 2 padding cell with no info.
/// </summary>
public class CarModelData
{
    public CarModelInfo info;
    public int state;
}
