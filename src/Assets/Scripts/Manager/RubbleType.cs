/// <summary>
/// ガレキの種類（Rubble 以外は対応するパーツが必要）
/// </summary>
public enum RubbleType
{
    /// <summary>ガレキ</summary>
    Rubble,

    /// <summary>壊れた橋</summary>
    Bridge,

    /// <summary>氷</summary>
    Frozen,

    /// <summary>マグマ</summary>
    Magma,

    /// <summary>毒</summary>
    Poison,

    /// <summary>汚染</summary>
    Pollution,

    /// <summary>工事（経験値・お金なし）</summary>
    Work
}
