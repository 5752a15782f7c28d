using System;
using UnityEngine;

/// <summary>
/// NPCのマスターデータ
/// </summary>
public class NPCMaster : ScriptableObject
{
    public NPCData[] npcDataArray;
}

/// <summary>
/// NPC
/// </summary>
[Serializable]
public class NPCData
{
    public int id;
    public string name;                 //NPC名
    public Sprite sprite;               //NPCの画像
}
