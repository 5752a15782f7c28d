/// <summary>
/// マップオブジェクトの種類
/// </summary>
public enum MapObjectKind
{
    /// <summary>なし</summary>
    None,

    /// <summary>ガレキ</summary>
    Rubble,

    /// <summary>宝箱</summary>
    Treasure,

    /// <summary>飾り</summary>
    Decoration,

    /// <summary>道</summary>
    Road,

    /// <summary>遺跡</summary>
    Ruin,

    /// <summary>都市</summary>
    City,

    /// <summary>生産</summary>
    Product,

    /// <summary>基地</summary>
    Home,

    /// <summary>自販機</summary>
    VendingMachine,

    /// <summary>パンドラパーツ</summary>
    PandoraParts
}
