/*
 * Answers shop lookups by scanning the whole shop table on each call, filtering rows by effect
 * type and comparing each row's level. The bought-item lookup also checks the player's buyItemDic.
 */
using System.Collections.Generic;
using Game;

/// <summary>
/// The shop table's items by effect type and level.
/// </summary>
public class ShopMgr
{
    // 该类型中等级不高于level的道具
    public List<int> GetItemIDListByLevelAndType(int level, ShopItemEffectType type)
    {
        List<int> idList = new List<int>();
        List<ShopItemDesc> descList = TableMgr.GetInstance().GetShopItemDescList();
        for (int i = 0; i < descList.Count; i++)
        {
            // The level test is inclusive: level 3 returns items of levels 1, 2 and 3 in table
            // order.
            if (descList[i].effectType == type && descList[i].level <= level)
            {
                idList.Add(descList[i].id);
            }
        }
        return idList;
    }

    // 该类型中等级为level的道具, 没有则为0
    public int GetItemIDByLevelAndType(int level, ShopItemEffectType type)
    {
        List<ShopItemDesc> descList = TableMgr.GetInstance().GetShopItemDescList();
        for (int i = 0; i < descList.Count; i++)
        {
            if (descList[i].effectType == type && descList[i].level == level)
            {
                // If several rows share a type and level, the first match in table order wins.
                return descList[i].id;
            }
        }
        return 0;
    }

    // 该类型中已购买的最高等级道具, 没有则为0
    public int GetBuyMaxLevelItemByType(ShopItemEffectType type)
    {
        // 0 also means nothing was bought, so items of level 0 or below are never picked.
        int itemId = 0;
        int maxLevel = 0;
        List<ShopItemDesc> descList = TableMgr.GetInstance().GetShopItemDescList();
        for (int i = 0; i < descList.Count; i++)
        {
            // The level must be strictly greater, so among bought items of equal level the first
            // row is kept.
            if (descList[i].effectType == type && descList[i].level > maxLevel && Global.gPlayerData.buyItemDic.ContainsKey(descList[i].id))
            {
                maxLevel = descList[i].level;
                itemId = descList[i].id;
            }
        }
        return itemId;
    }

    #region 单例
    private static ShopMgr g_Instance;
    public static ShopMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new ShopMgr();
        }
        return g_Instance;
    }
    #endregion
}
