/// <summary>
/// 都市ID（マスターデータのID）
/// </summary>
public enum CityId
{
    /// <summary>雨の都市（エリア1のイベント都市）</summary>
    City1 = 101,

    /// <summary>バーンズ邸宅（エリア6のイベント都市）</summary>
    City6 = 602
}
