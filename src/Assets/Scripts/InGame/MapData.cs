/*
 * Holds one map as rows of columns, where each column records height, tile type and two object
 * layers. Each layer has an object id, rotation, connection role and owner cell, followed by
 * split-map and city placement. The classes are [Serializable] so they can be stored, for example
 * as JSON by SavedMapManager.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// マップデータ（マスターのマップ、保存したプレイ中のマップ）
/// </summary>
[Serializable]
public class MapData
{
    public int mapId;
    public List<MapGrid> mapGridList = new List<MapGrid>();    //行のリスト
}

/// <summary>
/// マップの行
/// </summary>
[Serializable]
public class MapGrid
{
    public int gridNo;
    public List<MapColumn> mapColumnList = new List<MapColumn>();  //マスのリスト
}

/// <summary>
/// マップのマス
/// </summary>
[Serializable]
public class MapColumn
{
    public int columnNo;
    public int height;                                  //高さ
    public TileType tileType;                           //マスの種類

    public int objectBaseId;                            //下の層（都市・遺跡・道など）のマップオブジェクトID
    public float objectBaseRotationZ;
    public ConnectionType objectBaseConnectionType;     //複数マスにまたがるときの役割
    /// <summary>
    /// For a cell covered by a multi-cell object, these two values name the cell that holds it, as
    /// row and column numbers.
    /// </summary>
    public int objectBaseOwnerGridNo;                   //持ち主のマス
    public int objectBaseOwnerColumnNo;

    public int objectId;                                //上の層（ガレキなど）のマップオブジェクトID
    public float objectRotationZ;
    public ConnectionType objectConnectionType;
    public int objectOwnerGridNo;
    public int objectOwnerColumnNo;

    /// <summary>
    /// The split-map id and the local row and column give the cell's place inside a split map.
    /// </summary>
    public int splitMapId;                              //分割マップ番号
    public int splitMapLocalGridNo;                     //分割マップの中の行
    public int splitMapLocalColumnNo;                   //分割マップの中の列

    public int cityMapId;                               //都市ID

    /// <summary>
    /// Ids, rotations and owner numbers start at 0 and both connection roles at None. Only the
    /// split-map local row and column start at -1, so a local index of 0 remains a real position.
    /// </summary>
    public MapColumn(int no)
    {
        columnNo = no;
        height = 0;
        tileType = TileType.Default;
        objectBaseId = 0;
        objectBaseRotationZ = 0f;
        objectBaseConnectionType = ConnectionType.None;
        objectBaseOwnerGridNo = 0;
        objectBaseOwnerColumnNo = 0;
        objectId = 0;
        objectRotationZ = 0f;
        objectConnectionType = ConnectionType.None;
        objectOwnerGridNo = 0;
        objectOwnerColumnNo = 0;
        splitMapId = 0;
        splitMapLocalGridNo = -1;
        splitMapLocalColumnNo = -1;
        cityMapId = 0;
    }
}
