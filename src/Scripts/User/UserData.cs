/*
 * Holds a player's save state as serializable objects. The root UserData holds counters and lists
 * of per-map, per-city, per-ruin, per-product, vending-machine, parts, crafting and option
 * records. Constructors set up a new game's starting values. Timestamps are kept as strings from
 * DateTime.Now.ToString(), often shifted by GameSettings delays, so they are text in the current
 * culture's format. The UserMapData and UserProductData constructors read from the
 * MasterDataManager singleton, so it must be available before those records are built. That
 * includes the first map record built inside the UserData constructor.
 */
using System;
using System.Collections.Generic;
using UniFramework.Generic;

[Serializable]
public class UserData
{
    public int level;                                //レベル
    public int currentMapId;                        //現在探索中のマップ
    public int exp;                                //経験値
    public int currentBattery;                        //現在の電池
    public int maxBattery;                            //最大電池
    public int batteryLevel;                        //パワーレベル
    public int batteryRecoverDuration;                //バッテリー回復間隔
    /// <summary>
    /// Kept as text rather than DateTime; a fresh save leaves it null.
    /// </summary>
    public string batteryRecoverPausedTime;            //バッテリー回復停止時間
    public int power;                                //パワー
    public List<UserItemData> userItemDataList;        //ユーザー所持アイテムリスト
    public List<UserMapData> userMapDataList;        //ユーザーマップ情報リスト
    public List<int> openTreasureList;                //獲得済み隠し通路リスト
    public List<UserCityData> userCityDataList;        //ユーザー街情報リスト
    public List<UserRuinData> userRuinDataList;        //ユーザー遺跡情報リスト
    public List<UserProductData> userProductDataList;        //ユーザー資源情報リスト
    public UserVendingMachineData userVendingMachineData;        //自動販売機情報
    public List<int> userPastEventList;                //過去メール閲覧済みリスト
    public List<int> userBlueprintList;                //設計図リスト
    public List<UserPandoraPartsData> userPandoraPartsDataList;        //PandoraPartsリスト
    public UserItemCreateData userItemCreateData;    //作成情報
    public UserOptionData optionData;                //オプションデータ
    public List<string> notificationMessageList;    //通知メッセージリスト
    public List<int> getGiftIdList;                    //受け取り済みプレゼントリスト
    /// <summary>
    /// Also stored as current-culture text; the constructor sets it to the creation moment.
    /// </summary>
    public string adEnableTime;                        //周囲を照らせる時間

    /// <summary>
    /// InitUserData(初回ログイン)
    /// </summary>
    public UserData()
    {
        // Every list and nested record is created up front, so a fresh save has empty collections
        // rather than null ones.
        userItemDataList = new List<UserItemData>();
        userMapDataList = new List<UserMapData>();
        openTreasureList = new List<int>();
        userCityDataList = new List<UserCityData>();
        userRuinDataList = new List<UserRuinData>();
        userProductDataList = new List<UserProductData>();
        userVendingMachineData = new UserVendingMachineData();
        userPastEventList = new List<int>();
        userBlueprintList = new List<int>();
        userPandoraPartsDataList = new List<UserPandoraPartsData>();
        userItemCreateData = new UserItemCreateData();
        notificationMessageList = new List<string>();
        optionData = new UserOptionData();
        getGiftIdList = new List<int>();

        // Starting values for a new player: level 1, map 1, battery level and power 1, and a
        // recover duration of 60, whose units are not set here.
        level = 1;
        currentMapId = 1;
        batteryLevel = 1;
        batteryRecoverDuration = 60;
        power = 1;
        // The chained assignment sets maxBattery to 50 and then copies that into currentBattery,
        // so a new save starts with a full 50 of 50 battery.
        currentBattery = maxBattery = 50;
        batteryRecoverPausedTime = null;

        //1Mapデータを追加する
        UserMapData mapData = new UserMapData((int)MapId.Map1, false, false);
        userMapDataList.Add(mapData);
        // Set to the creation moment, so on a fresh save this time is not in the future.
        adEnableTime = DateTime.Now.ToString();
    }
}

/// <summary>
/// ItemUserData
/// </summary>
[Serializable]
public class UserItemData
{
    public int itemId;
    public ItemCategory category;
    public ItemRarity rarity;
    public int itemAmount;
}

/// <summary>
/// MapUserData
/// </summary>
[Serializable]
public class UserMapData
{
    public int mapId;
    public bool isNew;
    public bool isCleared;
    public bool playEffect;
    public int breakRubbleCount;
    public bool achievedClearCondition;
    public List<int> rightEdgeGridList;
    public List<int> topEdgeColumnList;

    /// <summary>
    /// Both flags default to true, so maps created without explicit flags start as new and with the
    /// effect enabled.
    /// </summary>
    public UserMapData(int id, bool newFlag = true, bool effectFlag = true)
    {
        mapId = id;
        isNew = newFlag;
        isCleared = false;
        playEffect = effectFlag;
        breakRubbleCount = 0;
        // True only when master data reports no clear condition for this map. A map whose
        // condition is Nothing counts as achieved from the moment its record exists; any other
        // condition starts false.
        achievedClearCondition = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapClearCondition(id) == MapClearCondition.Nothing;
        rightEdgeGridList = new List<int>();
        topEdgeColumnList = new List<int>();
    }
}

/// <summary>
/// CityUserData
/// </summary>
[Serializable]
public class UserCityData
{
    public int cityId;
    public string appearTime;
    public bool alreadyAppear;
    public int level;
    public int questClearCount;
    public string questTime;
    public UserCityQuestData questData;
    public bool isDevelopmentQuest;
    public bool waitForQuestClear;
    public int objectBaseOwnerGridNo;
    public int objectBaseOwnerColumnNo;

    public UserCityData(int id, int ownerGridNo, int ownerColumnNo)
    {
        cityId = id;
        // City1 and City6 appear at once, with their quest time one cool-down ahead. Other cities
        // appear CITY_DELAY minutes later, and their quest time is delay plus cool-down. For
        // example, with a delay of 10 and a cool time of 30, appearTime is now+10 and questTime is
        // now+40.
        if (cityId == (int)CityId.City1 || cityId == (int)CityId.City6)
        {
            appearTime = DateTime.Now.ToString();
            questTime = DateTime.Now.AddMinutes(GameSettings.CITY_QUEST_COOL_TIME).ToString();
        }
        else
        {
            appearTime = DateTime.Now.AddMinutes(GameSettings.CITY_DELAY).ToString();
            questTime = DateTime.Now.AddMinutes(GameSettings.CITY_DELAY).AddMinutes(GameSettings.CITY_QUEST_COOL_TIME).ToString();
        }
        alreadyAppear = false;
        level = 1;
        questClearCount = 0;
        // No quest record exists at creation, so readers of questData must handle null.
        questData = null;
        isDevelopmentQuest = false;
        waitForQuestClear = false;
        // The grid and column passed in are copied unchanged.
        objectBaseOwnerGridNo = ownerGridNo;
        objectBaseOwnerColumnNo = ownerColumnNo;
    }
}

/// <summary>
/// CityQuestUserData
/// </summary>
[Serializable]
public class UserCityQuestData
{
    public int itemId;
    public int itemAmount;
    public int exp;
    public int npcId;
    public string questStartText;
    public string questExplainText;
    public string questClearText;
    public string questFailText;
    public int[] rewardItemIdArray;
    public int[] rewardItemAmountArray;
}

/// <summary>
/// RuinUserData
/// </summary>
[Serializable]
public class UserRuinData
{
    public int ruinId;
    public string digTime;
    public int level;
    public int digCount;
    public bool waitForDigging;
    public int objectBaseOwnerGridNo;
    public int objectBaseOwnerColumnNo;

    public UserRuinData(int id, int ownerGridNo, int ownerColumnNo)
    {
        ruinId = id;
        // The first dig time is the creation moment, with dig count at zero.
        digTime = DateTime.Now.ToString();
        level = 1;
        digCount = 0;
        waitForDigging = false;
        objectBaseOwnerGridNo = ownerGridNo;
        objectBaseOwnerColumnNo = ownerColumnNo;
    }
}

/// <summary>
/// ProductUserData
/// </summary>
[Serializable]
public class UserProductData
{
    public int productId;
    public string appearTime;
    public string productTime;
    public bool alreadyAppear;
    public bool waitForGet;
    public int objectBaseOwnerGridNo;
    public int objectBaseOwnerColumnNo;
    public UserProductData(int id, int ownerGridNo, int ownerColumnNo)
    {
        productId = id;
        // The product appears PRODUCT_DELAY minutes from now.
        appearTime = DateTime.Now.AddMinutes(GameSettings.PRODUCT_DELAY).ToString();
        double productDuration = SingletonMonoBehaviour<MasterDataManager>.Instance.GetProductTimeById(productId);
        // The production duration from master data is added after the appear delay. For example,
        // with a delay of 5 and a duration of 20, appearTime is now+5 and productTime is now+25. A
        // duration of zero or less leaves productTime null.
        if (productDuration > 0)
        {
            productTime = DateTime.Now.AddMinutes(GameSettings.PRODUCT_DELAY).AddMinutes(productDuration).ToString();
        }
        else
        {
            productTime = null;
        }
        alreadyAppear = false;
        waitForGet = false;
        objectBaseOwnerGridNo = ownerGridNo;
        objectBaseOwnerColumnNo = ownerColumnNo;
    }
}

/// <summary>
/// 自動販売機情報
/// </summary>
[Serializable]
public class UserVendingMachineData
{
    public int currentMap;
    public int currentGridNo;
    public int currentColumnNo;
    public List<UserVendingMachineCostData> costDataList;
    public bool alreadyAppear;
    public string appearTime;

    public UserVendingMachineData()
    {
        // A new save places the machine on Map4 at grid 35, column 13, already appeared, so
        // appearTime stays null.
        currentMap = (int)MapId.Map4;
        currentGridNo = 35;
        currentColumnNo = 13;
        costDataList = new List<UserVendingMachineCostData>();
        // The cost constructor sets only the sold item; cost id and amount start at 0 and are
        // filled in next. The single offer sells OverBirdStone for 20 Stone.
        UserVendingMachineCostData costItem1 = new UserVendingMachineCostData((int)ItemId.OverBirdStone);
        costItem1.costItemId = (int)ItemId.Stone;
        costItem1.costItemAmount = 20;
        costDataList.Add(costItem1);
        alreadyAppear = true;
        appearTime = null;
    }
}

/// <summary>
/// 自動販売機金額情報
/// </summary>
[Serializable]
public class UserVendingMachineCostData
{
    public int soldItemId;
    public int costItemId;
    public int costItemAmount;

    public UserVendingMachineCostData(int itemId)
    {
        // Cost fields are zero until the caller assigns them.
        soldItemId = itemId;
        costItemId = 0;
        costItemAmount = 0;
    }
}

/// <summary>
/// パンドラパーツ
/// </summary>
[Serializable]
public class UserPandoraPartsData
{
    public int id;
    public bool isNew;
    public UserPandoraPartsData(int itemId)
    {
        id = itemId;
        // Newly obtained parts are flagged new.
        isNew = true;
    }
}

/// <summary>
/// 作成データ
/// </summary>
[Serializable]
public class UserItemCreateData
{
    public List<int> createdItemIdList;
    public string startCreateTime;
    public string endCreateTime;
    public int createdCount;
    public int uncheckedIndex;

    /// <summary>
    /// 作成データ初期化（継続作成なし）
    /// </summary>
    public void InitUserItemCreateData()
    {
        // Clears the list to null rather than to an empty list, so code reading createdItemIdList
        // after a reset must check for null.
        createdItemIdList = null;
        startCreateTime = null;
        endCreateTime = null;
        createdCount = 0;
        uncheckedIndex = 0;
    }

    /// <summary>
    /// 作成データ（アイテムリスト指定）
    /// </summary>
    public void CreateUserItemCreateData(List<int> itemIdList)
    {
        // Stores the caller's list reference, not a copy, so later changes the caller makes to
        // that list show up here.
        createdItemIdList = itemIdList;
        // Start and end come from two separate DateTime.Now reads. The end is
        // NORMAL_CREATE_DURATION seconds after the second read, and both are saved as
        // current-culture text.
        startCreateTime = DateTime.Now.ToString();
        endCreateTime = DateTime.Now.AddSeconds(GameSettings.NORMAL_CREATE_DURATION).ToString();
        // Both counters restart at zero for each new batch.
        createdCount = 0;
        uncheckedIndex = 0;
    }
}

/// <summary>
/// オプションデータ
/// </summary>
[Serializable]
public class UserOptionData
{
    public float bgmVolume;
    public float seVolume;
    public Language selectedLanguage;
    public bool watchOpening;
    public bool watchEndingA;
    public bool watchEndingB;
    public bool watchEndingC;

    public UserOptionData()
    {
        // Volumes start at full (1f), language at Japanese, and every opening and ending watched
        // flag at false.
        bgmVolume = 1f;
        seVolume = 1f;
        selectedLanguage = Language.Japanese;
        watchOpening = false;
        watchEndingA = false;
        watchEndingB = false;
        watchEndingC = false;
    }
}
