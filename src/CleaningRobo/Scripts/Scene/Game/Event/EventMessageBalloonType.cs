/// <summary>
/// イベント会話の吹き出しタイプ
/// </summary>
public enum EventMessageBalloonType
{
    /// <summary>
    /// 通常
    /// </summary>
    Normal,

    /// <summary>
    /// 叫び
    /// </summary>
    Shout,

    /// <summary>
    /// 驚き
    /// </summary>
    Surprised,

    /// <summary>
    /// 考え事
    /// </summary>
    Think,
}
