public enum ShopItemEffectType
{
    Add = 0,        // 收益加成
    Discount,       // 买车折扣
}
