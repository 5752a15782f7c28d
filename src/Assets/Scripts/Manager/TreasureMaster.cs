using System;
using UnityEngine;

/// <summary>
/// 宝箱のマスターデータ
/// </summary>
public class TreasureMaster : ScriptableObject
{
    public TreasureData[] treasureDataArray;
}

/// <summary>
/// 宝箱
/// </summary>
[Serializable]
public class TreasureData
{
    public int id;
    public int[] itemArray;             //中身のアイテム
    public int[] itemAmountArray;       //中身のアイテムの数
}
