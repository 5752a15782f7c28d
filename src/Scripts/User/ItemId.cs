/// <summary>
/// アイテムID（マスターデータのID）
/// </summary>
public enum ItemId
{
    /// <summary>石（遺物）</summary>
    Stone = 6040101,

    /// <summary>スワンの最後の希望（パンドラパーツ、最初の自販機で売るもの）</summary>
    OverBirdStone = 8020304
}
