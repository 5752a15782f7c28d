/// <summary>
/// シーンのステート（名前がそのままFSMのステート名になる）
/// stateDic に積まれたステートは値の小さい順に再生される（イベント → クリア → レベルアップ）
/// </summary>
public enum GameState
{
    /// <summary>イベント</summary>
    Event,

    /// <summary>エリアクリア</summary>
    Clear,

    /// <summary>レベルアップ</summary>
    LevelUp,

    /// <summary>ゲームプレイ</summary>
    GamePlay,

    /// <summary>ボンベの範囲選択</summary>
    BombArea,

    /// <summary>ボンベ使用</summary>
    UseBomb,

    /// <summary>拠点メニュー</summary>
    ObjectBaseMenu,

    /// <summary>基地</summary>
    Home
}
