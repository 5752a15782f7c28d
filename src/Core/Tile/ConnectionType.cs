/// <summary>
/// 複数マスにまたがるオブジェクトでのマスの役割
/// </summary>
public enum ConnectionType
{
    /// <summary>つながりなし（1マスのオブジェクト）</summary>
    None,

    /// <summary>オブジェクトの持ち主のマス</summary>
    Owner,

    /// <summary>持ち主のマスにつながるマス</summary>
    Sub
}
