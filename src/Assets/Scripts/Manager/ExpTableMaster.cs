using System;
using UnityEngine;

/// <summary>
/// 経験値テーブルのマスターデータ
/// </summary>
public class ExpTableMaster : ScriptableObject
{
    public ExpTableData[] expTableDataArray;
}

/// <summary>
/// レベルごとの必要経験値とレベルアップ報酬
/// </summary>
[Serializable]
public class ExpTableData
{
    public int currentLevel;
    public int neededExp;               //次のレベルまでの必要経験値（最大レベルは0）
    public int[] rewardItemArray;       //次のレベルになったときの報酬アイテム
    public int[] rewardAmountArray;     //報酬アイテムの数
}
