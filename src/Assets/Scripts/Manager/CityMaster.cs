using System;
using UnityEngine;

/// <summary>
/// 都市のマスターデータ
/// </summary>
public class CityMaster : ScriptableObject
{
    public CityData[] cityDataArray;
}

/// <summary>
/// 都市
/// </summary>
[Serializable]
public class CityData
{
    public int id;
    public int mapId;                                           //都市があるマップ
    public string name;                                         //都市名
    public int[] growIdArray;                                   //成長後の都市マップID（レベル2から順に）
    public int[] itemIdArray;                                   //都市で使う資材
    public CityQuestData[] questDataArray;                      //レベルごとの通常クエスト
    public CityDevelopmentQuestData[] developmentQuestDataArray; //レベルごとの発展クエスト
}

/// <summary>
/// 都市の通常クエスト（レベルごと）
/// </summary>
[Serializable]
public class CityQuestData
{
    public int level;
    public CityQuestDetailData detailData;
}

/// <summary>
/// 通常クエストの内容（抽選される候補を同じ添字で並べる）
/// </summary>
[Serializable]
public class CityQuestDetailData
{
    public int[] itemArray;                 //求めるアイテム
    public int[] itemPercentageArray;       //抽選確率（合計100）
    public int[] npcArray;                  //依頼するNPC
    public string[] explainArray;           //依頼の説明
    public string[] clearMessageArray;      //クリア時のメッセージ
}

/// <summary>
/// 都市の発展クエスト（レベルごと）
/// </summary>
[Serializable]
public class CityDevelopmentQuestData
{
    public int level;
    public int itemId;                      //求めるアイテム
    public int itemAmount;                  //求める数
    public int exp;                         //獲得経験値
    public int npcId;                       //依頼するNPC
    public string startMessage;             //開始時のメッセージ
    public string explain;                  //依頼の説明
    public string clearMessage;             //クリア時のメッセージ
    public string failMessage;              //失敗時のメッセージ
    public int[] rewardItemIdArray;         //報酬アイテム
    public int[] rewardItemAmountArray;     //報酬アイテムの数
}
