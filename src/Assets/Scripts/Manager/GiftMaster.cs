using System;
using UnityEngine;

/// <summary>
/// プレゼントのマスターデータ
/// </summary>
public class GiftMaster : ScriptableObject
{
    public GiftData[] giftDataArray;
}

/// <summary>
/// プレゼント
/// </summary>
[Serializable]
public class GiftData
{
    public int giftId;
    public int itemId;                  //プレゼントのアイテム
    public int itemAmount;              //アイテムの数
}
