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
            Assert.True(Play.Tile(6, 11).IsObject());

            screen = play.Do("tap 6 11", "wait 3", "show");
            Assert.False(Play.Tile(6, 11).IsObject());
            Assert.Contains("expText: 1/10", screen);
            Assert.Contains("currentBatteryText: 49", screen);
            Assert.Contains("moneyText: 5", screen);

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
            play.Start();
            Assert.False(UserDataManager.Instance.ExistPastEventId(101));

            Play.OpeningEventSeen();
            play.Do("scene MainScene", "tap 6 11", "wait 3");
            EngineHost.Pause(true);
            play.Start();
            play.Do("scene MainScene");
            Assert.True(UserDataManager.Instance.ExistPastEventId(101));
            Assert.False(Play.Tile(6, 11).IsObject());
        }
    }

    [Fact]
    public void QueuedClearStateTakesItsParametersThenHandsOnToTheClearEvent()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            play.Do("scene MainScene");
            var scene = Play.Live<MainSceneController>();
            scene.AddState(GameState.Clear, new object[] { "mapName", "荒野", "newMapId", 2 });

            var screen = play.Do("wait 6", "show");
            Assert.IsType<ClearState>(scene.GetCurrentFSMState());
            Assert.Contains("areaClearText: <color=#FDAAED>荒野</color>をクリアしました！", screen);
            Assert.Contains("popup: MapOpenPopupController", screen);

            play.Do("call MapOpenPopupController.OnClickClose", "wait 2");
            Assert.IsType<EventState>(scene.GetCurrentFSMState());
            Assert.False(scene.stateDic.ContainsKey(GameState.Clear));
            Assert.True(Play.Live<Area1EventController>().isActiveAndEnabled);
        }
    }

    [Fact]
    public void RubbleNeedingMoreDrillPowerOpensItsPopupAndCostsNothing()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            play.Do("scene MainScene", "tap 5 11", "wait 2", "tap 5 12", "wait 2");
            Play.PlayThroughEvent(play);
            Assert.IsType<GamePlayState>(Play.Live<MainSceneController>().GetCurrentFSMState());
            Assert.True(Play.Tile(5, 13).IsObject());

            var screen = play.Do("tap 5 13", "wait 2", "show");
            Assert.True(Play.Tile(5, 13).IsObject());
            Assert.Contains("popup: DisableToCleanPopupController", screen);
            Assert.Contains("必要なドリルパワー：<color=#FDAAED>2</color>", screen);
            Assert.Contains("expText: 2/10", screen);
            Assert.Contains("moneyText: 10", screen);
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
            UserDataManager.Instance.UpdateExp(10);

            var screen = play.Do("wait 6", "show");
            Assert.IsType<LevelUpState>(scene.GetCurrentFSMState());
            Assert.Contains("currentLevelText: レベル「2」になりました", screen);
            Assert.Contains("popup: LevelUpPopupController", screen);

            play.Do("call LevelUpPopupController.OnClickClose", "wait 1");
            Assert.IsType<GamePlayState>(scene.GetCurrentFSMState());
            Assert.Empty(scene.stateDic);
        }
    }
}
