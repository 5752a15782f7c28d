using System;
using UnityEngine;

/// <summary>
/// 都市クエストで求めるアイテム数のマスターデータ
/// </summary>
public class QuestItemAmountMaster : ScriptableObject
{
    public QuestItemAmountData[] questItemAmountArray;
}

/// <summary>
/// レアリティごとのアイテム数
/// </summary>
[Serializable]
public class QuestItemAmountData
{
    public ItemRarity itemRarity;
    public ItemAmountData itemAmount;
}

/// <summary>
/// 求めるアイテム数の範囲（エリア1～4: normal、5～8: large、9～12: mega）
/// </summary>
[Serializable]
public class ItemAmountData
{
    public int normalMin;
    public int normalMax;
    public int largeMin;
    public int largeMax;
    public int megaMin;
    public int megaMax;
}
