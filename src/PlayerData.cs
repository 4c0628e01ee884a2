/*
 * Holds the player's saved progress as public fields that the JSON save writes and reads. InitData
 * fills any collection that is still null and lifts levels and car ids to at least 1, leaving
 * loaded values alone. SaveData writes the whole object through StorageTool.
 */
using System.Collections.Generic;

/// <summary>
/// The player's saved progress: written as JSON by SaveData, read back by
/// Tools.StorageTool.LoadClassFromLocal.
/// </summary>
public class PlayerData
{
    /// <summary>
    /// Only sets the length of a new curItemCarId array; an array read from a save keeps its own
    /// length.
    /// </summary>
    private const int cfg_CarSlotNum = 12;  //车位数,玩家等级表max_plane的最大值

    public Dictionary<int, CarModelInfo> CarModelDataDic;
    public Dictionary<int, TaskProgressInfo> TaskInfoDic;
    public Dictionary<int, int> buyItemDic;
    public int[] curItemCarId;      //每个车位上车辆的等级
    public int[] buyCarsNum;        //每种车辆的购买次数,下标为车辆ID-1

    public int CarModelUseId;
    public int iMaxLockedCarId;
    public int iCurUsedCarId;
    public int IMapLevel;
    public int IMatchMapLevel;
    public int iPlayerLv;
    public int iAdCoin;
    public int iOwnDiamond;
    public int iCurEndlessNum;
    public int SpinRewardNum;
    public int join_count;
    public int signInDays;
    public decimal nOwnMoney;
    public float iMaxEndlessDistance;
    public float SpeedUpTime;
    public float Money5Time;
    public GuideEnum iGuideId;
    public bool FirstStartLoadingOpen;
    public bool NewBag;
    public string sPlayerName;
    public string sPlayerID;

    /// <summary>
    /// Fills what a new player lacks; values read from the save are kept.
    /// </summary>
    public void InitData()
    {
        if (CarModelDataDic == null)
        {
            CarModelDataDic = new Dictionary<int, CarModelInfo>();
        }
        if (TaskInfoDic == null)
        {
            TaskInfoDic = new Dictionary<int, TaskProgressInfo>();
        }
        if (buyItemDic == null)
        {
            buyItemDic = new Dictionary<int, int>();
        }
        if (curItemCarId == null)
        {
            curItemCarId = new int[cfg_CarSlotNum];
        }
        if (buyCarsNum == null)
        {
            // One counter per Car table row. LoadTable is static and reads the resource directly,
            // so this works without LoadConfig's collections.
            buyCarsNum = new int[Game.TableMgr.LoadTable("Car").Count];
        }
        // A missing field reads as int 0, so a new save starts at level 1; negative values are
        // lifted too.
        if (iPlayerLv < 1)
        {
            iPlayerLv = 1;
        }
        if (IMapLevel < 1)
        {
            IMapLevel = 1;
        }
        if (IMatchMapLevel < 1)
        {
            IMatchMapLevel = 1;
        }
        if (iMaxLockedCarId < 1)
        {
            iMaxLockedCarId = 1;
        }
        if (iCurUsedCarId < 1)
        {
            iCurUsedCarId = 1;
        }
    }

    public void SaveData()
    {
        Tools.StorageTool.SaveClassToLocal(this);
    }

    /// <summary>
    /// The given time replaces SpeedUpTime rather than adding to it.
    /// </summary>
    public void ChangeSpeedUp(int time)
    {
        SpeedUpTime = time;
    }
}
