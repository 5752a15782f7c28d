using System;
using UnityEngine;

/// <summary>
/// マップ（エリア）のマスターデータ
/// </summary>
public class MapMaster : ScriptableObject
{
    public MapMasterData[] mapDataArray;
}

/// <summary>
/// マップ（エリア）
/// </summary>
[Serializable]
public class MapMasterData
{
    public int id;
    public string name;                                 //マップ名
    public float[] defaultPosition;                     //マップを開いたときの表示位置（x, y）
    public int totalRubbleCount;                        //ガレキの総数
    public float clearPercentage;                       //クリアに必要なガレキの撤去率（0～1）
    public MapClearCondition clearCondition;            //撤去率のほかのクリア条件
    public Vector2Int[] vendingMachinePositionArray;    //自販機の出現位置（x: 列, y: 行）
}
