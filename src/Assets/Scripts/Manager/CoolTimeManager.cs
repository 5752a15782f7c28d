using System;
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Generic;

/// <summary>
/// 쿨타임 충전을 담당한다
/// 배터리 충전 쿨타임, 제작소 아이템 제작 쿨타임,
/// 도시 등장 쿨타임, 도시 퀘스트 쿨타임, 유물 발굴 쿨타임, 도감 쿨타임 등
/// </summary>
public class CoolTimeManager : SingletonMonoBehaviour<CoolTimeManager>
{
    //--------------------------
    // variables
    private BaseSceneController sceneController;
    private TileMapManager tileMapManager;

    private List<UserCityData> cityDelayList = new List<UserCityData>();
    private List<UserCityData> cityQuestList = new List<UserCityData>();
    private List<UserRuinData> ruinDigList   = new List<UserRuinData>();

    private List<UserProductData> productDelayList = new List<UserProductData>();
    private List<UserProductData> productWaitList = new List<UserProductData>();

    private bool shouldSave;

    private bool initialize;

    private float autoRecoverTimer;
    private float fullChargeSeconds;

    private UserVendingMachineData vendingMachineData;

    private bool adEnable;

    //--------------------------
    // Api

    /// <summary>
    /// 시작하면서 쿨타임 목록들을 초기화한다
    /// </summary>
    private void Awake()
    {
        // The lists are copies taken here. Register* methods must be called after user data
        // changes, or new entries are never checked.
        InitCityList();
        InitRuinDigList();
        InitProductList();
        InitVendingMachine();
    }

    /// <summary>
    /// 매 프레임 타이머와 쿨다운을 확인한다
    /// </summary>
    private void Update()
    {
        // Any check this frame may set the flag. Saving happens once, at the end of the frame.
        shouldSave = false;

        // 로드되고 시작하자마자 확인
        if (initialize == false)
        {
            initialize = true;

            OnFocus();
        }

        CheckItemCreateProgress();
        CheckBatteryAutoRecover();
        CountCityTimer();
        CountRuinTimer();
        CountProductTime();
        CountVendingMachineTime();
        CheckRewardVideoAdStatus();

        if (shouldSave)
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
    }

    /// <summary>
    /// 다시 화면에 들어오면 흐른 시간만큼 지나있다.
    /// </summary>
    private void OnFocus()
    {
        // 일단 세이브 이전에 체크
        shouldSave = false;

        ForceCheckAll();

        if (shouldSave)
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
    }

    /// <summary>
    /// 화면에서 나가면 치유 시간을 저장
    /// </summary>
    private void OnPause()
    {
        SetPausedTimeForBatteryAutoRecover();
    }

    /// <summary>
    /// 안드로이드에선 눌러서 종료이므로 onApplicationQuit에서도 cash를 해야한다
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause == false)
            OnFocus();
        else
            OnPause();
    }

    /// <summary>
    /// Quitting records the same state as pausing.
    /// </summary>
    public override void OnApplicationQuit()
    {
        base.OnApplicationQuit();
        SetPausedTimeForBatteryAutoRecover();
    }


    public void SetSceneController(BaseSceneController bsc)
    {
        sceneController = bsc;
    }

    public void SetTileMapManager(TileMapManager tmm)
    {
        tileMapManager = tmm;
    }

    /// <summary>
    /// **** DateTime 유틸
    /// timespan으로 계산해준다
    /// </summary>
    public TimeSpan GetDateTimeDiff(string dateTimeString)
    {
        // The result is target minus (now - 1s), so it stays positive while the target is ahead.
        // Example: 10s ahead gives about 11s. Parse uses the current culture, so stored strings
        // must be in that culture's format.
        DateTime NextDateTime = DateTime.Parse(dateTimeString);
        return NextDateTime.Subtract(DateTime.Now.AddSeconds(-1));
    }

    /// <summary>
    /// 현재 있는 시간의 이하인지 비교한다
    /// true면 도착
    /// false면 아직
    /// </summary>
    private bool CompareDateTime(string dateTimeString)
    {
        // An unset time never counts as reached.
        if (string.IsNullOrEmpty(dateTimeString))
        {
            Debug.Log($"It is impossible to compare the date time because the value of 'dateTimeString' is NULL or EMPTY");
            return false;
        }

        DateTime CurrentDateTime = DateTime.Now;
        DateTime NextDateTime = DateTime.Parse(dateTimeString);
        // Inclusive, so reaching exactly the target time counts as arrived.
        return CurrentDateTime.CompareTo(NextDateTime) >= 0;
    }

    /// <summary>
    /// 모든 항목을 터치해본다
    /// </summary>
    private void ForceCheckAll()
    {
        CheckItemCreateProgress();
        ForceCheckBatteryAutoRecover();
        CheckCityDelay();
        CheckCityQuest();
        CheckRuinDig();
        CheckProductDelay();
        CheckProductWait();
        CheckVendingMachineTime();
        CheckRewardVideoAdStatus();
    }

    
    /// <summary>
    /// -1 means no map or id is given.
    /// </summary>
    private void ShowNotification(NotificationType type, int mapId = -1, int id = -1)
    {
        SingletonMonoBehaviour<NotificationManager>.Instance.ShowNotification
        (
            sceneController,
            type,
            mapId,
            id
        );
    }

    #region [[ ==================== ITEM CREATE ==================== ]]

    /// <summary>
    /// 아이템 제작 시간을 체크한다
    /// </summary>
    private void CheckItemCreateProgress()
    {
        UserItemCreateData itemCreateData = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserItemCreateData();

        if (itemCreateData.createdItemIdList == null || itemCreateData.createdItemIdList.Count == 0)
            return;

        // 이미 다 만들어졌다면 패스
        if (itemCreateData.createdCount == GameSettings.NORMAL_CREATE_AMOUNT)
            return;

        TimeSpan diff = GetDateTimeDiff(itemCreateData.startCreateTime);

        // The int cast applies before the negation. Because GetDateTimeDiff shifts now by one
        // second, the +1 makes this the full elapsed seconds. Example: started 125s ago gives 125,
        // and with a 60s duration, 2 items are done.
        int diffSeconds = (int)diff.TotalSeconds * -1 + 1;
        int createdCount = diffSeconds / GameSettings.CREATE_ONE_ITEM_DURATION;

        // 이상치
        if (createdCount > GameSettings.NORMAL_CREATE_AMOUNT)
            createdCount = GameSettings.NORMAL_CREATE_AMOUNT;

        // 값이 달라졌으면 갱신
        if (itemCreateData.createdCount != createdCount)
        {
            shouldSave = true;
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCreatedItemCount(createdCount);
        }
    }

    #endregion

    #region [[ ==================== BATTERY COOLDOWN ==================== ]]

    /// <summary>
    /// 배터리가 가득찬 상태가 아니면 배터리 자동 충전을 카운트한다.
    /// </summary>
    private void CheckBatteryAutoRecover()
    {
        // [혹시 모를 상황에 대응] 이미 배터리가 가득차있는 경우는 자동 충전 카운트 하지 않는다
        if (SingletonMonoBehaviour<UserDataManager>.Instance.IsBatteryFull())
        {
            // With a full battery, both counters reset, so counting starts from zero when the
            // battery next drops.
            autoRecoverTimer = 0;
            fullChargeSeconds = 0;
            return;
        }

        // 배터리가 가득차 있지 않으면 자동 충전 카운트 시작
        autoRecoverTimer += Time.deltaTime;

        // Counts down only while positive. On the last frame it can end slightly below zero.
        if (fullChargeSeconds > 0)
            fullChargeSeconds -= Time.deltaTime;

        // 일정 시간 지나면 자동으로 충전
        if (autoRecoverTimer >= SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverDuration())
        {
            shouldSave = true;
            // The timer resets to 0 instead of subtracting the duration, so any overshoot from the
            // frame is dropped.
            autoRecoverTimer = 0;
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCurrentBattery(1);
        }
    }

    /// <summary>
    /// OnPause되는 시점에 로컬 시간을 기준으로 기록해서 나중에 계산한다
    /// </summary>
    private void SetPausedTimeForBatteryAutoRecover()
    {
        SingletonMonoBehaviour<UserDataManager>.Instance.SetBatteryRecoverPausedTime(autoRecoverTimer);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
        // Saved and flushed before the counters are cleared. On resume,
        // ForceCheckBatteryAutoRecover rebuilds them from elapsed time.
        SaveDataControl.Flush();

        autoRecoverTimer = 0;
        fullChargeSeconds = 0;
    }

    /// <summary>
    /// 배터리 회복 슬롯에서 배터리를 강제로 체크해서 값을 얻는다
    /// </summary>
    private void ForceCheckBatteryAutoRecover()
    {
        // valid check
        if (SingletonMonoBehaviour<UserDataManager>.Instance.IsBatteryFull())
            return;

        string pausedTime = SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverPausedTime();

        // 처음에만 배터리를 세팅한다
        if (string.IsNullOrEmpty(pausedTime))
            pausedTime = DateTime.Now.ToString();

        // 현재 시간 - 꺼졌을 때 시간 를 해서 시간차이를 계산
        TimeSpan diff = GetDateTimeDiff(pausedTime);

        // 시간이 흐른 만큼 배터리 충전
        int diffSeconds = (int)diff.TotalSeconds * -1;
        // diffSeconds is one second less than the time since pausedTime. Example: 250s elapsed
        // with a 60s duration gives 249, which is 4 batteries plus 9s carried into
        // autoRecoverTimer.
        int newBattery = diffSeconds / SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverDuration();

        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCurrentBattery(newBattery);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        // 만에 하나 한번에 full 충전이 되버렸다면 return
        if (SingletonMonoBehaviour<UserDataManager>.Instance.IsBatteryFull())
            return;

        // 시간이 흐른 만큼 배터리 자동 충전 카운트에 보정치를 해준다
        autoRecoverTimer += diffSeconds % SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverDuration();

        // valid check
        int fullChargeDiff = SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery()
                             - SingletonMonoBehaviour<UserDataManager>.Instance.GetCurrentBattery();

        if (newBattery == 0)
            AddFullChargeTime(fullChargeDiff);

        fullChargeSeconds -= diffSeconds % SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverDuration();
    }

    /// <summary>
    /// 충전시간을 추가한다. 광고행동으로 배터리 + 할 때 사용한다
    /// </summary>
    public void AddFullChargeTime(int batteryDiff)
    {
        // 한개 채우는데 필요한 시간
        int duration = SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverDuration();

        // 배터리를 충전하는데 필요한 시간
        int chargeTimeDiff = batteryDiff * duration;

        // 배터리를 충전하는데 필요한 시간 추가
        fullChargeSeconds += chargeTimeDiff;
    }

    /// <summary>
    /// 충전시간을 보정해준다. 광고행동으로 배터리 + 할 때 사용한다
    /// batteryDiff가 0보다 클 때 사용해야 한다
    /// 하나도 못 채우고 2개를 채우고, 만땅 시간이 보정되어야 한다
    /// </summary>
    public void UpdateFullChargeTime(int batteryDiff)
    {
        int duration = SingletonMonoBehaviour<UserDataManager>.Instance.GetBatteryRecoverDuration();
        int chargeTimeDiff = batteryDiff * duration;
        // Replaces rather than adds, subtracting progress toward the next battery. Example: 2
        // missing, 60s each, 15s already counted gives 105.
        fullChargeSeconds = chargeTimeDiff - autoRecoverTimer;
    }

    public float GetFullChargeTime()
    {
        return fullChargeSeconds;
    }

    #endregion

    #region [[ ==================== CITY COOLDOWN ==================== ]]

    /// <summary>
    /// 외부에서 도시 새로 닿았을 때 수행하는 함수
    /// </summary>
    public void RegisterCityDelay()
    {
        InitCityList();
    }

    /// <summary>
    /// cityDelayList에 도시데이터를 넣는다
    /// GameSettings.FIRST_APPEAR_DELAY_DURATION초 + CITY_DATA DurationOfTime
    /// 목록을 refresh한다
    /// </summary>
    public void InitCityList()
    {
        // Rebuilt from user data: cities not yet shown wait for their appear time, and shown ones
        // wait for their quest time.
        cityDelayList.Clear();
        cityQuestList.Clear();

        List<UserCityData> userList = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserCityDataList();
        foreach (UserCityData userCityData in userList)
        {
            if (userCityData.alreadyAppear == false)
                cityDelayList.Add(userCityData);
            else
                cityQuestList.Add(userCityData);
        }
    }

    /// <summary>
    /// 시간을 카운트한다
    /// cityDelayList + cityQuestList
    /// </summary>
    private void CountCityTimer()
    {
        // 도시 등장까지 기다리는 시간을 카운트
        if (cityDelayList.Count > 0)
            CheckCityDelay();

        // 도시 퀘스트 생성까지 기다리는 시간을 카운트
        if (cityQuestList.Count > 0)
            CheckCityQuest();
    }

    /// <summary>
    /// 도시 등장까지 남은 시간을 체크
    /// 1. 도시 등장 대기
    /// CompareDateTime이 true라면 대기시간 혹은 퀘스트 시간이 얼마남지 않았거나 넘어선 것을 증명
    /// </summary>
    private void CheckCityDelay()
    {
        // 지정된 시간이 지난 도시를 찾는다
        foreach (UserCityData userCityData in cityDelayList)
        {
            // The list is rebuilt only after this loop, because InitCityList clears cityDelayList
            // and the foreach would fail if the list changed under it.
            if (CompareDateTime(userCityData.appearTime))
            {
                shouldSave = true;

                // 1. 도시 등장 시간 카운트 완료
                SingletonMonoBehaviour<UserDataManager>.Instance.UpdateAlreadyAppearFlagOfCity(userCityData.cityId);

                // 2. 해당 도시의 컨텐츠 제공 아이템 해금(유저 기본템)
                // 먼저 id array를 가져온다
                int[] itemIdArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetCityItemArray(userCityData.cityId);
                // Only the first item of the city's array is updated, with amount 0.
                if (itemIdArray != null && itemIdArray.Length > 0)
                {
                    int itemId = itemIdArray[0];
                    SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(itemId, 0);
                }

                // 3. 컨텐츠 오브젝트 출현
                int mapId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapIdByCityId(userCityData.cityId);
                // The object is placed only when the city belongs to the map currently loaded.
                if (tileMapManager != null && mapId == tileMapManager.GetMapId())
                {
                    tileMapManager.SetCityObjectBaseAppear(userCityData.objectBaseOwnerGridNo, userCityData.objectBaseOwnerColumnNo);

                    // 튜토리얼에서는 패스
                    if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_CITY_EVENT) == false)
                        break;
                }

                // 4. 푸시 예약 등록
                // 튜토리얼의 첫번째 섬에서는 푸쉬를 등록하지 않는다
                if (userCityData.cityId != GameSettings.AREA6_EVENT_CITY_ID)
                    this.ShowNotification(NotificationType.CityAppear, mapId, userCityData.cityId);

                // AREA1_EVENT_CITY_ID also sends the two create notifications.
                if (userCityData.cityId == GameSettings.AREA1_EVENT_CITY_ID)
                {
                    this.ShowNotification(NotificationType.EnablePartsCreate);
                    this.ShowNotification(NotificationType.EnableItemCreate);
                }
            }
        }

        // 튜토리얼을 통과했다면 (도시에 재등장) 새롭게 쿨타임이 설정되니까 
        // 변경된 데이터 구조를 반영해주기 위해 리스트 재설정
        if (shouldSave && SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_CITY_EVENT))
            InitCityList();
    }

    /// <summary>
    /// 등장한 도시의 퀘스트 출현 가능을 확인
    /// </summary>
    private void CheckCityQuest()
    {
        foreach (UserCityData userCityData in cityQuestList)
        {
            bool isQuestAppear = false;

            // A quest already waiting to be cleared keeps its icon on without checking the time
            // again.
            if (userCityData.waitForQuestClear)
            {
                isQuestAppear = true;
            }
            else
            {
                if (CompareDateTime(userCityData.questTime))
                {
                    shouldSave = true;

                    // 도시 퀘스트 시간 카운트 완료
                    SingletonMonoBehaviour<UserDataManager>.Instance.CreateQuestData(userCityData.cityId);

                    isQuestAppear = true;
                }
            }

            // 편의성을 위해 실시간으로 찾지 말고 가능한 퀘스트가 있을 때마다 해당 오브젝트의 RebirthObject의 이미지를 스위치 시켜준다
            if (tileMapManager != null)
            {
                int mapId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapIdByCityId(userCityData.cityId);
                if (mapId == tileMapManager.GetMapId())
                    tileMapManager.SwitchRebirthObjectIcon(tileMapManager
                        .GetObjectTileController(userCityData.objectBaseOwnerGridNo, userCityData.objectBaseOwnerColumnNo), isQuestAppear);
            }
        }
    }

    #endregion

    #region [[ ==================== RUIN COOLDOWN ==================== ]]
    /// <summary>
    /// 새로운 유물이 등장했을 때 수행하는 함수
    /// </summary>
    public void RegisterRuinDig()
    {
        InitRuinDigList();
    }

    /// <summary>
    /// 유물 발굴 리스트를 업데이트한다
    /// 모든 유물 데이터가 목록에 들어온다
    /// </summary>
    private void InitRuinDigList()
    {
        ruinDigList.Clear();
        List<UserRuinData> userList = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserRuinDataList();
        foreach (UserRuinData userRuinData in userList)
            ruinDigList.Add(userRuinData);
    }

    /// <summary>
    /// 시간을 카운트한다
    /// ruinDigList
    /// </summary>
    private void CountRuinTimer()
    {
        if (ruinDigList.Count > 0)
            CheckRuinDig();
    }

    private void CheckRuinDig()
    {
        foreach (UserRuinData userRuinData in ruinDigList)
        {
            bool waitForDig = false;

            // A ruin already waiting for digging keeps its icon on without checking the time
            // again.
            if (userRuinData.waitForDigging)
            {
                waitForDig = true;
            }
            else
            {
                if (CompareDateTime(userRuinData.digTime))
                {
                    shouldSave = true;
                    SingletonMonoBehaviour<UserDataManager>.Instance.UpdateWaitForDiggingFlag(userRuinData.ruinId, true);

                    waitForDig = true;
                }
            }

            if (tileMapManager != null)
            {
                int mapId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapIdByRuinId(userRuinData.ruinId);
                if (mapId == tileMapManager.GetMapId())
                    tileMapManager.SwitchRebirthObjectIcon(tileMapManager
                        .GetObjectTileController(userRuinData.objectBaseOwnerGridNo, userRuinData.objectBaseOwnerColumnNo), waitForDig);
            }
        }
    }

    #endregion

    #region [[ ==================== PRODUCT COOLDOWN ==================== ]]

    /// <summary>
    /// 외부에서 도감 등록했을 때 수행하는 함수
    /// </summary>
    public void RegisterProductDelay()
    {
        InitProductList();
    }

    /// <summary>
    /// productDelayList에 도감데이터를 넣는다
    /// 목록을 refresh한다
    /// </summary>
    private void InitProductList()
    {
        productDelayList.Clear();
        productWaitList.Clear();

        List<UserProductData> userList = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserProductDataList();
        foreach (UserProductData userProductData in userList)
        {
            if (userProductData.alreadyAppear == false)
                productDelayList.Add(userProductData);
            else
                productWaitList.Add(userProductData);
        }
    }

    /// <summary>
    /// 시간을 카운트한다
    /// productDelayList + productWaitList
    /// </summary>
    private void CountProductTime()
    {
        // 도감 등장까지 기다리는 시간을 카운트
        if (productDelayList.Count > 0)
            CheckProductDelay();

        // 도감 생산까지 기다리는 시간을 카운트
        if (productWaitList.Count > 0)
            CheckProductWait();
    }

    /// <summary>
    /// 도감 등장까지 남은 시간을 체크
    /// </summary>
    private void CheckProductDelay()
    {
        // 지정된 시간이 지난 도감을 찾는다
        foreach (UserProductData userProductData in productDelayList)
        {
            if (CompareDateTime(userProductData.appearTime))
            {
                shouldSave = true;

                // 1. 도감 등장 시간 카운트 완료
                SingletonMonoBehaviour<UserDataManager>.Instance.UpdateAlreadyAppearFlagOfProduct(userProductData.productId);

                // 2. 컨텐츠 오브젝트 출현
                if (tileMapManager != null)
                {
                    int mapId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapIdByProductId(userProductData.productId);
                    if (mapId == tileMapManager.GetMapId())
                        tileMapManager.SetProductObjectBaseAppear(userProductData.objectBaseOwnerGridNo, userProductData.objectBaseOwnerColumnNo);
                }

                // 푸시 알림 고려 X
            }
        }

        // Rebuilt after the loop for the same reason as the city list; appeared products move to
        // productWaitList.
        if (shouldSave)
            InitProductList();
    }

    /// <summary>
    /// 등장한 도감의 생산 완료를 확인
    /// </summary>
    private void CheckProductWait()
    {
        foreach (UserProductData userProductData in productWaitList)
        {
            // 재생산은 productTime이 없다. 본다를 이유가 없음.
            if (string.IsNullOrEmpty(userProductData.productTime))
                continue;

            bool waitForGet = false;

            if (userProductData.waitForGet)
            {
                waitForGet = true;
            }
            else
            {
                if (CompareDateTime(userProductData.productTime))
                {
                    shouldSave = true;
                    SingletonMonoBehaviour<UserDataManager>.Instance.UpdateWaitForGetFlag(userProductData.productId, true);

                    waitForGet = true;
                }
            }

            if (tileMapManager != null)
            {
                int mapId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapIdByProductId(userProductData.productId);
                if (mapId == tileMapManager.GetMapId())
                    tileMapManager.SwitchRebirthObjectIcon(tileMapManager
                        .GetObjectTileController(userProductData.objectBaseOwnerGridNo, userProductData.objectBaseOwnerColumnNo), waitForGet, userProductData.productId);
            }
        }
    }

    #endregion

    #region [[ ==================== VENDING MACHINE ==================== ]]

    private void InitVendingMachine()
    {
        vendingMachineData = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserVendingMachineData();
    }


    private void CountVendingMachineTime()
    {
        CheckVendingMachineTime();
    }

    private void CheckVendingMachineTime()
    {
        // The appear time is checked only while the machine is registered, not yet shown, and has
        // a time set.
        if (vendingMachineData == null      // 등록되지 않았거나
            || vendingMachineData.alreadyAppear     // 이미 등장했거나
            || string.IsNullOrEmpty(vendingMachineData.appearTime))     // 값이 없거나 => 튜토리얼 단계에도
            return;
        
        if (CompareDateTime(vendingMachineData.appearTime))
        {
            shouldSave = true;

            // 1. 자판기 등장 시간 카운트 완료
            SingletonMonoBehaviour<UserDataManager>.Instance.CreateVendingMachineData();

            // 2. 컨텐츠 오브젝트 출현
            if (tileMapManager != null && vendingMachineData.currentMap == tileMapManager.GetMapId())
                tileMapManager.ShowVendingMachine();

            // The notification is sent whatever map is loaded.
            this.ShowNotification(NotificationType.VendingMachineAppear);
        }
    }

    #endregion

    #region [[ ==================== REWARD VIDEO ==================== ]]

    public bool AdEnable
    {
        get
        {
            return adEnable;
        }
    }

    public void InitAdStatus()
    {
        adEnable = false;
    }

    private void CheckRewardVideoAdStatus()
    {
        // 활성화되었으면 굳이 확인할 필요 없다
        if (adEnable)
            return;
        string adEnableTime = SingletonMonoBehaviour<UserDataManager>.Instance.GetAdEnableTime();
        adEnable = CompareDateTime(adEnableTime);
    }

    #endregion
}
