/*
 * Holds the player's whole save state as one UserData object. It is loaded from string storage as
 * JSON in Awake, and typed read and update methods cover level, experience, battery, items, maps,
 * cities, ruins, products, the vending machine, past events, gifts, notifications and ad timing.
 * Lookups by id scan the matching list with LINQ and fall back to false, 0, -1 or null when no
 * entry exists. The update methods change only the in-memory object; storage is written by
 * SaveUserData, DeleteUserData and the first-launch path of the load. Several updates notify
 * UserStatusManager or CoolTimeManager so on-screen status follows the data. Quest, dig and
 * vending-machine generation draw weighted random results from GameSettings tables and master
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UniFramework.Generic;

/// <summary>
/// Singleton component. Every public method works on the single userData instance, so Awake must
/// have run before any getter is called; until then userData is still null.
/// </summary>
public class UserDataManager : SingletonMonoBehaviour<UserDataManager>
{
    /// <summary>
    /// Storage key under which the serialized UserData string is read, written and cleared.
    /// </summary>
    private readonly string USER_DATA_KEY = "UserData";
    /// <summary>
    /// The whole save state in memory. Getters that return lists hand out the live List objects, so
    /// a caller that adds or removes entries changes the saved state directly.
    /// </summary>
    private UserData userData;

    /// <summary>
    /// 最初に一度だけ実行(起動中は1回のみ実行)
    /// </summary>
    private void Awake()
    {
        // Loading in Awake makes the data available to other objects' Start methods in the same
        // scene.
        LoadUserSaveData();
    }

    public int GetLevel()
    {
        return userData.level;
    }

    public int GetExp()
    {
        return userData.exp;
    }

    public int GetCurrentBattery()
    {
        return userData.currentBattery;
    }

    public int GetMaxBattery()
    {
        return userData.maxBattery;
    }

    public bool IsBatteryFull()
    {
        // Exact equality is enough because UpdateCurrentBattery clamps the current value to at
        // most maxBattery whenever it changes through this class.
        return userData.maxBattery == userData.currentBattery;
    }

    public int GetBatteryLevel()
    {
        return userData.batteryLevel;
    }

    public int GetBatteryRecoverDuration()
    {
        return userData.batteryRecoverDuration;
    }

    /// <summary>
    /// 歩きもち数を返す
    /// </summary>
    public int GetHeightToGo()
    {
        // The value is the owned amount of the jet pack item, or 0 when the player has no entry
        // for it.
        return GetItemAmount(GameSettings.PARTS_JET_PACK_ID);
    }

    public int GetPower()
    {
        return userData.power;
    }

    public string GetBatteryRecoverPausedTime()
    {
        // A DateTime string written by SetBatteryRecoverPausedTime, backdated by the seconds
        // already counted.
        return userData.batteryRecoverPausedTime;
    }
    #region 宝箱
    /// <summary>
    /// 宝箱開封状況取得
    /// </summary>
    public bool IsTreasureAlreadyOpen(int treasureId)
    {
        // openTreasureList holds each opened treasure id once, because SetOpenTreasureList checks
        // this method before adding.
        return userData.openTreasureList.Contains(treasureId);
    }
    #endregion
    #region アイテム・所持品を取得
    /// <summary>
    /// アイテム所持判定
    /// </summary>
    public bool ExistItemData(int itemId)
    {
        // An entry with itemAmount 0 still counts as owned. UpdateUserItemAmount keeps entries
        // after they drop to 0, and an update of 0 can create one.
        UserItemData tmpUserItemData = userData.userItemDataList.FirstOrDefault(o => o.itemId == itemId);
        if (tmpUserItemData != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 爆弾の所持判定
    /// </summary>
    public bool ExistBombItemData()
    {
        // Asks master data for every bomb item and checks the player's amount of each.
        ItemData[] bombArray = MasterDataManager.Instance.GetBombArray();
        bool ret = false;
        foreach (ItemData data in bombArray)
        {
            // There is no break, so the loop scans all bombs; the result is true if any bomb
            // amount is above 0.
            if (GetItemAmount(data.id) > 0)
            {
                ret = true;
            }
        }

        return ret;
    }

    public int GetMoneyAmount()
    {
        // Same lookup as GetItemAmount for the money id; it returns 0 when the player has never
        // received money.
        UserItemData tmpUserItemData = userData.userItemDataList.FirstOrDefault(o => o.itemId == GameSettings.MONEY_ID);
        if (tmpUserItemData != null)
        {
            return tmpUserItemData.itemAmount;
        }
        return 0;
    }

    public int GetItemAmount(int itemId)
    {
        UserItemData tmpUserItemData = userData.userItemDataList.FirstOrDefault(o => o.itemId == itemId);
        if (tmpUserItemData != null)
        {
            return tmpUserItemData.itemAmount;
        }
        return 0;
    }

    /// <summary>
    /// ユーザーの設計図のアイテムデータを返す
    /// </summary>
    public UserItemData[] GetUserItemDataArrayForBlueprintCheck()
    {
        // Filters by category only, so blueprints whose amount has dropped to 0 are included.
        return userData.userItemDataList.Where(o => o.category == ItemCategory.Blueprint).ToArray();
    }

    /// <summary>
    /// 自販機の費用で必要となる用のアイテムデータを返す
    /// </summary>
    public UserItemData[] GetUserItemDataArrayForVendingMachineCost()
    {
        // Candidates for vending-machine payment: city, ruin and product items, again including
        // entries whose amount is 0.
        return userData.userItemDataList.Where(o => o.category == ItemCategory.CityItem || o.category == ItemCategory.RuinItem || o.category == ItemCategory.ProductItem).ToArray();
    }

    /// <summary>
    /// 街のアイテムリストを返す
    /// </summary>
    public List<UserItemData> GetUserCityItemList()
    {
        return userData.userItemDataList.Where(o => o.category == ItemCategory.CityItem).ToList();
    }
    #endregion
    #region マップ情報の取得
    /// <summary>
    /// 現在開放されているマップのIDを返す
    /// </summary>
    public int GetCurrentMapId()
    {
        return userData.currentMapId;
    }

    public List<UserMapData> GetUserMapDataArray()
    {
        // Returns the live list, which OpenNewMap appends to.
        return userData.userMapDataList;
    }

    public UserMapData GetUserMapDataById(int mapId)
    {
        // Returns null when the map has not been opened; the map getters below turn that into
        // false or 0.
        return GetUserMapDataArray().FirstOrDefault(o => o.mapId == mapId);
    }

    public int GetLatestMapId()
    {
        // Gives the highest opened map id, not the last one added. Enumerable.Max throws on an
        // empty sequence, so at least one map entry must exist before CreateVendingMachineData
        // calls this.
        return GetUserMapDataArray().Max(o => o.mapId);
    }

    public bool ExistUserMapData(int mapId)
    {
        return GetUserMapDataArray().Any(o => o.mapId == mapId);
    }

    public bool ShouldPlayOpenEffect(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            // True until UpdateOpenEffectFlag clears it.
            return mapData.playEffect;
        }
        return false;
    }

    /// <summary>
    /// 新規マップかを返す
    /// </summary>
    public bool IsNewMap(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            // Stays true until UpdateNewFlag clears it.
            return mapData.isNew;
        }
        return false;
    }

    /// <summary>
    /// マップクリアが行われたかを返す
    /// </summary>
    public bool IsClearedMap(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            // Set only by UpdateClearFlag and never cleared in this class.
            return mapData.isCleared;
        }
        return false;
    }

    /// <summary>
    /// 瓦礫が破壊された数
    /// </summary>
    public int GetBreakRubbleCount(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            // Accumulated by UpdateBreakRubbleCount; 0 for a map that has not been opened.
            return mapData.breakRubbleCount;
        }
        return 0;
    }

    /// <summary>
    /// クリア条件達成したかを返す
    /// </summary>
    public bool DidAchieveClearCondition(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            // Set true by AchieveClearCondition and never reset here.
            return mapData.achievedClearCondition;
        }
        return false;
    }

    /// <summary>
    /// 指定列が上端外壁リストに含まれているかを返す
    /// </summary>
    public bool ExistColumnNoInTopEdgeList(int mapId, int columnNo)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            return mapData.topEdgeColumnList.Contains(columnNo);
        }
        return false;
    }

    /// <summary>
    /// 指定行が右端外壁リストに含まれているかを返す
    /// </summary>
    public bool ExistGridNoInRightEdgeList(int mapId, int gridNo)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            return mapData.rightEdgeGridList.Contains(gridNo);
        }
        return false;
    }
    #endregion
    #region 街の情報
    /// <summary>
    /// ユーザーの住民情報配列を返す
    /// </summary>
    public List<UserCityData> GetUserCityDataList()
    {
        return userData.userCityDataList;
    }

    public UserCityData GetUserCityDataById(int cityId)
    {
        return GetUserCityDataList().FirstOrDefault(o => o.cityId == cityId);
    }

    /// <summary>
    /// 住民が一度でも訪れたかのフラグを取得
    /// </summary>
    public bool GetAlreadyAppearFlagOfCity(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // Set by UpdateAlreadyAppearFlagOfCity and never cleared in this class.
            return cityData.alreadyAppear;
        }
        return false;
    }

    /// <summary>
    /// クエスト終了待ちフラグを取得
    /// </summary>
    public bool GetWaitForQuestClearFlag(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // True from CreateQuestData until the quest is cleared or retired, or the city levels
            // up.
            return cityData.waitForQuestClear;
        }
        return false;
    }

    /// <summary>
    /// 住民の現在のレベルを取得
    /// </summary>
    public int GetCityLevel(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            return cityData.level;
        }
        return 0;
    }

    /// <summary>
    /// クエストクリア回数を取得
    /// </summary>
    public int GetQuestClearCount(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // Counts clears since the last city level-up, because MakeCityLevelup resets it to 0.
            return cityData.questClearCount;
        }
        return 0;
    }

    /// <summary>
    /// クエスト情報の日時管理時間を取得
    /// </summary>
    public string GetQuestTime(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // A DateTime.ToString value equal to now plus CITY_QUEST_COOL_TIME minutes, set by
            // ClearCityQuest, RetireCityQuest and MakeCityLevelup.
            return cityData.questTime;
        }
        return null;
    }

    /// <summary>
    /// 現在のクエスト情報を取得
    /// </summary>
    public UserCityQuestData GetQuestData(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // Null between quests. Clearing, retiring and levelling up all reset it, and
            // CreateQuestData fills it.
            return cityData.questData;
        }
        return null;
    }

    /// <summary>
    /// 発展クエスト対象かどうか
    /// </summary>
    public bool IsDevelopmentQuest(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        // Even with the flag set by ClearCityQuest, a city at CITY_MAX_LEVEL reports false here,
        // so CreateQuestData builds a normal quest for it.
        if (cityData != null && cityData.level < GameSettings.CITY_MAX_LEVEL) // 最大レベルではない場合のみ発展クエストに入る
        {
            return cityData.isDevelopmentQuest;
        }
        return false;
    }

    /// <summary>
    /// ユーザー住民情報の存在判定
    /// </summary>
    public bool ExistUserCityData(int id)
    {
        return GetUserCityDataList().Any(o => o.cityId == id);
    }
    #endregion
    #region 遺跡の情報
    /// <summary>
    /// ユーザーの遺跡情報配列を返す
    /// </summary>
    public List<UserRuinData> GetUserRuinDataList()
    {
        return userData.userRuinDataList;
    }

    public UserRuinData GetUserRuinDataById(int ruinId)
    {
        return GetUserRuinDataList().FirstOrDefault(o => o.ruinId == ruinId);
    }

    /// <summary>
    /// 遺跡調査終了待ちフラグを取得
    /// </summary>
    public bool GetWaitForDiggingFlag(int ruinId)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData != null)
        {
            // DigRuin and MakeRuinLevelup set it back to false.
            return ruinData.waitForDigging;
        }
        return false;
    }

    /// <summary>
    /// 日時管理時間を取得
    /// </summary>
    public string GetDigTime(int ruinId)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData != null)
        {
            return ruinData.digTime;
        }
        return null;
    }

    /// <summary>
    /// 遺跡調査回数を取得
    /// </summary>
    public int GetDigCount(int ruinId)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData != null)
        {
            return ruinData.digCount;
        }
        // -1 marks a missing ruin, which keeps it distinct from the 0 that MakeRuinLevelup sets
        // after a level-up.
        return -1;
    }

    /// <summary>
    /// 遺跡の現在のレベルを取得
    /// </summary>
    public int GetRuinLevel(int ruinId)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData != null)
        {
            return ruinData.level;
        }
        return 0;
    }

    /// <summary>
    /// ユーザー遺跡情報の存在判定
    /// </summary>
    public bool ExistUserRuinData(int id)
    {
        return GetUserRuinDataList().Any(o => o.ruinId == id);
    }
    #endregion
    #region 商品の情報
    /// <summary>
    /// ユーザーの商品情報配列を返す
    /// </summary>
    public List<UserProductData> GetUserProductDataList()
    {
        return userData.userProductDataList;
    }

    public UserProductData GetUserProductDataById(int productId)
    {
        return GetUserProductDataList().FirstOrDefault(o => o.productId == productId);
    }

    /// <summary>
    /// 商品が一度でも訪れたかのフラグを取得
    /// </summary>
    public bool GetAlreadyAppearFlagOfProduct(int productId)
    {
        UserProductData productData = GetUserProductDataById(productId);
        if (productData != null)
        {
            return productData.alreadyAppear;
        }
        return false;
    }

    /// <summary>
    /// 商品受け取り終了待ちフラグを取得
    /// </summary>
    public bool GetWaitForGetFlag(int productId)
    {
        UserProductData productData = GetUserProductDataById(productId);
        if (productData != null)
        {
            // Only UpdateWaitForGetFlag changes this flag in this class.
            return productData.waitForGet;
        }
        return false;
    }

    /// <summary>
    /// ユーザー商品情報の存在判定
    /// </summary>
    public bool ExistUserProductData(int id)
    {
        return GetUserProductDataList().Any(o => o.productId == id);
    }
    #endregion
    #region 自動販売機の情報
    /// <summary>
    /// ユーザーの自動販売機情報取得
    /// </summary>
    public UserVendingMachineData GetUserVendingMachineData()
    {
        // Returned by reference; CreateVendingMachineData rewrites its map, position and cost list
        // in place.
        return userData.userVendingMachineData;
    }

    /// <summary>
    /// 自販機の購入に必要な情報取得
    /// </summary>
    public UserVendingMachineCostData GetUserVendingMachineCostData(int itemId)
    {
        // Null when itemId is not among the items the current machine sells; costDataList is
        // rebuilt on each CreateVendingMachineData call.
        return GetUserVendingMachineData().costDataList.FirstOrDefault(o => o.soldItemId == itemId);
    }
    #endregion
    #region 前回開催イベント情報
    /// <summary>
    /// 前回開催イベントリストを取得
    /// </summary>
    public List<int> GetPastEventList()
    {
        return userData.userPastEventList;
    }

    /// <summary>
    /// 前回開催イベントリストに該当イベントが含まれているかどうか
    /// </summary>
    public bool ExistPastEventId(int eventId)
    {
        return GetPastEventList().Contains(eventId);
    }
    #endregion
    #region パンドラパーツ情報
    /// <summary>
    /// ユーザーのパンドラパーツ情報リストを返す
    /// </summary>
    public List<UserPandoraPartsData> GetPandoraPartsList()
    {
        return userData.userPandoraPartsDataList;
    }

    /// <summary>
    /// 該当のパンドラパーツ情報を返す
    /// </summary>
    public UserPandoraPartsData GetPandoraPartsData(int itemId)
    {
        return GetPandoraPartsList().FirstOrDefault(o => o.id == itemId);
    }

    /// <summary>
    /// ユーザーのパンドラパーツの数を返す
    /// </summary>
    public int GetPandoraPartsDataCount()
    {
        // Counts all parts entries, whether new or already seen.
        return GetPandoraPartsList().Count();
    }

    /// <summary>
    /// 新規パンドラ欠片の所持判定
    /// </summary>
    public bool ExistNewPandoraPartsData()
    {
        bool ret = false;
        // Stops at the first part still flagged new; UpdatePandoraPartsNewFlag clears that flag.
        foreach (UserPandoraPartsData partsData in GetPandoraPartsList())
        {
            if (partsData.isNew)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }
    #endregion
    #region 個人設定データ
    /// <summary>
    /// 個人設定情報を取得
    /// </summary>
    public UserOptionData GetOptionData()
    {
        return userData.optionData;
    }
    #endregion
    #region アイテム生成データを扱う処理
    /// <summary>
    /// ユーザーのアイテム作成情報を返す
    /// </summary>
    public UserItemCreateData GetUserItemCreateData()
    {
        return userData.userItemCreateData;
    }

    /// <summary>
    /// 未確認のアイテムの数を返す
    /// </summary>
    public int GetUncheckedCreatedItemCount()
    {
        UserItemCreateData itemCreateData = GetUserItemCreateData();
        // The count is read only after CreateNewItemCreateData has filled createdItemIdList; with
        // no list or an empty one it reports 0.
        if (itemCreateData.createdItemIdList != null && itemCreateData.createdItemIdList.Count > 0)
        {
            // Example: createdCount 7 and uncheckedIndex 4 give 3 unchecked items.
            // UpdateItemCreateUncheckedIndex makes the two equal, giving 0.
            return itemCreateData.createdCount - itemCreateData.uncheckedIndex;
        }
        return 0;
    }
    #endregion
    #region 通知メッセージ情報
    /// <summary>
    /// 通知メッセージ取得
    /// </summary>
    public string GetNotificationMessage()
    {
        // The list works as a queue. This method peeks at the oldest message,
        // RemoveCurrentNotificationMessage drops it, and AddNotificationMessage appends at the
        // end.
        if (userData.notificationMessageList.Count > 0)
        {
            return userData.notificationMessageList[0];
        }
        return null;
    }

    /// <summary>
    /// 通知メッセージ数を取得
    /// </summary>
    public int GetNotificationMessageCount()
    {
        return userData.notificationMessageList.Count;
    }
    #endregion
    #region プレゼント情報
    /// <summary>
    /// 受取済みプレゼントIDリストの取得
    /// </summary>
    public List<int> GetGiftIdList()
    {
        return userData.getGiftIdList;
    }

    /// <summary>
    /// 受取済みプレゼントリストに該当プレゼントが含まれているかどうか
    /// </summary>
    public bool ExistGiftId(int giftId)
    {
        return GetGiftIdList().Contains(giftId);
    }

    /// <summary>
    /// 受取未済みのプレゼントが存在するかどうか
    /// </summary>
    public bool ExistGiftDataToGet()
    {
        bool ret = false;
        // Compares every gift in master data against the received ids; the result is true when at
        // least one master gift id is missing from getGiftIdList.
        GiftData[] allGiftData = MasterDataManager.Instance.GetGiftDataArray();
        foreach (var data in allGiftData)
        {
            if (!userData.getGiftIdList.Contains(data.giftId))
            {
                ret = true;
                break;
            }
        }
        return ret;
    }
    #endregion
    #region 広告に関するデータ系統
    /// <summary>
    /// 広告が有効化になる時間を取得
    /// </summary>
    public string GetAdEnableTime()
    {
        // Set by UpdateAdEnableTime as a DateTime string.
        return userData.adEnableTime;
    }
    #endregion
    /// <summary>
    /// 設計図を追加する
    /// </summary>
    public void AddBlueprint(int id)
    {
        // Blueprint ids recorded here count as seen; ExistNewBlueprint reports owned blueprints
        // that are not yet in this list.
        if (userData.userBlueprintList.Contains(id) == false)
        {
            userData.userBlueprintList.Add(id);
        }
    }

    /// <summary>
    /// ユーザーレベルアップ
    /// </summary>
    public void LevelUp()
    {
        // もし最大レベルであればここで処理を終える
        if (MasterDataManager.Instance.IsLevelMax(userData.level))
        {
            // At max level nothing changes, including the battery, so repeated calls at the cap
            // have no effect.
            return;
        }

        // レベル加算
        userData.level++;
        // 最大バッテリーの更新と回復
        UpdateMaxBattery();
        // The max is recalculated from the new level first. Adding the full max to the current
        // value and letting UpdateCurrentBattery clamp it then refills the battery. Example:
        // current 12 of 52 at level 2 becomes 12 + 54 = 66 at level 3, clamped to 54.
        UpdateCurrentBattery(GetMaxBattery());
    }

    /// <summary>
    /// 経験値増加
    /// </summary>
    public void UpdateExp(int value)
    {
        // もし最大レベルであればここで処理を終える
        if (MasterDataManager.Instance.IsLevelMax(userData.level))
        {
            // Experience gained at max level is discarded before exp is touched.
            return;
        }

        bool levelUpFlg = false;
        int beforeLevel = userData.level;
        // Both lists are created only when a crossed level carries rewards. When none do, they
        // stay null and the level-up popup receives null arrays.
        List<int> itemIdList = null; // 取得したアイテムIDリスト
        List<int> itemAmountList = null; // 取得したアイテム数リスト

        // Exp is stored as progress within the current level. The gain is added first, and each
        // crossed level's requirement is subtracted in the loop.
        userData.exp += value;

        // レベルアップするかどうかをループで確認する
        while (true)
        {
            // もし最大レベルだった場合
            if (MasterDataManager.Instance.IsLevelMax(userData.level))
            {
                // 最大レベルだった場合は超えている経験値を捨てて、現在のレベルの要求経験値を表示する
                ExpTableData currentExpTable = MasterDataManager.Instance.GetExpTableData(userData.level - 1);
                // Reaching the cap inside the loop replaces any leftover with the neededExp of the
                // table entry at level - 1. Later gains are then dropped by the early return
                // above.
                userData.exp = currentExpTable.neededExp;
                break;
            }

            // The entry looked up with the current level gives the exp needed to leave that level.
            ExpTableData tmpExpTable = MasterDataManager.Instance.GetExpTableData(userData.level);
            // Example: level 3 with 40 exp gains 100, giving 140. If level 3 needs 100, exp drops
            // to 40 and the level becomes 4. If level 4 needs 120, 40 is too little and the loop
            // stops.
            int neededExp = tmpExpTable.neededExp;
            // 条件：要求経験値が０よりも大きい場合
            if (neededExp > 0) 
            {
                // 条件：要求経験値がユーザーの経験値以下の場合
                if (neededExp <= userData.exp)
                {
                    userData.exp -= neededExp;

                    levelUpFlg = true;

                    // 報酬アイテムがあった場合
                    if (tmpExpTable.rewardItemArray != null && tmpExpTable.rewardItemArray.Length > 0)
                    {
                        if (itemIdList == null)
                        {
                            itemIdList = new List<int>();
                        }
                        if (itemAmountList == null)
                        {
                            itemAmountList = new List<int>();
                        }

                        // rewardAmountArray is read with the same index, so it must be at least as
                        // long as rewardItemArray.
                        for (int i = 0; i < tmpExpTable.rewardItemArray.Length; i++)
                        {
                            itemIdList.Add(tmpExpTable.rewardItemArray[i]);
                            itemAmountList.Add(tmpExpTable.rewardAmountArray[i]);

                            // Rewards go straight into the inventory here; the two lists only
                            // record them for the popup.
                            UpdateUserItemAmount(tmpExpTable.rewardItemArray[i], tmpExpTable.rewardAmountArray[i]);
                        }
                    }

                    // LevelUp raises the level and refills the battery for each crossed level, so
                    // a gain spanning several levels refills once per level.
                    LevelUp();
                }
                // 条件：要求経験値がユーザーの経験値よりも大きい場合
                else
                {
                    break;
                }
            }
            // 要求経験値が０だった場合
            else
            {
                // A requirement of 0 or less ends levelling, so such table entries never grant
                // levels.
                break;
            }
        }

        // こちらは経験値のゲージなので、最低限ここは更新しておく
        SingletonMonoBehaviour<UserStatusManager>.Instance.UpdateUserExp();

        // レベルアップフラグを受け取っていた場合
        if (levelUpFlg)
        {
            SingletonMonoBehaviour<UserStatusManager>.Instance.UpdateUserLevel();
            // beforeLevel was captured before the loop, so the popup can show the whole jump, for
            // example from 3 to 5 after two levels in one call.
            SingletonMonoBehaviour<UserStatusManager>.Instance.MakeUserLevelUp(beforeLevel, userData.level, itemIdList?.ToArray(), itemAmountList?.ToArray());
        }
    }

    public void UpdateCurrentBattery(int value)
    {
        // Negative values spend battery and positive ones recharge. The result is clamped into 0
        // to maxBattery, so spending 10 with 4 left yields 0.
        userData.currentBattery += value;
        if (userData.currentBattery > userData.maxBattery)
        {
            userData.currentBattery = userData.maxBattery;
        }
        else if (userData.currentBattery < 0)
        {
            userData.currentBattery = 0;
        }
        SingletonMonoBehaviour<UserStatusManager>.Instance.UpdateUserCurrentBattery();

        // 変動値が０以外の場合は、フルバッテリー時間ジャストで終了させるように関数を動作させる
        if (value != 0)
        {
            // Passes the missing amount: 54 max with 40 current gives 14. A zero change skips this
            // call.
            SingletonMonoBehaviour<CoolTimeManager>.Instance.UpdateFullChargeTime(GetMaxBattery() - GetCurrentBattery());
        }
    }

    public void UpdateMaxBattery()
    {
        // Max battery starts at 50 at level 1 and grows by 2 per level, so level 10 gives 68. This
        // only sets the cap; the current battery is not raised here.
        userData.maxBattery = 50 + (userData.level - 1) * 2;
        SingletonMonoBehaviour<UserStatusManager>.Instance.UpdateUserMaxBattery();
    }

    /// <summary>
    /// バッテリーレベルを更新(振動数解放時のみ)
    /// </summary>
    public void UpdateBatteryLevel()
    {
        // Each call raises batteryLevel by one and shortens batteryRecoverDuration by 5, so 60
        // becomes 55.
        userData.batteryLevel++;
        userData.batteryRecoverDuration -= 5;
    }

    /// <summary>
    /// パワーを更新
    /// </summary>
    public void UpdatePower()
    {
        userData.power++;
    }

    /// <summary>
    /// バッテリー回復中断した時間の設定
    /// </summary>
    public void SetBatteryRecoverPausedTime(float diffValue)
    {
        // Backdates the stored time by the elapsed seconds: with 30 seconds already counted at
        // 12:00:30, it stores 12:00:00. DateTime.ToString uses the current culture's format, so
        // readers must parse with the same culture.
        userData.batteryRecoverPausedTime = DateTime.Now.AddSeconds(-diffValue).ToString();
    }

    #region 宝箱状態の更新
    /// <summary>
    /// 宝箱開封情報の更新
    /// </summary>
    public void SetOpenTreasureList(int treasureId)
    {
        if (!IsTreasureAlreadyOpen(treasureId))
        {
            userData.openTreasureList.Add(treasureId);
        }
    }
    #endregion
    #region アイテム数の加算情報による更新処理

    /// <summary>
    /// アイテムの加算値による更新処理
    /// </summary>
    public void UpdateUserItemAmount(int itemId, int updateValue)
    {
        // Items are matched by id, and each id has at most one entry, because a new entry is added
        // only when this lookup finds none.
        UserItemData tmpUserItemData = userData.userItemDataList.FirstOrDefault(o => o.itemId == itemId);
        // nullなら新規作成
        if (tmpUserItemData == null)
        {
            // もしデータ更新でマイナスになったら更新終了
            if (updateValue < 0)
            {
                // Removing an item the player does not own changes nothing and creates no entry.
                // An update of exactly 0 still creates an entry with amount 0.
                return;
            }

            tmpUserItemData = new UserItemData();
            tmpUserItemData.itemId = itemId;
            // Category and rarity are copied from master data when the entry is created, and the
            // category filters above depend on them.
            tmpUserItemData.category = MasterDataManager.Instance.GetItemCategory(itemId);
            tmpUserItemData.rarity = MasterDataManager.Instance.GetItemRarity(itemId);
            tmpUserItemData.itemAmount = 0; // 一旦加算前に初期化をかける
            userData.userItemDataList.Add(tmpUserItemData);

            // カテゴリがパンドラパーツだった場合はパーツ情報を追加する
            if (tmpUserItemData.category == ItemCategory.PandoraParts)
            {
                // The parts record is created only together with the first inventory entry, so
                // later additions of the same part do not touch its new flag.
                AddPandoraPartsData(tmpUserItemData.itemId);
            }
        }

        tmpUserItemData.itemAmount += updateValue;

        // 加算した結果０以下になったので、０に設定する
        if (tmpUserItemData.itemAmount < 0)
        {
            // Amounts are floored at 0, so over-spending empties the item: 3 with an update of -5
            // ends at 0, not -2.
            tmpUserItemData.itemAmount = 0;
        }

        // もしお金情報の更新だった場合は、更新情報の反映を行う
        if (itemId == GameSettings.MONEY_ID || itemId == GameSettings.BATTERY_PACK_ID)
        {
            // Only money and battery packs refresh the asset display; other items change without a
            // UI call.
            SingletonMonoBehaviour<UserStatusManager>.Instance.UpdateUserAssets();
        }
    }
    #endregion
    #region マップ情報の更新
    /// <summary>
    /// 現在のマップ情報を更新。マップを開放したタイミングで更新
    /// </summary>
    public void UpdateCurrentMapId(int newMapId)
    {
        // Only sets the id; adding the map entry is done by OpenNewMap.
        userData.currentMapId = newMapId;
    }

    /// <summary>
    /// 新しいマップの開放
    /// </summary>
    public void OpenNewMap(int mapId)
    {
        // Appends a new entry without looking for an existing one with the same id;
        // GetUserMapDataById returns the first match.
        UserMapData newUserMapData = new UserMapData(mapId, true, true);
        userData.userMapDataList.Add(newUserMapData);
    }

    /// <summary>
    /// 新規開放フラグを更新
    /// </summary>
    public void UpdateNewFlag(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            mapData.isNew = false;
        }
    }

    /// <summary>
    /// マップクリアフラグを更新
    /// </summary>
    public void UpdateClearFlag(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            mapData.isCleared = true;
        }
    }

    /// <summary>
    /// 開放演出の再生フラグを更新
    /// </summary>
    public void UpdateOpenEffectFlag(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            mapData.playEffect = false;
        }
    }

    /// <summary>
    /// 指定のマップで、瓦礫が破壊された数を更新
    /// </summary>
    public void UpdateBreakRubbleCount(int mapId, int addValue)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            // addValue is added as given, so a negative value lowers the count.
            mapData.breakRubbleCount += addValue;
        }
    }

    /// <summary>
    /// クリア条件を達成したかを更新
    /// </summary>
    public void AchieveClearCondition(int mapId)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null)
        {
            mapData.achievedClearCondition = true;
        }
    }

    /// <summary>
    /// 上端外壁を開放する列情報を追加
    /// </summary>
    public void AddToTopEdgeColumnList(int mapId, int columnNo)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        // Each column is stored once, so repeated calls with the same column are ignored. Unknown
        // maps are ignored too.
        if (mapData != null && mapData.topEdgeColumnList.Contains(columnNo) == false)
        {
            mapData.topEdgeColumnList.Add(columnNo);
        }
    }

    /// <summary>
    /// 右端外壁を開放する行情報を追加
    /// </summary>
    public void AddToRightEdgeGridList(int mapId, int gridNo)
    {
        UserMapData mapData = GetUserMapDataById(mapId);
        if (mapData != null && mapData.rightEdgeGridList.Contains(gridNo) == false)
        {
            mapData.rightEdgeGridList.Add(gridNo);
        }
    }
    #endregion
    #region 街の情報の更新処理
    /// <summary>
    /// 街の情報を更新
    /// </summary>
    public void SetUserCityData(UserCityData newUserCityData)
    {
        // Existing city entries are never replaced: a second call with the same cityId keeps the
        // first object and drops the new one.
        if (!ExistUserCityData(newUserCityData.cityId))
        {
            userData.userCityDataList.Add(newUserCityData);
        }
    }

    /// <summary>
    /// 住民が訪れたかのフラグを更新
    /// </summary>
    public void UpdateAlreadyAppearFlagOfCity(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            cityData.alreadyAppear = true;
        }
    }

    #region クエスト情報の更新
    /// <summary>
    /// クエスト終了待ちフラグを更新
    /// </summary>
    public void UpdateWaitForQuestClearFlag(int cityId, bool value)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            cityData.waitForQuestClear = value;
        }
    }

    /// <summary>
    /// 街のレベルを上げる
    /// </summary>
    public void MakeCityLevelup(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // A level-up starts a fresh quest cycle, and the next quest is held back until
            // CITY_QUEST_COOL_TIME minutes from now.
            cityData.level++;

            // レベルアップしたので、一旦クリア回数をリセットさせておく
            cityData.questClearCount = 0;

            // レベルアップしたので、クエスト開始状態に戻す
            cityData.questTime = DateTime.Now.AddMinutes(GameSettings.CITY_QUEST_COOL_TIME).ToString();

            // レベルアップしたので、モードをリセット
            cityData.isDevelopmentQuest = false;

            // レベルアップしたので、クエスト情報をリセット
            cityData.questData = null;

            // レベルアップ処理を行うこと自体はクエスト終了のリセットに当たるので、終了待ちフラグをfalseにする
            cityData.waitForQuestClear = false;
        }
    }

    /// <summary>
    /// クエストクリア時(特製品収穫時)の処理
    /// </summary>
    public void ClearCityQuest(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // クエスト情報反映
            cityData.questClearCount++;
            // The next quest time is now plus CITY_QUEST_COOL_TIME minutes, stored as a
            // culture-formatted string.
            cityData.questTime = DateTime.Now.AddMinutes(GameSettings.CITY_QUEST_COOL_TIME).ToString();
            cityData.waitForQuestClear = false;
            cityData.questData = null;

            // レベル毎にクリア回数を管理する
            int neededCount = 0;
            // Example: a level 2 city whose clear count reaches CITY_QUEST_COUNT_TO_GROW_2 gets a
            // development quest next. For a level outside 1 to 3, neededCount stays 0, so the
            // comparison is always true. IsDevelopmentQuest still hides the flag at
            // CITY_MAX_LEVEL.
            switch (cityData.level)
            {
                case 1:
                    neededCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_1;
                    break;
                case 2:
                    neededCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_2;
                    break;
                case 3:
                    neededCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_3;
                    break;
                default:
                    break;
            }

            // クエストタイプを設定する
            cityData.isDevelopmentQuest = cityData.questClearCount >= neededCount;
        }
    }

    /// <summary>
    /// クエストをリタイアした場合
    /// </summary>
    public void RetireCityQuest(int cityId)
    {
        UserCityData cityData = GetUserCityDataById(cityId);
        if (cityData != null)
        {
            // リタイアした場合はクリア回数は増やさずにクールタイムだけ更新し受取済みフラグを戻す
            cityData.questTime = DateTime.Now.AddMinutes(GameSettings.CITY_QUEST_COOL_TIME).ToString();
            // Unlike ClearCityQuest, this leaves questClearCount and isDevelopmentQuest as they
            // were.
            cityData.waitForQuestClear = false;
            cityData.questData = null;
        }
    }

    /// <summary>
    /// クエスト情報を作成して代入
    /// </summary>
    public void CreateQuestData(int cityId)
    {
        // Needs both the master city definition and the player's city entry. On any early return
        // below, the quest and the waiting flag stay as they were.
        CityData cityData = MasterDataManager.Instance.GetCityDataById(cityId);
        UserCityData userCityData = GetUserCityDataById(cityId);
        if (cityData == null || userCityData == null)
        {
            Debug.Log("Invalid City Data or User City Data!!!");
            return;
        }

        UserCityQuestData questData = new UserCityQuestData();

        // The mode is read through IsDevelopmentQuest, so a city at CITY_MAX_LEVEL always gets a
        // normal quest.
        if (IsDevelopmentQuest(cityId)) 
        {
            // Development quests are fixed per city level: every text, amount, exp and reward is
            // copied from the master entry matching the player's city level.
            CityDevelopmentQuestData developmentQuestData = cityData.developmentQuestDataArray.FirstOrDefault(o => o.level == userCityData.level);
            if (developmentQuestData == null)
            {
                Debug.Log("CityDevelopmentQuestData is NULL!!!");
                return;
            }

            questData.itemId = developmentQuestData.itemId;
            questData.itemAmount = developmentQuestData.itemAmount;
            questData.exp = developmentQuestData.exp;
            questData.npcId = developmentQuestData.npcId;
            questData.questStartText = developmentQuestData.startMessage;
            questData.questExplainText = developmentQuestData.explain;
            questData.questClearText = developmentQuestData.clearMessage;
            questData.questFailText = developmentQuestData.failMessage;
            questData.rewardItemIdArray = developmentQuestData.rewardItemIdArray;
            questData.rewardItemAmountArray = developmentQuestData.rewardItemAmountArray;
        }
        else
        {
            CityQuestDetailData questDetailData = cityData.questDataArray.FirstOrDefault(o => o.level == userCityData.level).detailData;
            if (questDetailData == null)
            {
                Debug.Log("CityQuestDetailData is NULL!!!");
                return;
            }

            // ランダムに出す物を決める
            int resultNum = UnityEngine.Random.Range(1, 101);
            int rate = 0;
            // itemArray, itemPercentageArray, npcArray, explainArray and clearMessageArray are
            // read with the same index, so they must be parallel.
            for (int i = 0; i < questDetailData.itemArray.Length; i++)
            {
                rate += questDetailData.itemPercentageArray[i];
                if (resultNum <= rate)
                {
                    questData.itemId = questDetailData.itemArray[i];
                    questData.npcId = questDetailData.npcArray[i];
                    questData.questExplainText = questDetailData.explainArray[i];
                    questData.questClearText = questDetailData.clearMessageArray[i];
                    break;
                }
            }
            // If the percentages sum below the roll, no item is picked and itemId keeps 0, which
            // aborts quest creation.
            if (questData.itemId == 0)
            {
                Debug.Log("Invalid Item Id!!!");
                return;
            }

            int mapId = cityData.mapId; // どのマップの街か

            ItemData itemData = MasterDataManager.Instance.GetItemData(questData.itemId); // どのアイテータイプなのか

            // If the item is missing from master data, amount and exp are not set here, but the
            // quest is still saved.
            if (itemData != null)
            {
                // The amount range comes from the item's rarity, and the map id selects one of
                // three size bands within it.
                ItemAmountData tmpAmountData = MasterDataManager.Instance.GetQuestItemAmountData(itemData.rarity);
                int minValue = 0;
                int maxValue = 0;

                // Maps 1 to 4 use the normal range, 5 to 8 the large range and 9 to 12 the mega
                // range; any other map id leaves both bounds at 0.
                switch (mapId) 
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        minValue = tmpAmountData.normalMin;
                        maxValue = tmpAmountData.normalMax;
                        break;
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        minValue = tmpAmountData.largeMin;
                        maxValue = tmpAmountData.largeMax;
                        break;
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                        minValue = tmpAmountData.megaMin;
                        maxValue = tmpAmountData.megaMax;
                        break;
                    default:
                        break;
                }

                // A bound of 0, from an unknown map or a master row with 0, aborts the quest, so
                // ranges must start at 1 or more.
                if (minValue == 0 || maxValue == 0)
                {
                    Debug.LogError("Invalid min and max value");
                    return;
                }

                // Adding 1 makes the upper bound inclusive: normalMin 3 and normalMax 5 give 3, 4
                // or 5.
                questData.itemAmount = UnityEngine.Random.Range(minValue, maxValue + 1);

                // Exp scales with amount and rarity: 4 common items give 4 exp, and 4 rare items
                // give 4 × CITY_QUEST_EXP_RARE.
                switch (itemData.rarity)
                {
                    case ItemRarity.Common:
                        questData.exp = questData.itemAmount;
                        break;
                    case ItemRarity.Rare:
                        questData.exp = questData.itemAmount * GameSettings.CITY_QUEST_EXP_RARE;
                        break;
                    case ItemRarity.SuperRare:
                        questData.exp = questData.itemAmount * GameSettings.CITY_QUEST_EXP_SUPER_RARE;
                        break;
                }
            }

            // Normal quests have no start or fail text and no reward unless the city is at max
            // level.
            questData.questStartText = string.Empty;
            questData.questFailText = string.Empty;
            questData.rewardItemIdArray = null;
            questData.rewardItemAmountArray = null;

            if (userCityData.level == GameSettings.CITY_MAX_LEVEL)
            {
                // At max level each normal quest rewards exactly one battery pack.
                questData.rewardItemIdArray = new int[] { GameSettings.BATTERY_PACK_ID };
                questData.rewardItemAmountArray = new int[] { 1 };
            }
        }

        // 初期化しているのでクエスト終了待ちフラグをtrueにする
        UpdateWaitForQuestClearFlag(cityId, true);

        // 計算したので結果を保存する
        userCityData.questData = questData;
    }
    #endregion
    #endregion
    #region 遺跡の情報の更新処理
    /// <summary>
    /// 遺跡の情報を更新
    /// </summary>
    public void SetUserRuinData(UserRuinData newUserRuinData)
    {
        // Same rule as for cities: an existing ruin entry is kept, and the new object is dropped.
        if (!ExistUserRuinData(newUserRuinData.ruinId))
        {
            userData.userRuinDataList.Add(newUserRuinData);
        }
    }

    /// <summary>
    /// 遺跡調査終了待ちフラグを更新
    /// </summary>
    public void UpdateWaitForDiggingFlag(int ruinId, bool value)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData != null)
        {
            ruinData.waitForDigging = value;
        }
    }

    /// <summary>
    /// 遺跡のレベルを上げる
    /// </summary>
    public void MakeRuinLevelup(int ruinId)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData != null)
        {
            // Mirrors MakeCityLevelup: the dig count goes back to 0, the cooldown restarts at
            // RUIN_COOL_TIME minutes, and the waiting flag is cleared.
            ruinData.level++;

            // レベルアップしたので、一旦調査回数をリセットさせておく
            ruinData.digCount = 0;

            // レベルアップしたので、調査開始状態に戻す
            ruinData.digTime = DateTime.Now.AddMinutes(GameSettings.RUIN_COOL_TIME).ToString();

            // レベルアップ処理を行うこと自体は調査終了のリセットに当たるので、終了待ちフラグをfalseにする
            ruinData.waitForDigging = false;
        }
    }

    /// <summary>
    /// 遺跡を調査するときの処理
    /// </summary>
    public void DigRuin(int ruinId)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData != null)
        {
            // Each dig adds one to the count and restarts the cooldown. The items come from
            // GetRuinDigResultItemList, which changes no state.
            ruinData.digCount++;
            ruinData.digTime = DateTime.Now.AddMinutes(GameSettings.RUIN_COOL_TIME).ToString();
            ruinData.waitForDigging = false;
        }
    }

    /// <summary>
    /// 遺跡から獲得できるアイテムリストを返す
    /// </summary>
    public List<int> GetRuinDigResultItemList(int ruinId)
    {
        UserRuinData ruinData = GetUserRuinDataById(ruinId);
        if (ruinData == null)
        {
            Debug.Log("UserRuinData is NULL!!!");
            return null;
        }

        // 製法として必ずレベル毎に獲得できアイテムがある
        // ベースは５個
        int baseRuinItemCount = 5;

        // ランダムに個数を決める計算
        int resultNum = 0;
        // The float overload of Random.Range includes both ends, so the roll is 0 to 100
        // inclusive. Bucket i yields 5 + i draws: weights 40, 35, 25 with a roll of 60 reach 75 at
        // i = 1, giving 6 draws. A roll above the total leaves resultNum at 0 and returns an empty
        // list.
        float percentage = UnityEngine.Random.Range(0f, 100f);
        float rate = 0f;
        float[] arrayOfCountPercentage = GameSettings.RUIN_DIG_ITEM_AMOUNT_PERCENTAGE_ARRAY;
        for (int i = 0; i < arrayOfCountPercentage.Length; i++)
        {
            rate += arrayOfCountPercentage[i];
            if (percentage <= rate)
            {
                resultNum = i + baseRuinItemCount;
                break;
            }
        }

        // ランダムに出す物を決める計算
        // 遺跡ごとにアイテムラインナップを決める
        int[] ruinItemArray = MasterDataManager.Instance.GetRuinItemArray(ruinId);
        if (ruinItemArray == null || ruinItemArray.Length == 0)
        {
            Debug.LogError("Invalid Ruin Item Array!!!");
            return null;
        }

        int[] resultIdArray = null;
        float[] resultPercentageArray = null;
        // At ruin level n the lineup holds the first n ruin items plus money, and level 4 adds the
        // battery pack. ruinItemArray therefore needs at least min(level, 3) entries, and levels
        // outside 1 to 4 return null.
        switch (ruinData.level)
        {
            case 1:
                {
                    resultIdArray = new int[] { ruinItemArray[0], GameSettings.MONEY_ID };
                    // Each percentage array is indexed alongside resultIdArray, so its length must
                    // match the lineup for its level.
                    resultPercentageArray = GameSettings.RUIN_DIG_ITEM_PERCENTAGE_ARRAY_1;
                }
                break;
            case 2:
                {
                    resultIdArray = new int[] { ruinItemArray[0], ruinItemArray[1], GameSettings.MONEY_ID };
                    resultPercentageArray = GameSettings.RUIN_DIG_ITEM_PERCENTAGE_ARRAY_2;
                }
                break;
            case 3:
                {
                    resultIdArray = new int[] { ruinItemArray[0], ruinItemArray[1], ruinItemArray[2], GameSettings.MONEY_ID };
                    resultPercentageArray = GameSettings.RUIN_DIG_ITEM_PERCENTAGE_ARRAY_3;
                }
                break;
            case 4:
                {
                    resultIdArray = new int[] { ruinItemArray[0], ruinItemArray[1], ruinItemArray[2], GameSettings.MONEY_ID, GameSettings.BATTERY_PACK_ID };
                    resultPercentageArray = GameSettings.RUIN_DIG_ITEM_PERCENTAGE_ARRAY_4;
                }
                break;
            default:
                break;
        }

        if (resultIdArray == null)
        {
            Debug.LogError("Invalid Item Array!!!");
            return null;
        }

        // 個数分のアイテム結果を出力する
        List<int> resultList = new List<int>();
        // Each draw is independent, so the same id can appear several times. A draw whose roll
        // exceeds the summed percentages adds nothing, so the list can be shorter than resultNum.
        for (int i = 0; i < resultNum; i++)
        {
            percentage = UnityEngine.Random.Range(0f, 100f);
            rate = 0f;
            for (int j = 0; j < resultIdArray.Length; j++)
            {
                rate += resultPercentageArray[j];
                if (percentage <= rate)
                {
                    resultList.Add(resultIdArray[j]);
                    break;
                }
            }
        }

        // Only the ids are returned; this method does not add them to the inventory.
        return resultList;
    }
    #endregion
    #region 商品の情報の更新処理
    /// <summary>
    /// 商品の情報を更新
    /// </summary>
    public void SetUserProductData(UserProductData newUserProductData)
    {
        // Same rule as for cities and ruins: an existing product entry is kept, and the new object
        // is dropped.
        if (!ExistUserProductData(newUserProductData.productId))
        {
            userData.userProductDataList.Add(newUserProductData);
        }
    }

    /// <summary>
    /// 商品が一度でも訪れたかのフラグを更新
    /// </summary>
    public void UpdateAlreadyAppearFlagOfProduct(int productId)
    {
        UserProductData productData = GetUserProductDataById(productId);
        if (productData != null)
        {
            productData.alreadyAppear = true;
        }
    }

    /// <summary>
    /// 商品受け取り終了待ちフラグを更新
    /// </summary>
    public void UpdateWaitForGetFlag(int productId, bool value)
    {
        UserProductData productData = GetUserProductDataById(productId);
        if (productData != null)
        {
            productData.waitForGet = value;

            // もし売却済みになった場合は、次の販売が可能になるまでの時間を取得して、再売却カウントを開始しておく
            if (value == false)
            {
                // Setting false schedules the next availability at now plus the master product
                // time in minutes, and a time of 0 or less clears it to null. Setting true leaves
                // productTime unchanged.
                double productTime = MasterDataManager.Instance.GetProductTimeById(productData.productId);
                if (productTime > 0)
                {
                    productData.productTime = DateTime.Now.AddMinutes(productTime).ToString();
                }
                else
                {
                    productData.productTime = null;
                }
            }
        }
    }
    #endregion
    #region 自動販売機の情報の更新処理
    /// <summary>
    /// 自動販売機の出現フラグを更新
    /// </summary>
    public void UpdateAlreadyAppearFlagOfVendingMachine(bool value)
    {
        userData.userVendingMachineData.alreadyAppear = value;
        // Appearing clears appearTime, while hiding schedules the next appearance
        // VENDING_MACHINE_DELAY minutes from now.
        userData.userVendingMachineData.appearTime = value ? null : DateTime.Now.AddMinutes(GameSettings.VENDING_MACHINE_DELAY).ToString();
    }

    /// <summary>
    /// 自販機の情報を作成
    /// </summary>
    public void CreateVendingMachineData()
    {
        // 出現マップをランダムに抽選
        int appearMapId = 0;
        while (true)
        {
            // Picks a map from 1 to the latest opened id inclusive, retrying until it differs from
            // the current one. With latest 3 and current 2, it keeps rolling until 1 or 3. With
            // only map 1 the retry is skipped. Every id up to the latest is a candidate, whether
            // or not it has an entry.
            appearMapId = UnityEngine.Random.Range(1, GetLatestMapId() + 1);
            if (appearMapId != userData.userVendingMachineData.currentMap || GetLatestMapId() == 1)
            {
                userData.userVendingMachineData.currentMap = appearMapId;
                break;
            }
        }

        // 出現位置をランダムに抽選
        Vector2Int positionData = MasterDataManager.Instance.GetRandomPositionOfVendingMachine(appearMapId);
        // x is stored as the column and y as the grid number.
        userData.userVendingMachineData.currentColumnNo = positionData.x;
        userData.userVendingMachineData.currentGridNo = positionData.y;

        // 購入数のパターンをランダムで抽選
        int resultNum = UnityEngine.Random.Range(1, 101);
        // Index i of the weights means i + 1 different items. With weights 50, 30, 20, a roll of
        // 70 stops at index 1 and sells 2 items; a roll above the total sells none.
        int[] countPercentageArray = GameSettings.VENDING_MACHINE_ITEM_KIND_ARRAY;
        int rate = 0;
        int cntOfItem = 0;
        for (int i = 0; i < countPercentageArray.Length; i++)
        {
            rate += countPercentageArray[i];
            if (resultNum <= rate)
            {
                cntOfItem = i + 1;
                break;
            }
        }

        // 出現条件の抽選
        // 候補の数に応じて動的に抽選をできるような計算が組み込まれています
        userData.userVendingMachineData.costDataList.Clear();

        // ToList makes copies, so drawn items can be removed without altering the GameSettings
        // arrays.
        List<int> tmpCandidateItemList = GameSettings.VENDING_MACHINE_ITEM_ARRAY.ToList();
        List<int> tmpValueList = GameSettings.VENDING_MACHINE_ITEM_SELECT_VALUE.ToList();
        int sumValue = 0;
        foreach (int value in tmpValueList)
        {
            sumValue += value;
        }

        // If cntOfItem exceeds the candidates, the extra passes find no item and add nothing.
        for (int i = 0; i < cntOfItem; i++)
        {
            float tmpRate = 0;
            // A weighted draw without replacement: each chosen item's weight leaves the total and
            // the item leaves both lists, so an item is sold at most once. With weights 5, 3, 2
            // (total 10), a roll of 6.5 passes 5 and stops at 8, picking the second item; the next
            // draw uses weights 5, 2 and total 7.
            float resultValue = UnityEngine.Random.Range(0f, (float)sumValue);
            for (int j = 0; j < tmpCandidateItemList.Count; j++)
            {
                tmpRate += tmpValueList[j];
                if (resultValue <= tmpRate)
                {
                    sumValue -= tmpValueList[j];
                    UserVendingMachineCostData costData = new UserVendingMachineCostData(tmpCandidateItemList[j]);
                    userData.userVendingMachineData.costDataList.Add(costData);

                    // リストから今回抽選したリストを削除する
                    tmpCandidateItemList.RemoveAt(j);
                    tmpValueList.RemoveAt(j);
                    break;
                }
            }
        }

        // 条件データにランダムで買うときのアイテムを取得する
        // もし該当アイテムを持ってなかった場合は、お金で買うようにする
        foreach (UserVendingMachineCostData data in userData.userVendingMachineData.costDataList)
        {
            int costItemId = GameSettings.MONEY_ID;
            float[] costRange = GameSettings.VENDING_MACHINE_COST_MONEY;

            // The payment item is picked uniformly from the player's city, ruin and product
            // entries, including ones with amount 0. With none, the cost stays in money with the
            // money range.
            UserItemData[] userItemDataArray = GetUserItemDataArrayForVendingMachineCost();
            if (userItemDataArray.Length > 0)
            {
                int ranNum = UnityEngine.Random.Range(0, userItemDataArray.Length);
                costItemId = userItemDataArray[ranNum].itemId;

                // A rarity outside the three listed keeps the money range while paying with the
                // chosen item.
                switch (MasterDataManager.Instance.GetItemRarity(costItemId))
                {
                    case ItemRarity.Common:
                        costRange = GameSettings.VENDING_MACHINE_COST_COMMON;
                        break;
                    case ItemRarity.Rare:
                        costRange = GameSettings.VENDING_MACHINE_COST_RARE;
                        break;
                    case ItemRarity.SuperRare:
                        costRange = GameSettings.VENDING_MACHINE_COST_SUPER_RARE;
                        break;
                    default:
                        break;
                }
            }
            data.costItemId = costItemId;

            // 購入物によって加算レート変更
            float addRate = 0f;
            // The multiplier depends on the sold item. Any id other than the three bombs and the
            // battery pack keeps 0, which makes the cost range 0 to 0.
            switch (data.soldItemId)
            {
                case GameSettings.BOMB_1_ID:
                    addRate = GameSettings.VENDING_MACHINE_COST_RATE_BOMB_1;
                    break;
                case GameSettings.BOMB_2_ID:
                    addRate = GameSettings.VENDING_MACHINE_COST_RATE_BOMB_2;
                    break;
                case GameSettings.BOMB_3_ID:
                    addRate = GameSettings.VENDING_MACHINE_COST_RATE_BOMB_3;
                    break;
                case GameSettings.BATTERY_PACK_ID:
                    addRate = GameSettings.VENDING_MACHINE_COST_RATE_BATTERY;
                    break;
                default:
                    break;
            }

            float minValue = costRange[0] * addRate;
            float maxValue = costRange[1] * addRate;


            // Rounding away from zero turns 2.5 into 3 rather than 2. Example: range 4 to 10 with
            // rate 1.5 gives 6 and 15, so the cost is drawn from 6 to 15 inclusive.
            double roundMin = Math.Round(minValue, 0, MidpointRounding.AwayFromZero);
            double roundMax = Math.Round(maxValue, 0, MidpointRounding.AwayFromZero);
            int resultValue = UnityEngine.Random.Range((int)roundMin, (int)roundMax + 1);
            // 99以上に設定されてしまったら99までに補正する
            if (resultValue > 99)
            {
                resultValue = 99;
            }

            data.costItemAmount = resultValue;
        }


        // 出現フラグをON
        UpdateAlreadyAppearFlagOfVendingMachine(true);
    }
    #endregion
    #region 前回開催イベント情報の更新処理
    /// <summary>
    /// 前回開催イベントリストを更新
    /// </summary>
    public void UpdatePastEventList(int eventId)
    {
        // 条件：0以下の場合は処理を中断
        if (eventId <= 0)
        {
            return;
        }

        // 前回開催イベントリストに追加
        if (!GetPastEventList().Contains(eventId))
        {
            // Adds through the live list returned by GetPastEventList, so userPastEventList itself
            // changes; each id is kept once.
            GetPastEventList().Add(eventId);
        }
    }
    #endregion
    #region パンドラパーツ情報の更新処理

    /// <summary>
    /// パンドラパーツを所持していなければ、新規データとして作成して情報リストに追加する
    /// </summary>
    private void AddPandoraPartsData(int partsId)
    {
        // 同じパンドラパーツを持っていなければリストに追加
        if (!GetPandoraPartsList().Any(o => o.id == partsId))
        {
            // Parts records are keyed by item id, which is what UpdateUserItemAmount passes as
            // partsId.
            UserPandoraPartsData partsData = new UserPandoraPartsData(partsId);
            userData.userPandoraPartsDataList.Add(partsData);
        }
    }

    /// <summary>
    /// パンドラパーツに新規フラグがついていたら既読化する
    /// </summary>
    public void UpdatePandoraPartsNewFlag(int partsId)
    {
        // 該当するユーザーデータ取得
        UserPandoraPartsData partsData = GetPandoraPartsData(partsId);
        // データが取れたなら既読化処理
        if (partsData != null)
        {
            partsData.isNew = false;
        }
    }
    #endregion
    #region アイテム生成データを扱う処理
    /// <summary>
    /// ユーザーのアイテム作成情報を初期化
    /// </summary>
    public void InitItemCreateData()
    {
        // The reset itself is done by UserItemCreateData.
        userData.userItemCreateData.InitUserItemCreateData();
    }

    /// <summary>
    /// 新規アイテム生成ごとに追加
    /// </summary>
    public void CreateNewItemCreateData(List<int> itemIdList)
    {
        // もし、アイテムが０個だった場合は処理を流さない
        if (itemIdList.Count == 0)
        {
            return;
        }

        // The early return means CreateUserItemCreateData is only called with at least one id.
        userData.userItemCreateData.CreateUserItemCreateData(itemIdList);
    }

    /// <summary>
    /// アイテムを生成した数を変更
    /// </summary>
    public void UpdateCreatedItemCount(int newValue)
    {
        // Changing createdCount alters GetUncheckedCreatedItemCount until
        // UpdateItemCreateUncheckedIndex catches up.
        GetUserItemCreateData().createdCount = newValue;
    }

    /// <summary>
    /// 未確認のアイテム生成数を変更
    /// </summary>
    public void UpdateItemCreateUncheckedIndex()
    {
        GetUserItemCreateData().uncheckedIndex = GetUserItemCreateData().createdCount;
    }
    #endregion
    #region 通知メッセージ情報の更新処理
    /// <summary>
    /// 通知メッセージ追加
    /// </summary>
    public void AddNotificationMessage(string message)
    {
        // Duplicate texts are dropped, so a message is queued at most once at a time; after it is
        // removed it can be queued again.
        if (!userData.notificationMessageList.Contains(message))
        {
            userData.notificationMessageList.Add(message);
        }
    }

    /// <summary>
    /// 現在の通知メッセージを削除してデータをリスト順に一つ戻す
    /// </summary>
    public void RemoveCurrentNotificationMessage()
    {
        if (userData.notificationMessageList.Count > 0)
        {
            userData.notificationMessageList.RemoveAt(0);
        }
    }
    #endregion
    #region プレゼント情報の更新処理
    /// <summary>
    /// 受取済みプレゼントIDリストを更新
    /// </summary>
    public void AddGiftId(int giftId)
    {
        if (!userData.getGiftIdList.Contains(giftId))
        {
            userData.getGiftIdList.Add(giftId);
        }
    }
    #endregion
    #region 広告情報の更新処理
    /// <summary>
    /// 広告有効化時間の更新
    /// </summary>
    public void UpdateAdEnableTime(double addValue)
    {
        // CoolTimeManager is reset first, then the enable time is set to now plus addValue seconds
        // as a culture-formatted string.
        SingletonMonoBehaviour<CoolTimeManager>.Instance.InitAdStatus();
        userData.adEnableTime = DateTime.Now.AddSeconds(addValue).ToString();
    }
    #endregion
    /// <summary>
    /// 新規設計図があるかどうか
    /// </summary>
    public bool ExistNewBlueprint()
    {
        bool ret = false;
        UserItemData[] blueprintArray = GetUserItemDataArrayForBlueprintCheck();
        foreach (var data in blueprintArray)
        {
            // An owned blueprint not yet recorded by AddBlueprint counts as new; the loop stops at
            // the first one.
            if (!userData.userBlueprintList.Contains(data.itemId))
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// セーブデータの読み込み
    /// </summary>
    private void LoadUserSaveData()
    {
        // An empty or missing string means no save exists. A fresh UserData is created and written
        // at once, so storage holds a record from then on.
        string strUserData = SaveDataControl.GetStringData(USER_DATA_KEY);
        if (string.IsNullOrEmpty(strUserData))
        {
            userData = new UserData();
            SaveUserData();
        }
        else
        {
            // Otherwise the stored JSON replaces the in-memory object.
            userData = JsonUtility.FromJson<UserData>(strUserData);
        }
    }

    /// <summary>
    /// ユーザーデータの保存
    /// </summary>
    public void SaveUserData()
    {
        // Serializes the whole object. An empty result is not written, so an existing save is
        // never overwritten with an empty string here.
        string strSaveData = JsonUtility.ToJson(userData);
        if (string.IsNullOrEmpty(strSaveData))
        {
            return;
        }

        SaveDataControl.SetStringData(USER_DATA_KEY, strSaveData);
    }

    /// <summary>
    /// ユーザーデータを削除する
    /// </summary>
    public void DeleteUserData()
    {
        // Writes an empty string instead of removing the key, and LoadUserSaveData treats that as
        // no save on the next load. The in-memory userData is untouched, so a later SaveUserData
        // writes it back.
        SaveDataControl.SetStringData(USER_DATA_KEY, "");
    }
}
