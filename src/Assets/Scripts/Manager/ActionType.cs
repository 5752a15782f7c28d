/// <summary>
/// ガレキを取り除くアクションの種類（MasterDataManager がアクションを選ぶ）
/// </summary>
public enum ActionType
{
    /// <summary>壊す</summary>
    Break,

    /// <summary>直す（橋）</summary>
    Fix,

    /// <summary>氷を溶かす</summary>
    Frozen,

    /// <summary>マグマを冷やす</summary>
    Magma,

    /// <summary>毒を取り除く</summary>
    Poison,

    /// <summary>汚染を取り除く</summary>
    Pollution
}
