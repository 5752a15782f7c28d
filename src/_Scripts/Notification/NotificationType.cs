/// <summary>
/// 通知の種類
/// </summary>
public enum NotificationType
{
    /// <summary>都市が現れた</summary>
    CityAppear,

    /// <summary>自販機が現れた</summary>
    VendingMachineAppear,

    /// <summary>パーツが製造できる</summary>
    EnablePartsCreate,

    /// <summary>アイテムが製造できる</summary>
    EnableItemCreate,

    /// <summary>パンドラが使える</summary>
    EnablePandora
}
