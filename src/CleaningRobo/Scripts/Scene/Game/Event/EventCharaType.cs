/// <summary>
/// イベント会話のキャラクタータイプ
/// </summary>
public enum EventCharaType
{
    /// <summary>
    /// 主人公（ＣＲー９９９）
    /// </summary>
    MainChara,

    /// <summary>
    /// 音声アシスタント（Biri）
    /// </summary>
    Navi,

    /// <summary>
    /// 正体不明
    /// </summary>
    Unknown,

    /// <summary>
    /// マザーコンピュータ
    /// </summary>
    MotherCom,

    /// <summary>
    /// 子供１
    /// </summary>
    Child1,

    /// <summary>
    /// 子供２
    /// </summary>
    Child2,

    /// <summary>
    /// 子供３
    /// </summary>
    Child3,

    /// <summary>
    /// 子供４
    /// </summary>
    Child4,

    /// <summary>
    /// 子供５
    /// </summary>
    Child5,

    /// <summary>
    /// 男性
    /// </summary>
    Man,

    /// <summary>
    /// 女性
    /// </summary>
    Woman,

    /// <summary>
    /// 異星人
    /// </summary>
    Alien,

    /// <summary>
    /// パンドラ
    /// </summary>
    Pandora,
}
