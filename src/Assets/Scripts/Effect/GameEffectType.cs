/// <summary>
/// ゲームエフェクトの種類
/// </summary>
public enum GameEffectType
{
    /// <summary>ガレキ破壊</summary>
    Break,

    /// <summary>修理</summary>
    Fix,

    /// <summary>氷を溶かす</summary>
    Frozen,

    /// <summary>マグマを冷やす</summary>
    Magma,

    /// <summary>毒の除去</summary>
    RemovePoison,

    /// <summary>汚染の除去</summary>
    RemovePollution,

    /// <summary>出現待ちの光</summary>
    EmergenceStandBy,

    /// <summary>出現</summary>
    Emergence,

    /// <summary>拠点のレベルアップ</summary>
    ObjectBaseLevelUp,

    /// <summary>発掘</summary>
    Excavation
}
