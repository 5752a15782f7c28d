using System;
using UnityEngine;

/// <summary>
/// アイテムのマスターデータ
/// </summary>
public class ItemMaster : ScriptableObject
{
    public ItemData[] itemDataArray;
}

/// <summary>
/// アイテム
/// </summary>
[Serializable]
public class ItemData
{
    public int id;
    public string name;                 //アイテム名
    public string explain;              //説明
    public ItemCategory category;       //種類
    public ItemRarity rarity;           //レアリティ
    public Sprite sprite;               //アイコン
}
