/// <summary>
/// アイテムID（マスターデータのID）
/// </summary>
public enum ItemId
{
    /// <summary>石（遺物）</summary>
    Stone = 6040101,

    /// <summary>オーバーバードの石（パンドラパーツ）</summary>
    OverBirdStone = 8020301
}
