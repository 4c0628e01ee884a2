using System.Collections.Generic;
using Game;

/// <summary>
/// The player's bought shop items: the keys of buyItemDic.
/// </summary>
public class ItemMgr
{
    // 该类型(ShopItemEffectType)已购买的最高等级, 没有则为0
    public int GetBuyItemLevelByType(int type)
    {
        int maxLevel = 0;
        List<ShopItemDesc> descList = TableMgr.GetInstance().GetShopItemDescList();
        for (int i = 0; i < descList.Count; i++)
        {
            if ((int)descList[i].effectType == type && descList[i].level > maxLevel && Global.gPlayerData.buyItemDic.ContainsKey(descList[i].id))
            {
                maxLevel = descList[i].level;
            }
        }
        return maxLevel;
    }

    #region 单例
    private static ItemMgr g_Instance;
    public static ItemMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new ItemMgr();
        }
        return g_Instance;
    }
    #endregion
}
