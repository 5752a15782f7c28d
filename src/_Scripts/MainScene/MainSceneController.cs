/*
 * Runs one map's play screen. Awake loads the current map and builds a finite-state machine with
 * play, bomb, menu, event, clear and level-up states, and each tile tap goes to whichever state is
 * current. Handlers for rubble, cities, ruins, kiosks, treasures, vending machines and Pandora
 * parts change UserDataManager values, save, spawn pooled effects and open uiController popups,
 * passing private methods as the popup callbacks. Most callbacks end in ReturnToGamePlayState,
 * which re-enables scroll and zoom and sends the machine back to GamePlay. Level-up data waits in
 * fields until a menu popup closes, and ad reward data waits until the reward ad closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Fsm;
using UniFramework.Generic;

public class MainSceneController : BaseMainSceneController
{
    public GameUIController uiController;
    public ScrollRect scrollView;
    public GameObject loadingIndicator;

    // [bomb mode]
    [HideInInspector]
    public int bombId;
    /// <summary>
    /// Tiles marked during bomb mode. SetBombTargetList keeps each tile at most once, and
    /// CancelBombMode hides their icons and empties the list.
    /// </summary>
    [HideInInspector]
    public List<BaseObjectTileController> bombTargetList = new List<BaseObjectTileController>();
    /// <summary>
    /// Counters raised one at a time by SetSingleBombTargetCount and SetConnectedBombTargetCount.
    /// CancelBombMode resets both to 0.
    /// </summary>
    [HideInInspector]
    public int singleBombTargetCount;
    [HideInInspector]
    public int connectedBombTargetCount;

    /// <summary>
    /// Pending level-up data. LevelUp fills these fields, OnEnterLevelUpState reads them and
    /// OnEndLevelUpState clears them. While levelUp is true, every menu-popup close asks for the
    /// LevelUp state again.
    /// </summary>
    private bool levelUp;
    private int oldLevelValue;
    private int newLevelValue;
    private int[] rewardItemArray;
    private int[] rewardAmountArray;

    /// <summary>
    /// Pooled effect handles kept from spawn until the matching popup closes, so the close handlers
    /// can despawn the same instance. They are set to null once despawned.
    /// </summary>
    private Transform treasureEffect;
    private Transform vendingMachineEffect;
    
    /// <summary>
    /// Set only in Awake, and only when the network was reachable at that moment. If it stays
    /// false, CheckAdButtonVisibleCondition keeps the ad button hidden for the whole scene, even if
    /// the network comes back later.
    /// </summary>
    private bool initAdService;
    /// <summary>
    /// Reward details stored by OnGetReward. OnCloseRewardAd shows them in a popup only once,
    /// because it resets getReward first.
    /// </summary>
    private bool getReward;
    private int rewardId;
    private int rewardAmount;

    protected override void Awake()
    {
        // mapId must be set first, because GetMapId is passed to InitGameEvent and used by
        // everything after it in Awake.
        mapId = SingletonMonoBehaviour<UserDataManager>.Instance.GetCurrentMapId();

        // If there is a network connection, initialize AdMob.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            SingletonMonoBehaviour<AdManager>.Instance.InitAdService();
            initAdService = true;
        }

        SingletonMonoBehaviour<GameEventManager>.Instance.InitGameEvent(this, GetMapId(), uiController.eventParent);

        // The map data is loaded before tileMapManager is handed to CoolTimeManager. InitFSM runs
        // last, after base.Awake, so the states start only after the map and managers are set up.
        tileMapManager.InitializeAndLoadMapData(this, false);

        SingletonMonoBehaviour<CoolTimeManager>.Instance.SetTileMapManager(tileMapManager);

        base.Awake();

        InitFSM();
    }

    protected override void Start()
    {
        base.Start();

        SingletonMonoBehaviour<EffectPoolManager>.Instance.InitGameEffectPool(tileMapManager.transform);

        // The default map position is set before CheckEventCondition runs. For map 1's first start
        // event, that method overwrites this position and the zoom.
        gridLayoutGroup.transform.localPosition = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapDefaultPosition(GetMapId());

        bombId = 0;
        bombTargetList.Clear();

        CheckEventCondition();

        SingletonMonoBehaviour<SoundManager>.Instance.PlayGameBGM(mapId, true);
    }

    protected override void Update()
    {
        base.Update();

        // Recomputed every frame, so the button reacts at once to network loss and to entering or
        // leaving either bomb state.
        var isVisible = CheckAdButtonVisibleCondition();
        uiController.SetAdButtonVisibility(isVisible);

        if (isVisible)
        {
            uiController.SetAdButtonStatus(SingletonMonoBehaviour<CoolTimeManager>.Instance.AdEnable);
        }
    }

    public override int GetMapId()
    {
        return mapId;
    }

    private void InitFSM()
    {
        // Each state is registered under its GameState name as a string. Every SendEvent call in
        // this class uses the same ToString names, so a renamed enum member stays consistent on
        // both sides.
        fsm = new FSMSystem(this);
        var gamePlayState = new GamePlayState();
        var bombAreaState = new BombAreaState();
        var useBombState = new UseBombState();
        var objectBaseMenuState = new ObjectBaseMenuState();
        var eventState = new EventState();
        var clearState = new ClearState();
        var levelUpState = new LevelUpState();
        fsm.AddState(gamePlayState, GameState.GamePlay.ToString());
        fsm.AddState(bombAreaState, GameState.BombArea.ToString());
        fsm.AddState(useBombState, GameState.UseBomb.ToString());
        fsm.AddState(objectBaseMenuState, GameState.ObjectBaseMenu.ToString());
        fsm.AddState(eventState, GameState.Event.ToString());
        fsm.AddState(clearState, GameState.Clear.ToString());
        fsm.AddState(levelUpState, GameState.LevelUp.ToString());
        fsm.Build();
        fsm.Play();
    }

    /// <summary>
    /// This is the common exit from menus, popups, events and bomb mode. Scroll and zoom are turned
    /// back on before the machine switches, undoing DisableScrollAndZoom.
    /// </summary>
    private void ReturnToGamePlayState()
    {
        EnableScrollAndZoom();
        fsm.SendEvent(GameState.GamePlay.ToString());
    }

    private void EnableScrollAndZoom()
    {
        pinchScalingManager.enabled = true;
        scrollView.enabled = true;
    }

    public void DisableScrollAndZoom()
    {
        this.pinchScalingManager.enabled = false;
        this.scrollView.enabled = false;
    }

    // Map object tap
    public override void OnClickObjectTile(BaseObjectTileController objectTile)
    {
        // The tap is forwarded to the current state. If the current state is not a BaseState, the
        // cast gives null and the tap is ignored.
        BaseState state = fsm.CurrentState as BaseState;
        state?.OnClickObjectTile(objectTile);
    }

    // Clean objects (rubble, cave)
    public void DoActionOfConnectedTiles(BaseObjectTileController ownerTile)
    {
        // Leaves unless the owner itself is Breakable or at least one of its sub-objects is. For
        // example, a plain owner with one Breakable sub-object still goes on.
        if (ownerTile.TileType != TileType.Breakable
            && !ownerTile.GetSubObjectList().Any(o => o.TileType == TileType.Breakable))
        {
            return;
        }

        var rubbleData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetRubbleData(GetMapId(), ownerTile.ObjectId);
        // IsEnableToClean shows its own popup when it refuses. In that case nothing is cleaned and
        // no user data changes.
        if (IsEnableToClean(rubbleData))
        {
            // The list is the sub-objects followed by the owner last, the same order that
            // DoActionOfConnectedTilesByBomb uses.
            var tileList = new List<BaseObjectTileController>();
            foreach (var subTile in ownerTile.GetSubObjectList())
            {
                tileList.Add(subTile);
            }
            tileList.Add(ownerTile);
            tileMapManager.DoConnectedAction(tileList);

            // A cleanCount of 0 means UpdateUserDataAfterClean charges battery and grants exp and
            // money but leaves the map's broken-rubble count unchanged here.
            UpdateUserDataAfterClean(rubbleData, 0);
        }
    }

    /// <summary>
    /// Bomb version of the connected action. It skips the parts, power and battery checks and does
    /// not call UpdateUserDataAfterClean. The true flag and lastBombTarget are passed on to
    /// DoActionOfConnectedTiles.
    /// </summary>
    public void DoActionOfConnectedTilesByBomb(BaseObjectTileController ownerTile, bool lastBombTarget = false)
    {
        var tileList = new List<BaseObjectTileController>();
        foreach (var subTile in ownerTile.GetSubObjectList())
        {
            tileList.Add(subTile);
        }
        tileList.Add(ownerTile);

        tileMapManager.DoConnectedAction(tileList, true, lastBombTarget);
    }

    // Show city state menu
    public void ShowCityMenuPopup(BaseObjectTileController owner)
    {
        var cityId = owner.CityMapId;
        
        // A city that has not yet appeared opens no menu, and the state machine stays where it is.
        if (!SingletonMonoBehaviour<UserDataManager>.Instance.GetAlreadyAppearFlagOfCity(cityId))
        {
            return;
        }

        fsm.SendEvent(GameState.ObjectBaseMenu.ToString());

        // Only the success and result-close callbacks differ between the branches. Development
        // quests grow the city, while ordinary quests only record the quest as cleared.
        if (SingletonMonoBehaviour<UserDataManager>.Instance.IsDevelopmentQuest(cityId))
        {
            uiController.ShowCityMenuPopup(owner,
                MakeCityGrowUp, FailedCityQuest,
                RetireCityQuest, OnCloseMenuPopup, OnCloseDevelopmentQuestResult);
        }
        else
        {
            uiController.ShowCityMenuPopup(owner,
                MakeCityQuestClear, FailedCityQuest,
                RetireCityQuest, OnCloseMenuPopup, OnCloseQuestResult);
        }
    }

    /// <summary>
    /// Raises the city level, then reads the new level back. If the city is below CITY_MAX_LEVEL,
    /// it updates the item at index level minus one with an amount of 0. For example, a new level
    /// of 2 uses itemArray[1]. A null or empty item array skips this step.
    /// </summary>
    private void MakeCityGrowUp(BaseObjectTileController owner)
    {
        var cityId = owner.CityMapId;
        
        SingletonMonoBehaviour<UserDataManager>.Instance.MakeCityLevelup(cityId);

        var itemArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetCityItemArray(cityId);
        if (itemArray != null && itemArray.Length > 0)
        {
            var curLevel = SingletonMonoBehaviour<UserDataManager>.Instance.GetCityLevel(cityId);
            if (curLevel < GameSettings.CITY_MAX_LEVEL)
                SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(itemArray[curLevel - 1], 0);
        }

        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
    }

    private void MakeCityQuestClear(BaseObjectTileController owner)
    {
        SingletonMonoBehaviour<UserDataManager>.Instance.ClearCityQuest(owner.CityMapId);

        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
    }
    
    private void OnCloseDevelopmentQuestResult(BaseObjectTileController owner)
    {
        StartCoroutine(PlayEffectAndGrowUp(owner));
    }

    private IEnumerator PlayEffectAndGrowUp(BaseObjectTileController owner)
    {
        // A new list copies the base sub-objects so that adding the owner does not change the
        // tile's own list. The effect is centered on the whole connected object.
        var tempList = new List<BaseObjectTileController>(owner.GetSubObjectBaseList());
        tempList.Add(owner);
        Vector2 effectPos = GameCommon.GetConnectedObjectCenterPosition(tempList);

        SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnGameEffect(GameEffectType.ObjectBaseLevelUp, effectPos, 2f);
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Appear);

        yield return new WaitForSeconds(1.3f);

        var currentCityId = owner.CityMapId;
        // The next city id is looked up from the city's level as stored when the coroutine
        // resumes. A result of 0 or less means there is no grown form, and only the effect plays.
        var nextCityId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNextCityId(currentCityId,
            SingletonMonoBehaviour<UserDataManager>.Instance.GetCityLevel(currentCityId));
        if (nextCityId > 0)
        {
            tileMapManager.MakeCityGrow(nextCityId, owner.GridNo, owner.ColumnNo);
        }

        // Waits 2.3 seconds in total before the menu-close path returns to GamePlay and asks for a
        // pending level-up.
        yield return new WaitForSeconds(1f);

        OnCloseMenuPopup();
    }

    private void OnCloseQuestResult(BaseObjectTileController owner)
    {
        OnCloseMenuPopup();
    }

    private void FailedCityQuest(BaseObjectTileController owner)
    {
        SingletonMonoBehaviour<UserDataManager>.Instance.RetireCityQuest(owner.CityMapId);

        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        OnCloseMenuPopup();
    }

    private void RetireCityQuest()
    {
        // Unlike FailedCityQuest, this changes no user data. It only reports and closes.
        uiController.popupControllre.ShowCommonReportPopup(CommonMessageType.RetireQuest, null, null);

        OnCloseMenuPopup();
    }

    // Show ruin state menu
    public void ShowRuinMenuPopup(BaseObjectTileController owner)
    {
        fsm.SendEvent(GameState.ObjectBaseMenu.ToString());

        uiController.ShowRuinMenuPopup(GetMapId(), owner, DigRuin, OnCloseMenuPopup);
    }

    private void DigRuin(BaseObjectTileController owner)
    {
        // The ruin is keyed by its sub-id from master data, and the dig is recorded before the
        // level is read.
        var mapObjectSubId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), owner.ObjectBaseId);

        SingletonMonoBehaviour<UserDataManager>.Instance.DigRuin(mapObjectSubId);
        var currentLevel = SingletonMonoBehaviour<UserDataManager>.Instance.GetRuinLevel(mapObjectSubId);

        var digCountToLevelup = 0;
        // Only levels 1 to 3 have a dig threshold. Any other level leaves the threshold at 0, so
        // the check below is skipped and the ruin never levels up from here.
        switch (currentLevel)
        {
            case 1:
                digCountToLevelup = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_1;
                break;
            case 2:
                digCountToLevelup = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_2;
                break;
            case 3:
                digCountToLevelup = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_3;
                break;
            default:
                break;
        }

        var ruinLevelUp = false;
        if (digCountToLevelup > 0)
        {
            var digCount = SingletonMonoBehaviour<UserDataManager>.Instance.GetDigCount(mapObjectSubId);
            // For example, at level 2 with a dig count equal to or greater than
            // RUIN_DIG_COUNT_TO_LEVELUP_2, the ruin levels up. The level itself is raised later,
            // in ShowRuinResult.
            ruinLevelUp = digCount >= digCountToLevelup;
        } 

        // The dig is saved now. The ruin level is raised later in ShowRuinResult, and no
        // SaveUserData call follows that step in this class.
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        StartCoroutine(ShowRuinResult(owner, mapObjectSubId, currentLevel, ruinLevelUp));
    }

    private IEnumerator ShowRuinResult(BaseObjectTileController owner, int ruinId, int currentLevel, bool ruinLevelUp)
    {
        var tempList = new List<BaseObjectTileController>(owner.GetSubObjectBaseList());
        tempList.Add(owner);
        Vector2 effectPos = GameCommon.GetConnectedObjectCenterPosition(tempList);

        SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnGameEffect(GameEffectType.Excavation, effectPos, 1.5f);

        var waitSeconds = 1.2f;

        var resultItems = SingletonMonoBehaviour<UserDataManager>.Instance.GetRuinDigResultItemList(ruinId);
        // With no result items, the result popup is skipped and the menu closes at once. A
        // level-up still applies below, but without its effect.
        if (resultItems != null && resultItems.Count > 0)
        {
            if (ruinLevelUp)
            {
                yield return new WaitForSeconds(waitSeconds);

                // The level-up branch adds two more seconds in PlayRuinLevelUpEffect, then shows
                // the popup with the new level, currentLevel plus one.
                StartCoroutine(PlayRuinLevelUpEffect(resultItems, currentLevel, effectPos));
            }
            else
            {
                yield return new WaitForSeconds(waitSeconds);

                uiController.ShowRuinResultPopup(resultItems, 0, OnCloseRuinResult);
            }
        }
        else
        {
            OnCloseRuinResult();
        }

        // This runs right after the popup is shown or the level-up coroutine starts, without
        // waiting for the popup to close.
        if (ruinLevelUp)
        {
            SingletonMonoBehaviour<UserDataManager>.Instance.MakeRuinLevelup(ruinId);
        }
    }

    private IEnumerator PlayRuinLevelUpEffect(List<int> resultItems, int currentLevel, Vector2 effectPos)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Appear);
        SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnGameEffect(GameEffectType.ObjectBaseLevelUp, effectPos, 2f);

        yield return new WaitForSeconds(2f);

        uiController.ShowRuinResultPopup(resultItems, currentLevel + 1, OnCloseRuinResult);
    }

    private void OnCloseRuinResult()
    {
        OnCloseMenuPopup();
    }

    // Get an item from the product kiosk
    public void GetProductItem(BaseObjectTileController owner)
    {
        var mapObjectSubId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), owner.ObjectBaseId);

        // Both flags must be set. The kiosk must have appeared and must have an item waiting.
        // Otherwise the tap does nothing.
        if (!SingletonMonoBehaviour<UserDataManager>.Instance.GetAlreadyAppearFlagOfProduct(mapObjectSubId))
        {
            return;
        }

        if (!SingletonMonoBehaviour<UserDataManager>.Instance.GetWaitForGetFlag(mapObjectSubId))
        {
            return;
        }

        var productId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetProductItemId(mapObjectSubId);
        // One unit is granted and the waiting flag is cleared before saving, so a second tap
        // returns at the flag check above.
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(productId, 1);
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateWaitForGetFlag(mapObjectSubId, false);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        List<BaseObjectTileController> tempList;
        // Unconnected kiosks use only the owner tile when placing the effect at the top center.
        if (owner.IsObjectBaseConnected())
        {
            tempList = new List<BaseObjectTileController>(owner.GetSubObjectBaseList());
        }
        else
        {
            tempList = new List<BaseObjectTileController>();
        }
        tempList.Add(owner);
        var effectPos = GameCommon.GetConnectedObjectTopCenterPosition(tempList);

        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Notification);
        SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnGetProductEffect(
            SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(productId), effectPos, 2f);
    }

    /// <summary>
    /// Every menu closes through here. A level-up that happened while the menu was open is shown
    /// next, because AddLevelUpState is called after the return to GamePlay.
    /// </summary>
    private void OnCloseMenuPopup()
    {
        ReturnToGamePlayState();
        AddLevelUpState();
    }

    // Select bomb
    public void OnSelectBomb(int id)
    {
        // The id is stored even when it is 0 or less, but only a positive id enters bomb mode.
        bombId = id;

        if (bombId <= 0)
            return;

        fsm.SendEvent(GameState.BombArea.ToString());

        uiController.SetBombModeSelectTileMessage(); // message
    }

    public void ChangeStateToUseBomb() // Select target
    {
        fsm.SendEvent(GameState.UseBomb.ToString());
    }

    public void CancelBombMode()
    {
        ReturnToGamePlayState();

        bombId = 0;
        foreach (var target in bombTargetList)
        {
            target.HideBombTargetIcon();

            // Owner tiles of connected objects also show icons on their sub-objects, so those
            // icons are hidden as well. Sub tiles in the list are handled only through their own
            // entry.
            if (target.IsObjectConnected() && target.ObjectConnectionType == ConnectionType.Owner)
            {
                foreach (var subTile in target.GetSubObjectList())
                {
                    subTile.HideBombTargetIcon();
                }
            }
        }
        bombTargetList.Clear();

        singleBombTargetCount = 0;
        connectedBombTargetCount = 0;

        uiController.InitBombModeUI();
    }

    public bool CheckBombTarget(BaseObjectTileController objectTile)
    {
        // A valid target must be an object, must not be the home object, and must count as rubble
        // for this map.
        return objectTile.IsObject() && !SingletonMonoBehaviour<MasterDataManager>.Instance.IsHome(GetMapId(), objectTile.ObjectId)
            && SingletonMonoBehaviour<MasterDataManager>.Instance.IsRubble(GetMapId(), objectTile.ObjectId, true);
    }

    public void SetBombTargetList(BaseObjectTileController target)
    {
        if (!bombTargetList.Contains(target))
            bombTargetList.Add(target);
    }

    public void SetSingleBombTargetCount()
    {
        singleBombTargetCount++;
    }

    public void SetConnectedBombTargetCount()
    {
        connectedBombTargetCount++;
    }

    public void CheckEventCondition()
    {
        // This is an else-if chain, so at most one event is started per load. The two one-off area
        // events come first. Next is the map's start event if the map is not cleared, otherwise
        // its clear event. Each event is started only if it is not already in the past-event list.
        if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_BLUEPRINT_EVENT)
            && SingletonMonoBehaviour<UserDataManager>.Instance.IsTreasureAlreadyOpen(GameSettings.AREA1_EVENT_TREASURE_ID) && GetMapId() == 1) // Secret Garden 1 튜토리얼 이벤트 시작
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(GameSettings.EVENT_AREA1_BLUEPRINT_EVENT);  
        }
        else if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA6_CITY_EVENT)
            && SingletonMonoBehaviour<UserDataManager>.Instance.ExistUserCityData(GameSettings.AREA6_EVENT_CITY_ID) && GetMapId() == 6)
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(GameSettings.EVENT_AREA6_CITY_EVENT);
        }
        else if (!SingletonMonoBehaviour<UserDataManager>.Instance.IsClearedMap(GetMapId())) 
        {
            var eventId = SingletonMonoBehaviour<GameEventManager>.Instance.GetStartEventIdByMapId(GetMapId());
            if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(eventId)) // 이벤트 시작
            {
                // Map 1's first event begins zoomed in to scale 3, with zoom-out locked and the
                // grid moved to a fixed point. EndEvent undoes this through PlayZoomOut.
                if (GetMapId() == 1)
                {
                    pinchScalingManager.SetNewScale(3f);
                    pinchScalingManager.UpdateScaling();
                    pinchScalingManager.forceZoomOut = true;
                    gridLayoutGroup.transform.localPosition = new Vector3(1780f, 1400f, 0f);
                }

                SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(eventId);
            }
        }
        else if (SingletonMonoBehaviour<UserDataManager>.Instance.IsClearedMap(GetMapId())) // 이미 클리어한 맵 이벤트
        {
            var clearEventId = SingletonMonoBehaviour<GameEventManager>.Instance.GetClearEventIdByMapId(GetMapId());
            if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(clearEventId))
            {
                SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(clearEventId);
            }
        }
    }

    public override void StartEvent(int eventId)
    {
        base.StartEvent(eventId);

        // The parameters are key and value pairs. Here that is the event-id key followed by the
        // id.
        var param = new object[2] { GameSettings.EVENT_PARAM_KEY_EVENT_ID, eventId };
        AddState(GameState.Event, param);
    }

    public override void EndEvent(int eventId)
    {
        base.EndEvent(eventId);

        // BGM is resumed only if the event left it stopped, so music that is still playing is not
        // restarted.
        if (!SingletonMonoBehaviour<SoundManager>.Instance.IsGameBGMPlaying())
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayGameBGM(GetMapId(), true);
        }

        // The machine returns to GamePlay before the per-event follow-up, so follow-ups that add
        // states or notifications start from the play state.
        ReturnToGamePlayState();

        switch (eventId) // Event
        {
            case GameSettings.EVENT_AREA1_START_GAME:
                pinchScalingManager.SetCenter();
                StartCoroutine(PlayZoomOut());
                break;
            case GameSettings.EVENT_AREA1_CITY_EVENT:
                SingletonMonoBehaviour<CoolTimeManager>.Instance.InitCityList();
                // waitEventGrid and waitEventColumn come from the base class and mark where the
                // city or ruin appears.
                tileMapManager.SetCityObjectBase(waitEventGrid, waitEventColumn);
                break;
            case GameSettings.EVENT_AREA1_RUIN_EVENT:
                tileMapManager.SetRuinObjectBaseAppear(waitEventGrid, waitEventColumn);
                break;
            case GameSettings.EVENT_AREA6_CITY_EVENT:
                SingletonMonoBehaviour<NotificationManager>.Instance.ShowNotification(this, NotificationType.CityAppear, 6, GameSettings.AREA6_EVENT_CITY_ID);
                break;
            case GameSettings.EVENT_AREA6_PANDORA_EVENT:
                // The Pandora event completes map 6's clear condition, and CheckMapClearPercentage
                // then decides whether the map is now cleared.
                SingletonMonoBehaviour<UserDataManager>.Instance.AchieveClearCondition(6);
                SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
                CheckMapClearPercentage();
                SingletonMonoBehaviour<NotificationManager>.Instance.ShowNotification(this, NotificationType.EnablePandora, -1, -1);
                break;
            default:
                break;
        }
    }

    private IEnumerator PlayZoomOut()
    {
        var timer = 0f;
        // Shrinks the scale by deltaTime each frame until one second has passed, for a total drop
        // of about 1. For example, scale 3 set in CheckEventCondition ends near 2. The last frame
        // can overshoot slightly, and then the zoom-out lock is released.
        while (timer < 1f)
        {
            timer += Time.deltaTime;

            pinchScalingManager.scale -= 1f * Time.deltaTime;
            pinchScalingManager.UpdateScaling();

            yield return 0;
        }
        pinchScalingManager.forceZoomOut = false;
    }

    // Treasure
    public void OnEnterTreasureControl(BaseObjectTileController objectTile)
    {
        var mapObjectSubId =
            SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(GetMapId(), objectTile.ObjectBaseId);
        var treasureData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetTreasureData(mapObjectSubId);
        if (treasureData != null)
        {
            // An opened treasure is ignored. It is marked open before the items are granted, so
            // re-entry cannot grant them twice.
            if (SingletonMonoBehaviour<UserDataManager>.Instance.IsTreasureAlreadyOpen(mapObjectSubId))
                return;

            SingletonMonoBehaviour<UserDataManager>.Instance.SetOpenTreasureList(mapObjectSubId);

            fsm.SendEvent(GameState.ObjectBaseMenu.ToString());

            objectTile.InactivateSelfAndSub();

            var itemArray = treasureData.itemArray;
            var amountArray = treasureData.itemAmountArray;
            // Items and amounts are paired by index, so amountArray must be at least as long as
            // itemArray.
            for (var i = 0; i < itemArray.Length; i++)
            {
                var itemId = itemArray[i];
                var amount = amountArray[i];
                SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(itemId, amount);
            }

            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

            objectTile.ControlBlinkEffect();
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.OpenTreasure);

            treasureEffect =
                SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnTreasureEffect(objectTile.transform.position);

            // The tutorial treasure starts the blueprint event when its popup closes, but only
            // until that event is in the past-event list.
            if (mapObjectSubId == GameSettings.AREA1_EVENT_TREASURE_ID 
                && !SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_BLUEPRINT_EVENT))
            {
                uiController.ShowTreasureItemPopup(itemArray, amountArray, OnCloseTreasurePopupAndStartEvent);
            }
            else
            {
                uiController.ShowTreasureItemPopup(itemArray, amountArray, OnCloseTreasurePopup);
            }
        }
        else
        {
            Debug.Log("Treasure data of treasure id " + mapObjectSubId + " is NULL!!!");
        }
    }

    private void OnCloseTreasurePopupAndStartEvent()
    {
        StartCoroutine(WaitAndStartEvent());
    }

    private IEnumerator WaitAndStartEvent()
    {
        SingletonMonoBehaviour<EffectPoolManager>.Instance.DespawnTreasureEffect(treasureEffect);
        treasureEffect = null;

        // The 0.6-second pause after despawning the effect is the same as in ReturnToGamePlay,
        // before the event starts.
        yield return new WaitForSeconds(0.6f);

        ReturnToGamePlayState();
        SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(GameSettings.EVENT_AREA1_BLUEPRINT_EVENT);
    }

    private void OnCloseTreasurePopup()
    {
        SingletonMonoBehaviour<EffectPoolManager>.Instance.DespawnTreasureEffect(treasureEffect);
        treasureEffect = null;

        StartCoroutine(ReturnToGamePlay());
    }

    private IEnumerator ReturnToGamePlay()
    {
        yield return new WaitForSeconds(0.6f);

        ReturnToGamePlayState();
    }
    
    // Vending machine
    public void OnEnterVendingMachineMenuControl(BaseObjectTileController objectTile)
    {
        fsm.SendEvent(GameState.ObjectBaseMenu.ToString());

        uiController.ShowVendingMachinePopup(objectTile, OnPurchase, OnCloseVendingMachine);
    }

    public void OnPurchase(BaseObjectTileController objectTile, Action<int> afterPurchase, int selectedItemId)
    {
        // The machine tile is hidden during the purchase effect and shown again after 0.7 seconds.
        // Then afterPurchase receives the selected item id.
        objectTile.SetBlinkEffectVisibility(false);
        objectTile.InactivateSelfAndSub();
                
        // Any earlier effect is despawned first, so only one vending-machine effect handle is
        // kept.
        InitVendingMachineEffect();

        StartCoroutine(PlayPurchaseEffect(objectTile, afterPurchase, selectedItemId));
    }

    private IEnumerator PlayPurchaseEffect(BaseObjectTileController objectTile, Action<int> afterPurchase, int selectedItemId)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Buy);

        vendingMachineEffect = SingletonMonoBehaviour<EffectPoolManager>.Instance.SpawnVendingMachineEffect(objectTile.transform.position);

        yield return new WaitForSeconds(0.7f);

        objectTile.ActivateSelfAndSub();

        afterPurchase?.Invoke(selectedItemId);
    }

    private void OnCloseVendingMachine(BaseObjectTileController vendingMachineTile, bool allSoldOut)
    {
        // When the machine is sold out, it is hidden, its appear flag is cleared and saved, and it
        // vanishes over one second before play resumes. Otherwise its blink returns, the effect is
        // removed and play resumes at once.
        if (allSoldOut)
        {
            vendingMachineTile.InactivateSelfAndSub();

            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateAlreadyAppearFlagOfVendingMachine(false);
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

            StartCoroutine(PlayVendingMachineVanishEffect());
        }
        else
        {
            vendingMachineTile.SetBlinkEffectVisibility(true);

            InitVendingMachineEffect();

            ReturnToGamePlayState();
        }
    }

    private IEnumerator PlayVendingMachineVanishEffect()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Disappear);

        // The handle is cleared only after the one-second wait, once the pool has been told to
        // vanish and despawn it.
        SingletonMonoBehaviour<EffectPoolManager>.Instance.VanishAndDespawnVendingMachineEffect(vendingMachineEffect);

        yield return new WaitForSeconds(1f);

        vendingMachineEffect = null;

        ReturnToGamePlayState();
    }

    private void InitVendingMachineEffect()
    {
        if (vendingMachineEffect != null)
        {
            SingletonMonoBehaviour<EffectPoolManager>.Instance.DespawnVendingMachineEffect(vendingMachineEffect);
            vendingMachineEffect = null;
        }
    }

    // Pandora parts
    public void OnTapPandoraParts(BaseObjectTileController objectTile)
    {
        // The parts tile is hidden before the Pandora event starts. When that event ends, EndEvent
        // handles the clear condition.
        objectTile.InactivateSelfAndSub();
        objectTile.ControlBlinkEffect();
        
        SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(GameSettings.EVENT_AREA6_PANDORA_EVENT);
    }

    public void OnClickHome()
    {
        ChangeScene(GameSettings.SCENE_NAME_HOME_SCENE);
    }

    public void OnSelectMap()
    {
        // Reloads the main scene. Awake then reads the current map id from user data again.
        ChangeScene(GameSettings.SCENE_NAME_MAIN_SCENE);
    }

    public void CheckMapClearPercentage()
    {
        // A map that is already cleared returns early, so the clear rewards and the Clear state
        // happen only once per map.
        if (SingletonMonoBehaviour<UserDataManager>.Instance.IsClearedMap(GetMapId()))
            return;

        var mapData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapDataById(GetMapId());
        var totalRubbleCount = mapData.totalRubbleCount;
        var currentBreakRubbleCount = SingletonMonoBehaviour<UserDataManager>.Instance.GetBreakRubbleCount(GetMapId());
        // The float cast keeps the ratio fractional. For example, 150 broken out of 200 gives
        // 0.75, which passes if clearPercentage is 0.7, while integer division would give 0.
        var currentPercentage = currentBreakRubbleCount / (float)totalRubbleCount;
        var clearPercentage = mapData.clearPercentage;
        
        if (currentPercentage >= clearPercentage
            && SingletonMonoBehaviour<UserDataManager>.Instance.DidAchieveClearCondition(GetMapId()) 
            && GetMapId() <= GameSettings.FINAL_MAP_ID)
        {
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCurrentBattery(SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery());
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateClearFlag(GetMapId());
            // The next map is opened only if it exists. On the final map, newMapId is still passed
            // to the Clear state as one past the final id.
            var newMapId = GetMapId() + 1;
            if (newMapId <= GameSettings.FINAL_MAP_ID) // last map
            {
                SingletonMonoBehaviour<UserDataManager>.Instance.OpenNewMap(newMapId);
            }
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

            // Key and value pairs: the map-name key and name, then the new-map-id key and id.
            var param = new object[4] { GameSettings.CLEAR_STATE_PARAM_MAP_NAME, mapData.name, GameSettings.CLEAR_STATE_PARAM_NEW_MAP_ID, newMapId };
            AddState(GameState.Clear, param);
        }
    }

    public void ShowMapOpenPopup(string mapName, int newMapId)
    {
        uiController.ShowMapOpenPopup(mapName, newMapId, OnEndClearState);
    }

    public void OnEndClearState()
    {
        ReturnToGamePlayState();

        // The clear event is started only the first time, as in CheckEventCondition's cleared-map
        // branch.
        var clearEventId = SingletonMonoBehaviour<GameEventManager>.Instance.GetClearEventIdByMapId(GetMapId());
        if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(clearEventId))
        {
            SingletonMonoBehaviour<GameEventManager>.Instance.CheckAndStartEvent(clearEventId);
        }
    }

    // [Action Enable Effect for mine]
    // Get UnactedCleanableObjectEffect from tileMapManager.
    // Set this list true or false.
    public void ControlActionEnableEffect(bool activate)
    {
        if (activate)
        {
            // Restarts the effect on every cleanable object when activate is true, and stops them
            // all when it is false.
            foreach (var cleanableObject in tileMapManager.cleanableObjectList)
            {
                cleanableObject.Restart();
            }
        }
        else
        {
            foreach (var cleanableObject in tileMapManager.cleanableObjectList)
            {
                cleanableObject.Stop();
            }
        }
    }

    public bool IsEnableToClean(RubbleData rubbleData)
    {
        // check parts
        if (rubbleData.type != RubbleType.Work)
        {
            var neededPartsId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNeededPartsByRubbleType(rubbleData.type);
            if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistItemData(neededPartsId))
            {
                uiController.ShowDisableToCleanPopup(rubbleData, true, uiController.OnSelectGoHome);
                return false;
            }
        }

        // compare the power with the amount of workpower consumed by one object 
        if (SingletonMonoBehaviour<UserDataManager>.Instance.GetPower() < rubbleData.powerToClean)
        {
            // Power is only compared here and is not spent, while battery is spent later in
            // UpdateUserDataAfterClean.
            uiController.ShowDisableToCleanPopup(rubbleData, false, uiController.OnSelectGoHome);
            return false;
        }

        // check battery : show 'supply battery?' popup
        if (SingletonMonoBehaviour<UserDataManager>.Instance.GetCurrentBattery() < rubbleData.batteryToClean)
        {
            // A battery shortage offers a recovery instead of the go-home choice. Recovering does
            // not retry the clean, so the player must tap again.
            uiController.ShowBatteryRecoverPopup(rubbleData.batteryToClean, RecoverBattery);
            return false;
        }

        return true;
    }

    private void RecoverBattery()
    {
        // Having no battery packs shows a shortage popup and changes nothing. Otherwise one pack
        // is used and BATTERY_PACK_RECOVER_VALUE is added.
        if (SingletonMonoBehaviour<UserDataManager>.Instance.GetItemAmount(GameSettings.BATTERY_PACK_ID) == 0)
        {
            uiController.ShowCommonPopup(CommonMessageType.LackOfItem);
            return;
        }

        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(GameSettings.BATTERY_PACK_ID, -1);
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCurrentBattery(GameSettings.BATTERY_PACK_RECOVER_VALUE);
        
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
        uiController.PlayBatteryChargeEffect();
    }

    public void UpdateUserDataAfterClean(RubbleData rubbleData, int cleanCount)
    {
        // Battery is charged by passing a negative amount to the same method that recovery uses
        // with a positive one.
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCurrentBattery(-rubbleData.batteryToClean);
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateExp(rubbleData.exp);
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(GameSettings.MONEY_ID, rubbleData.money);
        // Only a positive cleanCount changes the broken-rubble count that CheckMapClearPercentage
        // reads.
        if (cleanCount > 0)
        {
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateBreakRubbleCount(GetMapId(), cleanCount);
        }
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
    }

    public override void UpdateUserExp()
    {
        // Each of these overrides runs the base update, then refreshes the matching part of the
        // UI.
        base.UpdateUserExp();

        uiController.UpdateUserExpUI();
    }

    public override void UpdateUserLevel()
    {
        base.UpdateUserLevel();

        uiController.UpdateUserLevelUI();
    }

    public override void UpdateUserAssets()
    {
        base.UpdateUserAssets();

        uiController.UpdateUserAssetsUI();
    }

    public override void UpdateUserCurrentBattery()
    {
        base.UpdateUserCurrentBattery();

        uiController.UpdateUserCurrentBatteryUI();
    }

    public override void UpdateUserMaxBattery()
    {
        base.UpdateUserMaxBattery();

        uiController.UpdateUserMaxBatteryUI();
    }

    #region level up

    public override void LevelUp(int oldValue, int newValue, int[] itemArray, int[] amountArray)
    {
        base.LevelUp(oldValue, newValue, itemArray, amountArray);

        // The values are stored and levelUp is flagged, so the LevelUp state can be requested
        // again from OnCloseMenuPopup if it cannot be shown now.
        levelUp = true;

        oldLevelValue = oldValue;
        newLevelValue = newValue;
        rewardItemArray = itemArray;
        rewardAmountArray = amountArray;
        AddLevelUpState();
    }

    private void AddLevelUpState()
    {
        // Does nothing unless a level-up is pending, which makes calls from every menu close
        // harmless.
        if (!levelUp)
            return;

        AddState(GameState.LevelUp, null);
    }

    // level up state
    public void OnEnterLevelUpState()
    {
        // Works back to the max battery before the level-up at two per level gained. For example,
        // going from level 3 to 5 is an increase of 4, so a current max of 30 gives 26.
        var maxBatteryIncrease = (newLevelValue - oldLevelValue) * 2;
        var oldMaxBattery = SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery() - maxBatteryIncrease;

        uiController.ShowLevelUpEffect(rewardItemArray, rewardAmountArray, oldMaxBattery);
    }

    public void OnEndLevelUpState()
    {
        // Pending data is cleared first, so later menu closes do not request the LevelUp state
        // again.
        levelUp = false;
        oldLevelValue = 0;
        newLevelValue = 0;
        rewardItemArray = null;
        rewardAmountArray = null;

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            SingletonMonoBehaviour<AdManager>.Instance.ShowInterstitialAd();
        }
        else
        {
            // Without a network, no interstitial is shown, and this call returns to GamePlay
            // directly.
            OnEndInterstitialAd();
        }
    }

    public void OnEndInterstitialAd()
    {
        ReturnToGamePlayState();
    }
    #endregion

    #region AdMob

    // The ad button is visible only when the ad service is initialized,
    // the network is reachable and bomb mode is not active.
    public bool CheckAdButtonVisibleCondition()
    {
        // If cannot initialize ad service, return false.
        if (!initAdService)
        {
            return false;
        }

        // if there is no network connection, return false.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        // Uses type checks against the current state, so both bomb states hide the button.
        if (fsm.CurrentState is BombAreaState || fsm.CurrentState is UseBombState)
        {
            return false;
        }
        
        return true;
    }

    public void OnGetReward(int rewardItemId, int amount)
    {
        // The reward is granted, the ad cooldown is set and the data is saved at once. Only the
        // popup waits for the ad to close.
        rewardId = rewardItemId;
        rewardAmount = amount;

        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(rewardItemId, amount);
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateAdEnableTime(GameSettings.REWARD_AD_COOL_TIME);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        getReward = true;
    }

    public void OnCloseRewardAd()
    {
        // The loading indicator is hidden whether or not a reward was granted.
        loadingIndicator.SetActive(false);

        // 팝업 표시
        if (getReward)
        {
            getReward = false;

            uiController.ShowAdRewardDetailPopup(rewardId, rewardAmount);
        }
    }

    public void OnFailLoadRewardAd()
    {
        // The loading indicator is hidden here too, and the ad-unavailable popup is shown.
        loadingIndicator.SetActive(false);
        uiController.ShowCommonPopup(CommonMessageType.DisableAd);
    }
    #endregion
}
