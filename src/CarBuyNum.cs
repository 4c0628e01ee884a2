/// <summary>
/// How many times a car was bought, from the server's list.
/// </summary>
public class CarBuyNum
{
    public int carID;
    public int buyNum;
}
