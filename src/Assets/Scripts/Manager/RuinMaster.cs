using System;
using UnityEngine;

/// <summary>
/// 遺跡のマスターデータ
/// </summary>
public class RuinMaster : ScriptableObject
{
    public RuinData[] ruinDataArray;
}

/// <summary>
/// 遺跡
/// </summary>
[Serializable]
public class RuinData
{
    public int id;
    public int mapId;                   //遺跡があるマップ
    public string name;                 //遺跡名
    public int[] itemArray;             //発掘できる遺物（レベル1から順に解放、3つ）
}
