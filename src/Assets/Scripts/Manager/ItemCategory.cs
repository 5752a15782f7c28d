/// <summary>
/// アイテムの種類（値はアイテムIDの先頭の桁）
/// 1: おかね、2: バッテリーパック、3: 工場機械・パーツ は名前なし
/// </summary>
public enum ItemCategory
{
    /// <summary>不明</summary>
    Unknown = 0,

    /// <summary>設計図</summary>
    Blueprint = 4,

    /// <summary>都市資材</summary>
    CityItem = 5,

    /// <summary>遺物</summary>
    RuinItem = 6,

    /// <summary>生産品</summary>
    ProductItem = 7,

    /// <summary>パンドラパーツ</summary>
    PandoraParts = 8,

    /// <summary>ボンベ</summary>
    Bomb = 9
}
