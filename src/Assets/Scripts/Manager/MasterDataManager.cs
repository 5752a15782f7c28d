/*
 * Loads the game's master tables and action controllers from Resources and answers id-based
 * lookups over them for maps, rubble, roads, cities, ruins, products, treasures, items, NPCs,
 * bombs, levels, parts and gifts. Awake fills every table and action field once, so getters that
 * read them before Awake has run find null fields. The map object table is loaded lazily and
 * cached for one map id at a time. Map layout data is saved as JSON to a file under
 * Application.dataPath and read back through Resources.Load, and both sides build their paths with
 * the same map id rule. Most lookups fall back to a default when an id is absent, but the ones
 * using First throw instead.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using UniFramework.Generic;

public class MasterDataManager : SingletonMonoBehaviour<MasterDataManager> {
    /// <summary>
    /// Resources-relative path with no extension, filled with a table name; for example
    /// RubbleMaster gives "Data/Master/ScriptableObjects/RubbleMaster".
    /// </summary>
    private readonly string MASTER_PATH               = "Data/Master/ScriptableObjects/{0}";
    /// <summary>
    /// Formatted with the map id first and then wrapped in MASTER_PATH, so map 3 gives
    /// "Data/Master/ScriptableObjects/MapObject/MapObjectMaster3".
    /// </summary>
    private readonly string OBJECT_TILE_MASTER_NAME   = "MapObject/MapObjectMaster{0}";
    private readonly string OBJECT_RUBBLE_MASTER_NAME = "RubbleMaster";
    private readonly string OBJECT_ROAD_MASTER_NAME   = "RoadMaster";
    private readonly string OBJECT_CITY_MASTER_NAME   = "CityMaster";
    private readonly string OBJECT_RUIN_MASTER_NAME   = "RuinMaster";
    private readonly string OBJECT_PRODUCT_MASTER_NAME   = "ProductMaster";
    private readonly string OBJECT_TREASURE_MASTER_NAME   = "TreasureMaster";
    private readonly string MAP_MASTER_NAME           = "MapMaster";
    private readonly string ITEM_MASTER_NAME          = "ItemMaster";
    private readonly string QUEST_ITEM_AMOUNT_MASTER_NAME = "QuestItemAmountMaster";
    private readonly string NPC_MASTER_NAME           = "NPCMaster";
    private readonly string BOMB_MASTER_NAME          = "BombMaster";
    private readonly string EXP_TABLE_MASTER_NAME     = "ExpTableMaster";
    private readonly string PARTS_MASTER_NAME         = "PartsMaster";
    private readonly string GIFT_MASTER_NAME          = "GiftMaster";
    /// <summary>
    /// Write and delete paths, appended to Application.dataPath: {0} is "Test" for map 0 and empty
    /// otherwise, and {1} is the id, so map 5 gives "/Resources/Data/Master/Map/Map5.txt" and map 0
    /// gives "/Resources/Data/Master/Map/TestMap.txt".
    /// </summary>
    private readonly string FILE_PATH                 = "/Resources/Data/Master/Map/{0}Map{1}.txt";
    private readonly string FILE_PATH_SPLIT_MAP       = "/Resources/Data/Master/SplitMap/{0}Map{1}.txt";
    private readonly string FILE_PATH_CITY_MAP        = "/Resources/Data/Master/CityMap/{0}Map{1}.txt";
    /// <summary>
    /// The same files as FILE_PATH and its siblings, written as Resources keys: no "/Resources/"
    /// prefix and no ".txt", because Resources.Load takes extension-less relative paths. Each write
    /// path and its load path must change together.
    /// </summary>
    private readonly string LOAD_FILE_PATH            = "Data/Master/Map/{0}Map{1}";
    private readonly string LOAD_FILE_PATH_SPLIT_MAP  = "Data/Master/SplitMap/{0}Map{1}";
    private readonly string LOAD_FILE_PATH_CITY_MAP   = "Data/Master/CityMap/{0}Map{1}";
    private readonly string TEST_MAP_PATH             = "Test";
    /// <summary>
    /// Resources-relative folder of the action controller assets, filled with one of the action
    /// names below.
    /// </summary>
    private readonly string ACTION_PATH               = "Action/{0}";
    private readonly string BREAK_ACTION_NAME         = "BreakAction";
    private readonly string FIX_ACTION_NAME           = "FixAction";
    private readonly string MELT_ACTION_NAME          = "MeltAction";
    private readonly string MELT_ICE_ACTION_NAME      = "MeltIceAction";
    private readonly string REMOVE_POISON_ACTION_NAME     = "RemovePoisonAction";
    private readonly string REMOVE_POLLUTION_ACTION_NAME  = "RemovePollutionAction";

    /// <summary>
    /// Holds the map object table for the single map id in objectMasterMapId; GetObjectMaster
    /// replaces it whenever another map is asked for.
    /// </summary>
    MapObjectMaster objectMaster;
    RubbleMaster rubbleMaster;
    RoadMaster roadMaster;
    CityMaster cityMaster;
    RuinMaster ruinMaster;
    ProductMaster productMaster;
    TreasureMaster treasureMaster;
    MapMaster mapMaster;
    ItemMaster itemMaster;
    QuestItemAmountMaster questItemAmountMaster;
    NPCMaster npcMaster;
    BombMaster bombMaster;
    ExpTableMaster expMaster;
    PartsMaster partsMaster;
    GiftMaster giftMaster;

    /// <summary>
    /// Shared controller instances loaded in Awake; GetActionByType hands out these same objects
    /// rather than new ones.
    /// </summary>
    BaseActionController breakAction;
    BaseActionController fixAction;
    BaseActionController meltAction;
    BaseActionController meltIceAction;
    BaseActionController removePoisonAction;
    BaseActionController removePollutionAction;

    /// <summary>
    /// Resources.Load returns null for a missing or mistyped asset, so a wrong name here only shows
    /// up later as a NullReferenceException in the getter that reads that table.
    /// </summary>
    private void Awake()
    {
        rubbleMaster = Resources.Load<RubbleMaster>(string.Format(MASTER_PATH, OBJECT_RUBBLE_MASTER_NAME));
        roadMaster = Resources.Load<RoadMaster>(string.Format(MASTER_PATH, OBJECT_ROAD_MASTER_NAME));
        cityMaster = Resources.Load<CityMaster>(string.Format(MASTER_PATH, OBJECT_CITY_MASTER_NAME));
        ruinMaster = Resources.Load<RuinMaster>(string.Format(MASTER_PATH, OBJECT_RUIN_MASTER_NAME));
        productMaster = Resources.Load<ProductMaster>(string.Format(MASTER_PATH, OBJECT_PRODUCT_MASTER_NAME));
        treasureMaster = Resources.Load<TreasureMaster>(string.Format(MASTER_PATH, OBJECT_TREASURE_MASTER_NAME));
        mapMaster = Resources.Load<MapMaster>(string.Format(MASTER_PATH, MAP_MASTER_NAME));
        itemMaster = Resources.Load<ItemMaster>(string.Format(MASTER_PATH, ITEM_MASTER_NAME));
        questItemAmountMaster = Resources.Load<QuestItemAmountMaster>(string.Format(MASTER_PATH, QUEST_ITEM_AMOUNT_MASTER_NAME));
        npcMaster = Resources.Load<NPCMaster>(string.Format(MASTER_PATH, NPC_MASTER_NAME));
        bombMaster = Resources.Load<BombMaster>(string.Format(MASTER_PATH, BOMB_MASTER_NAME));
        expMaster = Resources.Load<ExpTableMaster>(string.Format(MASTER_PATH, EXP_TABLE_MASTER_NAME));
        partsMaster = Resources.Load<PartsMaster>(string.Format(MASTER_PATH, PARTS_MASTER_NAME));
        giftMaster = Resources.Load<GiftMaster>(string.Format(MASTER_PATH, GIFT_MASTER_NAME));

        breakAction = Resources.Load<BreakActionController>((string.Format(ACTION_PATH, BREAK_ACTION_NAME)));
        // Loaded as the base type, so any BaseActionController asset at this path is accepted.
        fixAction = Resources.Load<BaseActionController>((string.Format(ACTION_PATH, FIX_ACTION_NAME)));
        meltAction = Resources.Load<MeltActionController>((string.Format(ACTION_PATH, MELT_ACTION_NAME)));
        meltIceAction = Resources.Load<MeltIceActionController>((string.Format(ACTION_PATH, MELT_ICE_ACTION_NAME)));
        removePoisonAction = Resources.Load<RemovePoisonActionController>((string.Format(ACTION_PATH, REMOVE_POISON_ACTION_NAME)));
        removePollutionAction = Resources.Load<RemovePollutionActionController>((string.Format(ACTION_PATH, REMOVE_POLLUTION_ACTION_NAME)));
    }

    /// <summary>
    /// Map id of the cached objectMaster. It starts at 0, but the null check in GetObjectMaster
    /// still forces the first load.
    /// </summary>
    private int objectMasterMapId;
    /// <summary>
    /// Reloads only when the cache is empty or the map id differs, so calls that alternate between
    /// two maps reload the asset on every call. Map 0 uses a fixed map-edit test table instead of
    /// MapObjectMaster0.
    /// </summary>
    private MapObjectMaster GetObjectMaster(int mapId) {
        if (objectMaster == null || objectMasterMapId != mapId) {
            objectMasterMapId = mapId;
            string path = string.Empty;
            if (mapId == 0) {
                path = "Data/Master/ScriptableObjects/MapObject/MapObjectMasterForTestMapEdit";
            }
            else {
                path = string.Format(MASTER_PATH, string.Format(OBJECT_TILE_MASTER_NAME, mapId));
            }
            objectMaster = Resources.Load<MapObjectMaster>(path);
        }
        return objectMaster;
    }

    /// <summary>
    /// Returns the asset's own array reference, so changes to its elements change the loaded table
    /// for every caller.
    /// </summary>
    public MapObject[] GetMapObjectArray(int mapId) {
        return GetObjectMaster(mapId).mapObjects;
    }
    /// <summary>
    /// Like the lookups below it, this takes the first entry with a matching id and returns a
    /// default (None here) when no entry matches.
    /// </summary>
    public MapObjectKind GetMapObjectKind(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return MapObjectKind.None;
        return result.kind;
    }

    /// <summary>
    /// -1 marks an unknown object; callers such as GetRubbleData then search the rubble table for
    /// id -1.
    /// </summary>
    public int GetMapObjectSubId(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return -1;
        return result.subId;
    }

    public Sprite GetObjectTileSprite(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return null;
        return result.objectSprite;
    }

    /// <summary>
    /// True for every kind except None, Home and Rubble; for example a Treasure or City object
    /// counts as a base.
    /// </summary>
    public bool IsObjectBase(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;
        return result.kind != MapObjectKind.None && result.kind != MapObjectKind.Home && result.kind != MapObjectKind.Rubble;
    }

    /// <summary>
    /// Only City, Ruin, Decoration and Product kinds qualify; an unknown id gives false.
    /// </summary>
    public bool IsRebirthObject(int mapId, int objectId)
    {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;
        return result.kind == MapObjectKind.City || result.kind == MapObjectKind.Ruin || result.kind == MapObjectKind.Decoration || result.kind == MapObjectKind.Product;
    }

    /// <summary>
    /// With checkRubbleMasterKind set, the answer comes from the rubble table type found through
    /// the object's subId, not from the object's kind. For example, an object of kind Rubble whose
    /// subId row has type Frozen gives true without the flag and false with it. GetRubbleType
    /// throws when that subId has no rubble row.
    /// </summary>
    public bool IsRubble(int mapId, int objectId, bool checkRubbleMasterKind = false) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;

        if (checkRubbleMasterKind) {
            var subId = result.subId;
            var type = GetRubbleType(subId);
            return type == RubbleType.Rubble;
        }
        return result.kind == MapObjectKind.Rubble;
    }

    public bool IsHome(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;
        return result.kind == MapObjectKind.Home;
    }

    public bool IsTreasure(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;
        return result.kind == MapObjectKind.Treasure;
    }

    public bool IsProduct(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;
        return result.kind == MapObjectKind.Product;
    }

    public bool IsVendingMachine(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;
        return result.kind == MapObjectKind.VendingMachine;
    }

    public bool IsPandoraParts(int mapId, int objectId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == objectId);
        if (result == null) return false;
        return result.kind == MapObjectKind.PandoraParts;
    }

    public RubbleData[] GetRubbleDataArray() {
        return rubbleMaster.rubbleDataArray;
    }

    /// <summary>
    /// rubbleId here is a map object id. It is translated through the map's object table to a
    /// subId, and the subId is the key of the rubble table.
    /// </summary>
    public RubbleData GetRubbleData(int mapId, int rubbleId) {
        int rubbleSubId = GetMapObjectSubId(mapId, rubbleId);
        return GetRubbleDataArray().FirstOrDefault(o => o.id == rubbleSubId);
    }

    /// <summary>
    /// Expects a rubble table id (a map object's subId). First throws InvalidOperationException
    /// when no row has that id.
    /// </summary>
    public RubbleType GetRubbleType(int rubbleId) {
        var result = GetRubbleDataArray().First(o => o.id == rubbleId);
        return result.type;
    }

    /// <summary>
    /// Maps the rubble row's action type to a preloaded controller: Frozen goes to meltIceAction
    /// and Magma to meltAction. Any unlisted type returns null, and a missing rubble id throws from
    /// First.
    /// </summary>
    public BaseActionController GetActionByType(int rubbleId) {
        var actionType = GetRubbleDataArray().First(o => o.id == rubbleId).actionType;
        switch (actionType) {
            case ActionType.Break:
                return breakAction;
            case ActionType.Fix:
                return fixAction;
            case ActionType.Frozen:
                return meltIceAction;
            case ActionType.Magma:
                return meltAction;
            case ActionType.Poison:
                return removePoisonAction;
            case ActionType.Pollution:
                return removePollutionAction;
            default:
                return null;
        }
    }

    /// <summary>
    /// Exp, money and battery lookups all return 0 for an unknown rubble id, which is the same as a
    /// row whose value is 0.
    /// </summary>
    public int GetRubbleExpValue(int rubbleId) {
        var result = GetRubbleDataArray().FirstOrDefault(o => o.id == rubbleId);
        if (result != null) return result.exp;
        return 0;
    }

    public int GetRubbleMoneyValue(int rubbleId) {
        var result = GetRubbleDataArray().FirstOrDefault(o => o.id == rubbleId);
        if (result != null) return result.money;
        return 0;
    }

    public int GetBatteryValueToClean(int rubbleId) {
        var result = GetRubbleDataArray().FirstOrDefault(o => o.id == rubbleId);
        if (result != null) return result.batteryToClean;
        return 0;
    }

    /// <summary>
    /// Returns the parts item id configured in GameSettings for that rubble type. Any type not
    /// listed, such as plain Rubble, returns 0.
    /// </summary>
    public int GetNeededPartsByRubbleType(RubbleType rubbleType) {
        int itemId = 0;
        switch (rubbleType) {
            case RubbleType.Frozen:
                itemId = GameSettings.PARTS_FROZEN_ID;
                break;
            case RubbleType.Magma:
                itemId = GameSettings.PARTS_MAGMA_ID;
                break;
            case RubbleType.Bridge:
                itemId = GameSettings.PARTS_BRIDGE_ID;
                break;
            case RubbleType.Poison:
                itemId = GameSettings.PARTS_POISON_ID;
                break;
            case RubbleType.Pollution:
                itemId = GameSettings.PARTS_POLLUTION_ID;
                break;
        }
        return itemId;
    }

    public RoadData[] GetRoadDataArray() {
        return roadMaster.roadDataArray;
    }

    /// <summary>
    /// The first lookup only checks that the map object exists. The subId call sits inside the
    /// predicate, so it searches the map object table again for each road row it tests.
    /// </summary>
    public bool ShouldAlwaysAppear(int mapId, int roadId) {
        var result = GetMapObjectArray(mapId).FirstOrDefault(o => o.id == roadId);
        if (result == null) return false;

        var road_result = GetRoadDataArray().FirstOrDefault(o => o.id == GetMapObjectSubId(mapId, roadId));
        if (road_result == null) return false;
        
        return road_result.alwaysAppear;
    }

    public CityData[] GetCityDataArray() {
        return cityMaster.cityDataArray;
    }

    public CityData GetCityDataById(int cityId) {
        return GetCityDataArray().FirstOrDefault(o => o.id == cityId);
    }

    /// <summary>
    /// 0 stands for "no city"; it is also the id that selects the test map in the path and
    /// object-table code.
    /// </summary>
    public int GetMapIdByCityId(int cityId) {
        var result = GetCityDataById(cityId);
        if (result != null) return result.mapId;
        return 0;
    }

    public string GetCityName(int cityId) {
        var result = GetCityDataById(cityId);
        if (result != null) return result.name;
        return null;
    }

    /// <summary>
    /// growIdArray is indexed from level 2, so level 2 reads index 0 and level 3 reads index 1.
    /// Level 1, a level past the array's end or a null array throws; the exception is logged and 0
    /// is returned.
    /// </summary>
    public int GetNextCityId(int cityId, int level) {
        var result = GetCityDataById(cityId);
        if (result != null) {
            try {
                var nextCityId = result.growIdArray[level - 2];
                return nextCityId;
            }
            catch (Exception ex) {
                Debug.Log(ex.Message);
            }
        }
        return 0;
    }

    public int[] GetCityItemArray(int cityId) {
        var result = GetCityDataById(cityId);
        // Returns the row's array reference, or null for an unknown city.
        if (result != null) return result.itemIdArray;
        return null;
    }

    public RuinData[] GetRuinDataArray() {
        return ruinMaster.ruinDataArray;
    }

    public RuinData GetRuinDataById(int ruinId) {
        return GetRuinDataArray().FirstOrDefault(o => o.id == ruinId);
    }

    public int GetMapIdByRuinId(int ruinId) {
        var result = GetRuinDataById(ruinId);
        if (result != null) return result.mapId;
        return 0;
    }

    public string GetRuinName(int ruinId) {
        var result = GetRuinDataById(ruinId);
        if (result != null) return result.name;
        return null;
    }

    public int[] GetRuinItemArray(int ruinId) {
        var result = GetRuinDataById(ruinId);
        if (result != null) return result.itemArray;
        return null;
    }

    public ProductData[] GetProductDataArray() {
        return productMaster.productDataArray;
    }

    public ProductData GetProductDataById(int productId) {
        return GetProductDataArray().FirstOrDefault(o => o.id == productId);
    }

    public int GetMapIdByProductId(int productId) {
        var result = GetProductDataById(productId);
        if (result != null) return result.mapId;
        return 0;
    }

    /// <summary>
    /// Returns timeToProduct as stored, in whatever unit the product table uses; 0 for an unknown
    /// id.
    /// </summary>
    public double GetProductTimeById(int productId) {
        var result = GetProductDataById(productId);
        if (result != null) return result.timeToProduct;
        return 0;
    }

    public string GetProductName(int productId) {
        var result = GetProductDataById(productId);
        if (result != null) return result.name;
        return null;
    }

    public int GetProductItemId(int productId) {
        var result = GetProductDataById(productId);
        if (result != null) return result.itemId;
        return 0;
    }

    public TreasureData[] GetTreasureDataArray() {
        return treasureMaster.treasureDataArray;
    }

    public TreasureData GetTreasureData(int treasureId) {
        return GetTreasureDataArray().FirstOrDefault(o => o.id == treasureId);
    }

    public int[] GetTreasureItemArray(int treasureId) {
        var result = GetTreasureData(treasureId);
        if (result != null) return result.itemArray;
        return null;
    }

    public int[] GetTreasureItemAmountArray(int treasureId) {
        var result = GetTreasureData(treasureId);
        if (result != null) return result.itemAmountArray;
        return null;
    }

    public MapMasterData[] GetMapDataArray() {
        return mapMaster.mapDataArray;
    }
    
    public MapMasterData GetMapDataById(int mapId) {
        return GetMapDataArray().FirstOrDefault(o => o.id == mapId);
    }

    public string GetMapName(int mapId) {
        var result = GetMapDataById(mapId);
        if (result != null) return result.name;
        return null;
    }

    /// <summary>
    /// Reads defaultPosition[0] as x and [1] as y with z fixed at 0, so every map row needs at
    /// least two entries.
    /// </summary>
    public Vector3 GetMapDefaultPosition(int mapId) {
        var result = GetMapDataById(mapId);
        if (result != null) return new Vector3(result.defaultPosition[0], result.defaultPosition[1], 0);
        return Vector3.zero;
    }

    public int GetTotalRubbleCount(int mapId) {
        var result = GetMapDataById(mapId);
        if (result != null) return result.totalRubbleCount;
        return 0;
    }

    public float GetClearPercentage(int mapId) {
        var result = GetMapDataById(mapId);
        if (result != null) return result.clearPercentage;
        return 0;
    }

    public MapClearCondition GetMapClearCondition(int mapId) {
        var result = GetMapDataById(mapId);
        if (result != null) return result.clearCondition;
        return MapClearCondition.None;
    }

    /// <summary>
    /// The int overload of Random.Range excludes its maximum, so idx is 0, 1 or 2. The row needs at
    /// least three positions, and entries after the third are never chosen.
    /// </summary>
    public Vector2Int GetRandomPositionOfVendingMachine(int mapId) {
        var result = GetMapDataById(mapId);
        if (result != null) {
            var idx = UnityEngine.Random.Range(0, 3);
            return result.vendingMachinePositionArray[idx];
        }
        return Vector2Int.zero;
    }

    public ItemData[] GetItemDataArray() {
        return itemMaster.itemDataArray;
    }

    /// <summary>
    /// Reads itemMaster directly, which gives the same result as going through GetItemDataArray.
    /// </summary>
    public ItemData GetItemData(int itemId) {
        return itemMaster.itemDataArray.FirstOrDefault(o => o.id == itemId);
    }

    /// <summary>
    /// Where plus ToArray builds a new array on every call, so callers may change it without
    /// touching the table.
    /// </summary>
    public ItemData[] GetItemDataArrayByCategory(ItemCategory category) {
        return itemMaster.itemDataArray.Where(o => o.category == category).ToArray();
    }

    public string GetItemName(int itemId) {
        var result = GetItemData(itemId);
        if (result != null) return result.name;
        return null;
    }

    public Sprite GetItemSprite(int itemId) {
        var result = GetItemData(itemId);
        if (result != null) return result.sprite;
        return null;
    }

    public ItemCategory GetItemCategory(int itemId) {
        var result = GetItemData(itemId);
        if (result != null) return result.category;
        return ItemCategory.Unknown;
    }

    public ItemRarity GetItemRarity(int itemId) {
        var result = GetItemData(itemId);
        if (result != null) return result.rarity;
        return ItemRarity.Unknown;
    }

    /// <summary>
    /// Same result as GetItemDataArrayByCategory(ItemCategory.Bomb).
    /// </summary>
    public ItemData[] GetBombArray() {
        return itemMaster.itemDataArray.Where(o => o.category == ItemCategory.Bomb).ToArray();
    }

    /// <summary>
    /// Rows are matched by rarity; the first match's itemAmount is returned, or null when no row
    /// has that rarity.
    /// </summary>
    public ItemAmountData GetQuestItemAmountData(ItemRarity rarity) {
        var result = questItemAmountMaster.questItemAmountArray.FirstOrDefault(o => o.itemRarity == rarity);
        if (result != null) return result.itemAmount;
        return null;
    }

    public NPCData GetNPCData(int npcId) {
        return npcMaster.npcDataArray.FirstOrDefault(o => o.id == npcId);
    }

    public string GetNPCName(int npcId) {
        var result = npcMaster.npcDataArray.FirstOrDefault(o => o.id == npcId);
        if (result != null) return result.name;
        return null;
    }

    public Sprite GetNPCSprite(int npcId) {
        var result = npcMaster.npcDataArray.FirstOrDefault(o => o.id == npcId);
        if (result != null) return result.sprite;
        return null;
    }

    /// <summary>
    /// Returns the bomb row's area array as stored, or null for an unknown bomb id.
    /// </summary>
    public int[] GetBombArea(int bombId) {
        var result = bombMaster.bombDataArray.FirstOrDefault(o => o.id == bombId);
        if (result != null) return result.area;
        return null;
    }

    /// <summary>
    /// Rows are keyed by currentLevel rather than an id; the row for level N holds what is needed
    /// to leave level N.
    /// </summary>
    public ExpTableData GetExpTableData(int currentLevel) {
        return expMaster.expTableDataArray.FirstOrDefault(o => o.currentLevel == currentLevel);
    }

    public int GetNeededExp(int currentLevel) {
        var result = GetExpTableData(currentLevel);
        if (result != null) return result.neededExp;
        return 0;
    }

    /// <summary>
    /// True once currentLevel reaches the highest level listed; for a table of levels 1 to 30,
    /// levels 30 and above give true. Max throws InvalidOperationException on an empty table.
    /// </summary>
    public bool IsLevelMax(int currentLevel) {
        return expMaster.expTableDataArray.Max(o => o.currentLevel) <= currentLevel;
    }

    public PartsData GetPartsData(int partsId) {
        return partsMaster.partsDataArray.FirstOrDefault(o => o.id == partsId);
    }

    public int GetNeededMoneyByPartsId(int partsId) {
        var result = GetPartsData(partsId);
        if (result != null) return result.neededMoney;
        return 0;
    }

    public GiftData[] GetGiftDataArray() {
        return giftMaster.giftDataArray;
    }

    /// <summary>
    /// Deletes the old file first and ignores that result, then writes the JSON over the target.
    /// When both flags are set, splitMap wins over cityMap, and LoadMapMasterData and
    /// DeleteMapMasterData choose their paths in the same order. Any write exception is logged and
    /// gives false.
    /// </summary>
    public bool SaveMapMasterData(int mapId, MapData newData, bool splitMap = false, bool cityMap = false) {
        DeleteMapMasterData(mapId, splitMap, cityMap);

        try {
            var json_string = JsonUtility.ToJson(newData);
            // The false argument makes the writer overwrite the file instead of appending to it.
            using (StreamWriter streamWriter = new StreamWriter(Application.dataPath + GetMapDataFilePath(splitMap ? FILE_PATH_SPLIT_MAP : cityMap ? FILE_PATH_CITY_MAP : FILE_PATH, mapId), false)) {
                streamWriter.Write(json_string);
                streamWriter.Flush();
                streamWriter.Close();
            }
        }
        catch (Exception ex) {
            Debug.Log(ex.Message);
            return false;
        }
        return true;
    }
    
    /// <summary>
    /// Resources.Load returns null for a missing asset, so asset.text throws. That exception is
    /// caught and logged, and the method returns null. Empty text also returns null.
    /// </summary>
    public MapData LoadMapMasterData(int mapId, bool splitMap = false, bool cityMap = false) {
        string json = string.Empty;
        try
        {
            var asset = Resources.Load<TextAsset>(GetMapDataFilePath(splitMap ? LOAD_FILE_PATH_SPLIT_MAP : cityMap ? LOAD_FILE_PATH_CITY_MAP : LOAD_FILE_PATH, mapId));
            json = asset.text;
        }
        catch (Exception ex) {
            Debug.Log(ex.Message);
            return null;
        }
        if (string.IsNullOrEmpty(json)) return null;
        return JsonUtility.FromJson<MapData>(json);
    }

    /// <summary>
    /// File.Delete does not throw when the file is absent, so a missing file still gives true.
    /// Errors such as a missing directory or denied access are logged and give false.
    /// </summary>
    public bool DeleteMapMasterData(int mapId, bool splitMap = false, bool cityMap = false) {
        try {
            File.Delete(Application.dataPath + GetMapDataFilePath(splitMap ? FILE_PATH_SPLIT_MAP : cityMap ? FILE_PATH_CITY_MAP : FILE_PATH, mapId));
        }
        catch (Exception ex) {
            Debug.Log(ex.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fills the template's two slots: map 0 gives ("Test", "") and map 7 gives ("", "7"), so
    /// LOAD_FILE_PATH becomes "Data/Master/Map/TestMap" or "Data/Master/Map/Map7".
    /// </summary>
    private string GetMapDataFilePath(string path, int mapId) {
        return string.Format(path, mapId == 0 ? TEST_MAP_PATH : string.Empty, mapId == 0 ? string.Empty : mapId.ToString());
    }
}
