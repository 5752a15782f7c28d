/// <summary>
/// アイテムのレアリティ（GameSettings.CREATE_ITEM_RARITY_WEIGHT の並び順）
/// </summary>
public enum ItemRarity
{
    /// <summary>ノーマル</summary>
    Common,

    /// <summary>レア</summary>
    Rare,

    /// <summary>スーパーレア</summary>
    SuperRare,

    /// <summary>不明（レアリティなし）</summary>
    Unknown
}
