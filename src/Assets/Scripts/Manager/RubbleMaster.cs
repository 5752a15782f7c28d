using System;
using UnityEngine;

/// <summary>
/// ガレキのマスターデータ
/// </summary>
public class RubbleMaster : ScriptableObject
{
    public RubbleData[] rubbleDataArray;
}

/// <summary>
/// ガレキ（MapObject.subId で参照される）
/// </summary>
[Serializable]
public class RubbleData
{
    public int id;
    public RubbleType type;             //ガレキの種類
    public ActionType actionType;       //撤去アクション
    public int powerToClean;            //撤去に必要なパワー
    public int batteryToClean;          //撤去で消費するバッテリー
    public int exp;                     //獲得経験値
    public int money;                   //獲得するおかね
}
