/// <summary>
/// SEの種類（どのオーディオソース・クリップで鳴らすかは SoundController が決める）
/// </summary>
public enum SEIndex
{
    // ジングル
    LevelUp,
    AreaClear,

    // SE1
    BreakRubble,
    Fix,
    Ice_MAGMA,
    Poison,
    Pollution,

    // SE2
    Digging,
    Disappear,
    Buy,
    OpenTreasure,
    BreakStone,
    ChargeBattery1,
    Flash,
    OpeningMCAction1,
    OpeningMCAction2,
    CreateParts,
    CreateItem,

    // SE3
    Appear,

    // SE4
    ChargeBattery2,
    Analysis,
    Error,
    Failed,
    Notification,
    Succeeded,

    // SE5
    ButtonPositive,
    ButtonNegative,

    // SE6
    Notice,

    // 演出用（音なし）
    UIEffectOn_A,
    UIEffectOn_B
}
