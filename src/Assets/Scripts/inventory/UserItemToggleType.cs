/// <summary>
/// 所持アイテム一覧のタブ（itemLayoutGroup の並び順）
/// </summary>
public enum UserItemToggleType
{
    /// <summary>都市資材</summary>
    CityItem,

    /// <summary>遺物</summary>
    RuinItem,

    /// <summary>生産品</summary>
    ProductItem
}
