/// <summary>
/// 共通メッセージポップアップの種類
/// </summary>
public enum CommonMessageType
{
    /// <summary>アイテムの所持数が足りない</summary>
    LackOfItem,

    /// <summary>バッテリーパックが足りない</summary>
    LackOfBatteryPack,

    /// <summary>すでに充電済み</summary>
    AlreadyCharged,

    /// <summary>クエストを諦めた</summary>
    RetireQuest,

    /// <summary>お金が足りない</summary>
    LackOfMoney,

    /// <summary>パーツを製造できない</summary>
    DisablePartsCreate,

    /// <summary>アイテムを製造できない</summary>
    DisableItemCreate,

    /// <summary>広告が見られない</summary>
    DisableAd
}
