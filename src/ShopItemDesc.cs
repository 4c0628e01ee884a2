// 商店道具表
public struct ShopItemDesc
{
    public int id;
    /// <summary>
    /// ShopMgr lookups compare this against the requested level.
    /// </summary>
    public int level;
    /// <summary>
    /// Cast from the table's int column.
    /// </summary>
    public ShopItemEffectType effectType;
}
