using System;
using UnityEngine;

/// <summary>
/// マップオブジェクトのマスターデータ（エリアごと）
/// </summary>
public class MapObjectMaster : ScriptableObject
{
    public MapObject[] mapObjects;
}

/// <summary>
/// マップオブジェクト（マップデータの objectId / objectBaseId で参照される）
/// </summary>
[Serializable]
public class MapObject
{
    public int id;
    public MapObjectKind kind;          //種類
    public int subId;                   //種類ごとのマスターデータのID（ガレキ・道・都市・遺跡・生産・宝箱）
    public Sprite objectSprite;         //画像
}
