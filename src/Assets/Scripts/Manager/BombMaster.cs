using System;
using UnityEngine;

/// <summary>
/// ボンベのマスターデータ
/// </summary>
public class BombMaster : ScriptableObject
{
    public BombData[] bombDataArray;
}

/// <summary>
/// ボンベ（id はアイテムID）
/// </summary>
[Serializable]
public class BombData
{
    public int id;
    public int[] area;                  //効果範囲（横, 縦のマス数）
}
