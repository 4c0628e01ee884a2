/*
 * Turns ShopMgr's highest bought item of an effect type into that item's level from the shop-item
 * table.
 */
using Game;

/// <summary>
/// The player's bought shop items: the keys of buyItemDic.
/// </summary>
public class ItemMgr
{
    // 该类型(ShopItemEffectType)已购买的最高等级, 没有则为0
    public int GetBuyItemLevelByType(int type)
    {
        int itemId = ShopMgr.GetInstance().GetBuyMaxLevelItemByType((ShopItemEffectType)type);
        // ShopMgr returns 0 when nothing of this type has been bought.
        if (itemId == 0)
        {
            return 0;
        }
        return TableMgr.GetInstance().GetShopItemDescList().Find((ShopItemDesc it) => { return it.id == itemId; }).level;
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
