using System;
using UnityEngine;

/// <summary>
/// 生産のマスターデータ
/// </summary>
public class ProductMaster : ScriptableObject
{
    public ProductData[] productDataArray;
}

/// <summary>
/// 生産
/// </summary>
[Serializable]
public class ProductData
{
    public int id;
    public int mapId;                   //生産施設があるマップ
    public string name;                 //生産施設名
    public int itemId;                  //生産品
    public double timeToProduct;        //生産にかかる時間（分）
}
