using System;
using UnityEngine;

/// <summary>
/// 道のマスターデータ
/// </summary>
public class RoadMaster : ScriptableObject
{
    public RoadData[] roadDataArray;
}

/// <summary>
/// 道（MapObject.subId で参照される）
/// </summary>
[Serializable]
public class RoadData
{
    public int id;
    public bool alwaysAppear;           //上にオブジェクトがあっても常に表示する
}
