/// <summary>
/// The player's record as the server keeps it; uploaded through JsonMapper. The list fields are
/// JSON text.
/// </summary>
public class PlayerServerData
{
    public string opType;
    public string playerID;
    public string gameID;
    public string sync;
    public string money;
    public int diamond;
    public int adCoin;
    public int playerLevel;
    public int maxLockedCarId;
    public int parkingPlace;
    public string carInfoList;
    public int spinFreeNum;
    public int distanceRaceNum;
    public double distanceMax;
    public int mapLevel;
    public int matchMapLevel;
    public string taskInfoList;
    public string carBuyNumList;
    public int carAddBuffLevel;
    public int carReducePriceLevel;
    public int twoSpeedTime;
    public int fiveEarningTime;
    public int carModelUseId;
    public string carModelDataList;
    public int join_count;
    public int eventOpen;
    public string timestamp;
    public string signature;
}
