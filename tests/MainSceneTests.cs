/*
 * Drives the map scene end to end: loading and saving the map, breaking rubble, area clear, rubble
 * that cannot be broken yet, level up, battery, bombs, treasure and map select. Each test opens a
 * fresh Play, marks the opening as seen, loads MainScene, then taps cells, calls handlers and
 * waits. Results are checked on tiles through Play.Tile, on the FSM state of the live
 * MainSceneController, in UserDataManager and in the text show returns. Some tests change save
 * data directly between commands. Two restart with Start to check what the next run reads back,
 * once after quit and once after EngineHost.Pause.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MainSceneTests
{
    [Fact]
    public void MapLoadsFromTheMasterThenFromTheSavedMapWithTheStatusPanelFromTheUserData()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            var screen = play.Do("scene MainScene", "show");
            Assert.Contains("levelText: Lv.1", screen);
            Assert.Contains("currentBatteryText: 50", screen);
            Assert.Contains("moneyText: 0", screen);
            // Cell 6 11 holds rubble when the map first comes from the master data. Cell 6 13
            // holds nothing breakable yet.
            Assert.True(Play.Tile(6, 11).IsObject());
            Assert.NotEqual(TileType.Breakable, Play.Tile(6, 13).TileType);

            // Only the break of 6 11 counts: one battery (50 to 49), one exp of the 10 that level
            // 1 needs, and 5 money. Afterwards 6 13 holds breakable rubble that was not there
            // before.
            screen = play.Do("tap 6 13", "tap 6 11", "wait 3", "show");
            Assert.True(Play.Tile(6, 13).IsObject());
            Assert.False(Play.Tile(6, 11).IsObject());
            Assert.Equal(TileType.Breakable, Play.Tile(6, 13).TileType);
            Assert.Equal(1, UserDataManager.Instance.GetBreakRubbleCount(1));
            Assert.Contains("expText: 1/10", screen);
            Assert.Contains("currentBatteryText: 49", screen);
            Assert.Contains("moneyText: 5", screen);

            // After quit and Start the scene loads the saved map, so 6 11 stays cleared and 6 13
            // keeps its rubble.
            play.Do("quit");
            play.Start();
            screen = play.Do("scene MainScene", "show");
            Assert.False(Play.Tile(6, 11).IsObject());
            Assert.True(Play.Tile(6, 13).IsObject());
            Assert.Contains("moneyText: 5", screen);
        }
    }

    [Fact]
    public void ProgressReachesTheNextRunOnlyThroughPauseOrQuit()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            play.Do("scene MainScene", "tap 6 11", "wait 3");
            // Start without quit or pause in between: the break of 6 11 and its event 101 are not
            // kept.
            play.Start();
            Assert.False(UserDataManager.Instance.ExistPastEventId(101));

            Play.OpeningEventSeen();
            play.Do("scene MainScene", "tap 6 11", "wait 3");
            // Pausing before Start keeps the run's progress the same way quit does in the test
            // above.
            EngineHost.Pause(true);
            play.Start();
            play.Do("scene MainScene");
            Assert.True(UserDataManager.Instance.ExistPastEventId(101));
            Assert.False(Play.Tile(6, 11).IsObject());
        }
    }

    [Fact]
    public void BreakingTheClearShareClearsTheAreaOpensTheNextAndHandsOnToTheClearEvent()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            // Starting from 21 breaks, breaking 6 11 is not yet enough to clear map 1.
            UserDataManager.Instance.UpdateBreakRubbleCount(1, 21);
            play.Do("scene MainScene", "tap 6 11", "wait 3");
            Assert.False(UserDataManager.Instance.IsClearedMap(1));

            // The next break, on 6 13, clears the map, opens map 2 and moves the scene into
            // ClearState with the clear text and the map-open popup.
            var screen = play.Do("tap 6 13", "wait 6", "show");
            var scene = Play.Live<MainSceneController>();
            Assert.True(UserDataManager.Instance.IsClearedMap(1));
            Assert.True(UserDataManager.Instance.ExistUserMapData(2));
            Assert.IsType<ClearState>(scene.GetCurrentFSMState());
            Assert.Contains("areaClearText: <color=#FDAAED>はじまりの荒野</color>をクリアしました！", screen);
            Assert.Contains("popup: MapOpenPopupController", screen);

            play.Do("call MapOpenPopupController.OnClickClose", "wait 2");
            Assert.IsType<EventState>(scene.GetCurrentFSMState());
            // Closing the popup hands over to EventState, and the Clear state is removed from
            // stateDic rather than left for later.
            Assert.False(scene.stateDic.ContainsKey(GameState.Clear));
            Assert.True(Play.Live<Area1EventController>().isActiveAndEnabled);
        }
    }

    [Fact]
    public void RubbleNeedingMoreDrillPowerOrAPartOpensItsPopupWhichLeadsHome()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            // The first two breaks start an event, which PlayThroughEvent plays to its end so the
            // scene is back in GamePlayState.
            play.Do("scene MainScene", "tap 5 11", "wait 2", "tap 5 12", "wait 2");
            Play.PlayThroughEvent(play);
            Assert.IsType<GamePlayState>(Play.Live<MainSceneController>().GetCurrentFSMState());
            Assert.True(Play.Tile(5, 13).IsObject());

            // The rubble on 5 13 asks for drill power 2, so a tap leaves it standing and opens the
            // popup. The two earlier breaks give 2/10 exp and 10 money, at 5 each.
            var screen = play.Do("tap 5 13", "wait 2", "show");
            Assert.True(Play.Tile(5, 13).IsObject());
            Assert.Contains("popup: DisableToCleanPopupController", screen);
            Assert.Contains("必要なドリルパワー：<color=#FDAAED>2</color>", screen);
            Assert.Contains("expText: 2/10", screen);
            Assert.Contains("moneyText: 10", screen);

            // Breaking 6 11, 6 13 and 6 15 leads to 5 16, whose rubble needs a part; since that
            // part is unknown its name shows as question marks.
            play.Do("call DisableToCleanPopupController.OnClickNegative", "wait 1", "tap 6 11", "tap 6 13", "tap 6 15", "wait 2");
            screen = play.Do("tap 5 16", "wait 2", "show");
            Assert.True(Play.Tile(5, 16).IsObject());
            Assert.Contains("popup: DisableToCleanPopupController", screen);
            Assert.Contains("partsName: ？？？", screen);
            Assert.DoesNotContain("message3", screen);

            // The positive answer leads to the home scene.
            play.Do("call DisableToCleanPopupController.OnClickPositive", "wait 3");
            Assert.NotNull(Play.Live<HomeSceneController>());
        }
    }

    [Fact]
    public void LevelUpIsQueuedShownAndOfflineGoesStraightBackToPlay()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            play.Do("scene MainScene");
            var scene = Play.Live<MainSceneController>();
            // 10 exp fills level 1, whose bar reads x/10, so a level up follows.
            UserDataManager.Instance.UpdateExp(10);

            var screen = play.Do("wait 6", "show");
            Assert.IsType<LevelUpState>(scene.GetCurrentFSMState());
            Assert.Contains("currentLevelText: レベル「2」になりました", screen);
            Assert.Contains("popup: LevelUpPopupController", screen);
            // The level-up rewards raise the maximum battery to 52 and give one battery pack and
            // one 4010302.
            Assert.Equal(52, UserDataManager.Instance.GetMaxBattery());
            Assert.Equal(1, UserDataManager.Instance.GetItemAmount(GameSettings.BATTERY_PACK_ID));
            Assert.Equal(1, UserDataManager.Instance.GetItemAmount(4010302));

            play.Do("call LevelUpPopupController.OnClickClose", "wait 1");
            Assert.IsType<GamePlayState>(scene.GetCurrentFSMState());
            // Closing the popup returns to GamePlayState and leaves no extra state in stateDic.
            Assert.Empty(scene.stateDic);

            // A second level up in the same scene grows its effect from nothing again.
            UserDataManager.Instance.UpdateExp(20);
            play.Do("wait 0.5");
            // The range check tells a growing effect from one left at full size by the first level
            // up.
            Assert.InRange(Play.Live<GameUIController>().levelUpEffect.localScale.x, 0.01f, 1f);
        }
    }

    [Fact]
    public void OnlineTheLevelUpEndsThroughTheInterstitialAdThatFailedToLoad()
    {
        // Same steps as the offline test, but with Play given true; closing the popup must still
        // lead back to GamePlayState.
        using (var play = new Play(true))
        {
            Play.OpeningEventSeen();
            play.Do("scene MainScene");
            UserDataManager.Instance.UpdateExp(10);
            play.Do("wait 6", "call LevelUpPopupController.OnClickClose", "wait 1");
            Assert.IsType<GamePlayState>(Play.Live<MainSceneController>().GetCurrentFSMState());
        }
    }

    [Fact]
    public void TooLittleBatteryOpensTheBatteryPopupWhichSpendsAPackOrSaysThereIsNone()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            play.Do("scene MainScene");
            // Taking 50 empties the battery, so the tap on 6 11 cannot break it and opens the
            // battery popup instead.
            UserDataManager.Instance.UpdateCurrentBattery(-50);
            var screen = play.Do("tap 6 11", "wait 1", "show");
            Assert.True(Play.Tile(6, 11).IsObject());
            Assert.Contains("popup: BatteryRecoverPopupController", screen);
            // No ad button is offered in this offline Play.
            Assert.DoesNotContain("adButtonText", screen);

            // With no battery pack held, the positive answer shows a not-enough message and the
            // battery stays at 0.
            screen = play.Do("call BatteryRecoverPopupController.OnClickPositive", "wait 1", "show");
            Assert.Contains("popupControllre/Panel0/message: 所持数が足りません", screen);
            Assert.Contains("currentBatteryText: 0", screen);

            UserDataManager.Instance.UpdateUserItemAmount(GameSettings.BATTERY_PACK_ID, 2);
            // With 2 packs held, one is spent and the battery is refilled to 50. The tap that
            // opened the popup still breaks nothing.
            screen = play.Do("call PopupController.OnClickClose", "tap 6 11", "wait 1", "call BatteryRecoverPopupController.OnClickPositive", "wait 1", "show");
            Assert.Contains("currentBatteryText: 50", screen);
            Assert.Equal(1, UserDataManager.Instance.GetItemAmount(GameSettings.BATTERY_PACK_ID));
            Assert.True(Play.Tile(6, 11).IsObject());
        }
    }

    [Fact]
    public void BatteryRechargesAPointADurationInPlayAndByTheTimeAPauseTook()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            play.Do("scene MainScene");
            // 50 less 10 gives 40. Sixty-one seconds of play then add one point, making 41.
            UserDataManager.Instance.UpdateCurrentBattery(-10);
            play.Do("wait 61");
            Assert.Equal(41, UserDataManager.Instance.GetCurrentBattery());

            EngineHost.Pause(true);
            // The 330 seconds set as the pause length add five points (41 to 46) once the game
            // resumes, already before any further frame.
            UserDataManager.Instance.SetBatteryRecoverPausedTime(330);
            EngineHost.Pause(false);
            Assert.Equal(46, UserDataManager.Instance.GetCurrentBattery());
            Assert.Contains("currentBatteryText: 46", play.Do("wait 1", "show"));
        }
    }

    [Fact]
    public void ABombMarksTheRubbleOnlyABombBreaksInItsAreaAndItsMarkBlastsIt()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            UserDataManager.Instance.UpdateUserItemAmount(GameSettings.BOMB_1_ID, 1);
            play.Do("scene MainScene", "call GameUIController.OnClickBomb", "wait 1");
            // Item 1 is the second bomb, with a 5x3 area, of which none is held; the select popup
            // stays open with a not-enough message.
            var screen = play.Do("call BombSelectPopupController.OnClickItem 1", "wait 1", "show");
            Assert.Contains("Bomb0/Amount: 1", screen);
            Assert.Contains("Bomb1/Area: 5x3", screen);
            Assert.Contains("popup: BombSelectPopupController", screen);
            Assert.Contains("所持数が足りません", screen);

            var scene = Play.Live<MainSceneController>();
            // With the held bomb chosen, the tap on 6 15 marks only 5 16 in bombTargetList, the
            // one rubble in the area that only a bomb breaks.
            screen = play.Do("call BombSelectPopupController.OnClickItem 0", "wait 1", "tap 6 15", "wait 1", "show");
            Assert.Contains("bombModeTapAndBreak: 爆弾マークをタップすると / 爆発します。", screen);
            Assert.Equal(new[] { Play.Tile(5, 16) }, scene.bombTargetList);

            // Cancelling clears the mark icon on 5 16.
            play.Do("call GameUIController.OnClickCancelBomb", "wait 1");
            Assert.False(Play.Tile(5, 16).GetBombTargetIconVisibility());

            play.Do("call GameUIController.OnClickBomb", "wait 1", "call BombSelectPopupController.OnClickItem 0", "wait 1", "tap 7 17", "wait 1");
            Assert.IsType<BombAreaState>(scene.GetCurrentFSMState());
            // Tapping the mark on 5 16 blasts it. The 6 15 rubble in the same area stays, the bomb
            // is used up, and the blast counts as one break.
            play.Do("tap 5 16", "wait 1", "tap 5 16", "wait 3");
            Assert.False(Play.Tile(5, 16).IsObject());
            Assert.True(Play.Tile(6, 15).IsObject());
            Assert.Equal(0, UserDataManager.Instance.GetItemAmount(GameSettings.BOMB_1_ID));
            Assert.Equal(1, UserDataManager.Instance.GetBreakRubbleCount(1));
            Assert.IsType<GamePlayState>(scene.GetCurrentFSMState());
        }
    }

    [Fact]
    public void TheFirstTreasureGivesItsItemsOnceThenStartsTheBlueprintEvent()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            // 55 money is the 5 from breaking 6 11 plus 50 from the treasure on 6 12, which also
            // gives one 4020302.
            var screen = play.Do("scene MainScene", "tap 6 11", "wait 2", "tap 6 12", "wait 1", "show");
            Assert.Contains("popup: TreasureItemPopupController", screen);
            Assert.Equal(55, UserDataManager.Instance.GetMoneyAmount());
            Assert.Equal(1, UserDataManager.Instance.GetItemAmount(4020302));
            Assert.True(UserDataManager.Instance.IsTreasureAlreadyOpen(101));

            // Tapping the opened treasure again starts the area event instead and gives no more
            // money.
            play.Do("call TreasureItemPopupController.OnClickClose", "wait 2", "tap 6 12", "wait 1");
            Assert.IsType<EventState>(Play.Live<MainSceneController>().GetCurrentFSMState());
            Assert.True(Play.Live<Area1EventController>().isActiveAndEnabled);
            Assert.Equal(55, UserDataManager.Instance.GetMoneyAmount());
        }
    }

    [Fact]
    public void MapSelectShowsTheAreasAndAnOpenOneBecomesTheCurrentMap()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            // Opening map 2 in advance shows its name in the list, while map 3 stays unknown.
            UserDataManager.Instance.OpenNewMap(2);
            var screen = play.Do("scene MainScene", "call GameUIController.OnClickMapButton", "wait 1", "show");
            Assert.Contains("Map0/mapNameText: はじまりの荒野", screen);
            Assert.Contains("Map1/mapNameText: 忘れられた森", screen);
            Assert.Contains("Map2/mapNameText: ？？？", screen);
            Assert.Contains("missionText: ガレキを80%撤去してエリアをクリアしよう", screen);

            // Closing the list without choosing keeps map 1 and leaves no popup open.
            play.Do("call MapSelectMenuPopupController.OnClickClose", "wait 2");
            Assert.Equal(1, UserDataManager.Instance.GetCurrentMapId());
            Assert.Empty(Host.OpenPopups());

            // Choosing map 2 updates both the saved current map and the map the live scene shows.
            play.Do("call GameUIController.OnClickMapButton", "wait 1", "call MapSelectMenuPopupController.OnSelectMap 2", "wait 3");
            Assert.Equal(2, UserDataManager.Instance.GetCurrentMapId());
            Assert.Equal(2, Play.Live<MainSceneController>().GetMapId());
        }
    }
}
