/// <summary>
/// マスの種類（探索状態）
/// </summary>
public enum TileType
{
    /// <summary>通常（マップデータに保存される値）</summary>
    Default,

    /// <summary>未調査（通常のマスはスタート地点から調べられるまでこの状態）</summary>
    UNCheckd = Default,

    /// <summary>到達できる</summary>
    Checked,

    /// <summary>到達できて、壊せるオブジェクトがある</summary>
    Breakable,

    /// <summary>進入禁止（マップデータの値は4、スタート地点は5）</summary>
    NoEntry = 4,

    /// <summary>スタート地点</summary>
    StartPoint
}
