using System;
using UnityEngine;

/// <summary>
/// パーツのマスターデータ
/// </summary>
public class PartsMaster : ScriptableObject
{
    public PartsData[] partsDataArray;
}

/// <summary>
/// パーツ（id はアイテムID）
/// </summary>
[Serializable]
public class PartsData
{
    public int id;
    public int neededMoney;             //製造に必要なおかね
}
