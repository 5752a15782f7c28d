/*
 * Plays the story events through commands and checks the past-event list, the UI text and the
 * scene state after each one. Area 1 is followed from the first start to its clear and a restart.
 * Areas 2 to 5 share a theory: entry event, then a clear forced by presetting the broken-rubble
 * count. Area 6 runs from entry to the ending pages. Enter builds the state of a player who has
 * reached an area, Talk taps the message on until a condition holds, and Events finds an area's
 * controller.
 */
using System;
using Xunit;

public class StoryEventTests
{
    [Fact]
    public void Area1EventsPlayFromTheFirstStartToTheAreaClear()
    {
        using (var play = new Play())
        {
            var user = UserDataManager.Instance;

            // 101 on the first start; the map zooms out when it ends
            play.Do("scene MainScene", "wait 6");
            // The cast gives access to the event's UI groups, whose tutorials mark the end of each
            // talk.
            var events = (Area1EventController)Events(1);
            Assert.Contains("talkObjectParent/TalkObject/MainChara/Normal/Message: …………え？", play.Do("show"));
            Talk(play, () => events.uiGroup101.tutorial.activeSelf);
            Assert.Contains("tutorialPanel/tutorialTitle: ゴミを除去しよう！", play.Do("show"));
            // After the wait the forced zoom-out is off and the scene is back in GamePlayState.
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 1.5");
            var scene = Play.Live<MainSceneController>();
            Assert.True(user.ExistPastEventId(101));
            Assert.False(events.gameObject.activeSelf);
            Assert.IsType<GamePlayState>(scene.GetCurrentFSMState());
            Assert.False(scene.pinchScalingManager.forceZoomOut);

            // 102 when the city comes in reach; the city's object base is set when it ends
            play.Do("tap 6 11", "tap 5 11", "tap 4 11", "wait 1");
            Assert.Contains("着いた……", play.Do("show"));
            Assert.False(user.ExistUserCityData(101));
            Talk(play, () => events.uiGroup102.tutorial.activeSelf);
            Assert.Contains("tutorialTitle: 街を発展させよう！", play.Do("show"));
            // Event 102 has two tutorial pages; each needs its own close.
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 0.5");
            Assert.Contains("tutorialTitle2: 特産品を製作しよう！", play.Do("show"));
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 0.5");
            Assert.True(user.ExistPastEventId(102));
            Assert.True(user.ExistUserCityData(101));

            // 103 at the ruin, which is set when it ends (the level-up on the way is closed after it)
            play.Do("tap 7 11", "tap 7 12", "tap 7 13", "tap 7 14", "tap 7 15", "tap 6 15", "tap 5 15", "wait 1");
            Assert.Contains("やっと着いた……", play.Do("show"));
            Talk(play, () => events.uiGroup103.tutorial.activeSelf);
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 5", "call LevelUpPopupController.OnClickClose", "wait 0.5");
            Assert.True(user.ExistPastEventId(103));
            Assert.True(user.ExistUserRuinData(101));

            // 104 after treasure 101
            play.Do("tap 6 12", "wait 1", "call TreasureItemPopupController.OnClickClose", "wait 0.5");
            Talk(play, () => events.uiGroup104.tutorial.activeSelf);
            Assert.Contains("tutorialTitle: パーツを強化しよう！", play.Do("show"));
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 0.5");
            Assert.True(user.ExistPastEventId(104));

            // 190 on the area clear: its result, under which the talk cannot go on, then the talk
            foreach (var tile in new[] { "7 16", "6 13", "5 14", "5 17", "4 14", "3 14", "4 17", "3 17", "2 17",
                "2 16", "2 15", "5 12", "3 11", "2 11", "2 12", "2 13" })
            {
                play.Do("tap " + tile);
            }
            play.Do("wait 5", "call MapOpenPopupController.OnClickClose", "wait 0.5");
            // While the result panel shows, the talk does not go on: the call prints nothing and
            // no talk object appears.
            Assert.Empty(play.Do("call Area1EventController.OnClickNextMessage true"));
            var screen = play.Do("show");
            Assert.Contains("resultPanel/titleText: エリア1 クリア！", screen);
            // Area 1 clears at an exploration rate of 82%.
            Assert.Contains("resultPanel/progressText: 探索率 82%", screen);
            Assert.DoesNotContain("TalkObject", screen);
            play.Do("call GameEventController.OnClickCloseResult", "wait 0.5");
            screen = play.Do("show");
            Assert.DoesNotContain("クリア！", screen);
            Assert.Contains("MainChara/Normal/Message: よし、だいぶキレイになった！", screen);
            // The area clear track plays during the closing talk.
            Assert.Equal("BGM_AreaClear", Play.Live<SoundController>().bgmControl.bgmAudioSource.clip.name);
            Talk(play, () => events.uiGroup190.tutorial.activeSelf);
            // Event 190 also has two tutorial pages.
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 0.5", "call GameEventController.OnClickCloseTutorial", "wait 0.5");
            Assert.True(user.ExistPastEventId(190));
            Assert.IsType<GamePlayState>(scene.GetCurrentFSMState());

            // an event already past is not started again
            play.Do("quit");
            play.Start();
            play.Do("scene MainScene", "wait 1");
            Assert.False(Events(1).gameObject.activeSelf);
            Assert.IsType<GamePlayState>(Play.Live<MainSceneController>().GetCurrentFSMState());
        }
    }

    /// <summary>
    /// Each row gives the area, the preset broken-rubble count, the rubble tile to tap and a line
    /// of the entry talk.
    /// </summary>
    [Theory]
    [InlineData(2, 27, "1 0", "すごい！")]
    [InlineData(3, 31, "1 0", "あれが……海？？")]
    [InlineData(4, 27, "49 12", "うーん、どこまで行っても")]
    [InlineData(5, 24, "48 0", "だいぶ高地にやってきたぞ。")]
    public void AreaOpensWithItsEventOnFirstEntryAndClosesWithItsResultAndTalk(int area, int brokenRubble, string rubble, string firstMessage)
    {
        using (var play = new Play())
        {
            Enter(play, area);
            var events = Events(area);
            Assert.Contains(firstMessage, play.Do("show"));
            // Only area 2's entry talk ends in a tutorial here; in the other areas the talk is
            // done when the controller goes inactive.
            var tutorial = area == 2 ? ((Area2EventController)events).uiGroup201.tutorial : null;
            Talk(play, () => !events.gameObject.activeSelf || tutorial != null && tutorial.activeSelf);
            play.Do("call GameEventController.OnClickCloseTutorial", "wait 0.5", "call GameEventController.OnClickCloseTutorial", "wait 0.5");
            // The entry event id is area × 100 + 1, so area 3 gives 301; the closing one is area ×
            // 100 + 90, so 390.
            Assert.True(UserDataManager.Instance.ExistPastEventId(area * 100 + 1));
            Assert.False(events.gameObject.activeSelf);

            // the last rubble the clear needs, next to the area's start point
            UserDataManager.Instance.UpdateBreakRubbleCount(area, brokenRubble);
            // The wait covers the clear and the map-open popup, which is closed before the result
            // panel is checked.
            play.Do("tap " + rubble, "wait 6", "call MapOpenPopupController.OnClickClose", "wait 0.5");
            var screen = play.Do("show");
            Assert.Contains("resultPanel/titleText: エリア" + area + " クリア！", screen);
            // The result panel shows the area's name from master data.
            Assert.Contains("resultPanel/mapNameText: " + MasterDataManager.Instance.GetMapName(area), screen);
            play.Do("call GameEventController.OnClickCloseResult", "wait 0.5");
            Assert.Contains("TalkObject/MainChara", play.Do("show"));
            Talk(play, () => !events.gameObject.activeSelf);
            Assert.True(UserDataManager.Instance.ExistPastEventId(area * 100 + 90));
            Assert.IsType<GamePlayState>(Play.Live<MainSceneController>().GetCurrentFSMState());
        }
    }

    [Fact]
    public void Area6EventsPlayFromTheEntryThroughTheMansionAndPandoraToTheEnding()
    {
        using (var play = new Play())
        {
            var user = UserDataManager.Instance;
            // the cooler, built at the base, for the magma by the Pandora parts
            user.UpdateUserItemAmount(GameSettings.PARTS_MAGMA_ID, 1);
            Enter(play, 6);
            var events = (Area6EventController)Events(6);
            // the rest of the area cleaned but for the five rubbles below
            user.UpdateBreakRubbleCount(6, 26);

            // 601 on entry
            Assert.Contains("あつーい！", play.Do("show"));
            Talk(play, () => !events.gameObject.activeSelf);
            Assert.True(user.ExistPastEventId(601));

            // 602 when the mansion city appears; its notification follows
            play.Do("tap 48 0", "tap 47 0", "tap 46 0", "tap 44 0", "wait 2");
            Assert.Contains("こんなところに街があるよ！", play.Do("show"));
            Talk(play, () => !events.gameObject.activeSelf);
            Assert.True(user.ExistPastEventId(602));
            Assert.Contains("灼熱の溶岩地帯でバーンズ邸宅が作られました", play.Do("wait 0.5", "show"));

            // 603 at the Pandora parts; the clear condition it gives clears the area
            play.Do("tap 42 2", "wait 5", "tap 42 3", "wait 0.5");
            Assert.Contains("溶岩だらけで", play.Do("show"));
            Talk(play, () => !events.gameObject.activeSelf);
            Assert.True(user.ExistPastEventId(603));
            // The clear condition from 603 marks area 6 as cleared before the result is shown.
            Assert.True(user.IsClearedMap(6));

            // 690: the result, the talk, then the ending with its music, pictures and triangles
            play.Do("wait 5", "call MapOpenPopupController.OnClickClose", "wait 0.5");
            Assert.Contains("resultPanel/titleText: エリア6 クリア！", play.Do("show"));
            play.Do("call GameEventController.OnClickCloseResult", "wait 0.5");
            var ending = events.uiGroup690;
            // The talk goes on until the ending background shows, at which point the ending music
            // plays and the first page is up.
            Talk(play, () => ending.endingBg.activeSelf);
            var bgm = Play.Live<SoundController>().bgmControl.bgmAudioSource;
            Assert.True(bgm.isPlaying && bgm.clip.name == "BGM_Ending");
            Assert.True(ending.endingObjects[0].activeSelf && ending.triangleControllers[0].gameObject.activeSelf);
            // Each forced next message moves the ending one page on, hiding the last picture and
            // its triangle and showing the next.
            play.Do("wait 1", "call Area6EventController.OnClickNextMessage true", "wait 2");
            Assert.False(ending.endingObjects[0].activeSelf || ending.triangleControllers[0].gameObject.activeSelf);
            Assert.True(ending.endingObjects[1].activeSelf && ending.triangleControllers[1].gameObject.activeSelf);
            play.Do("call Area6EventController.OnClickNextMessage true", "wait 0.5");
            Assert.True(ending.endingObjects[2].activeSelf && !ending.endingObjects[1].activeSelf);
            play.Do("call Area6EventController.OnClickNextMessage true", "wait 2");
            Assert.True(ending.endingObjects[3].activeSelf && ending.triangleControllers[3].gameObject.activeSelf);
            play.Do("call Area6EventController.OnClickNextMessage true", "wait 2");
            // After the fourth page the next message closes the ending, records 690 and
            // deactivates the controller.
            Assert.False(ending.endingBg.activeSelf || ending.endingObjects[3].activeSelf);
            Assert.True(user.ExistPastEventId(690));
            Assert.False(events.gameObject.activeSelf);
        }
    }

    // Taps the message on until `done`; the taps while it cannot go on (a wait, a fade) change nothing.
    static void Talk(Play play, Func<bool> done)
    {
        // The cap of 200 taps, each followed by 0.1 s, ends the loop if done never holds, and the
        // assert after it then fails.
        for (var i = 0; i < 200 && !done(); i++)
        {
            play.Do("call GameEventController.OnClickNextMessage", "wait 0.1");
        }
        Assert.True(done());
    }

    // The area's event controller, in the order GameEventManager keeps them.
    static GameEventController Events(int area)
    {
        // Passing true includes inactive controllers, so the indexes stay fixed: area 1 is index
        // 0, area 6 is index 5.
        return Play.Live<GameUIController>().eventParent.GetComponentsInChildren<GameEventController>(true)[area - 1];
    }

    // Enters an area through the map button, as a player who has cleared the areas before it (their
    // events seen, the map edge that leads into it reached).
    internal static void Enter(Play play, int area)
    {
        var user = UserDataManager.Instance;
        // Area 1's later events are marked past too, so none of them starts.
        foreach (var eventId in new[] { 102, 103, 104 })
        {
            user.UpdatePastEventList(eventId);
        }
        // For area 4 this opens maps 2 to 4, clears maps 1 to 3 and marks 101, 190, 201, 290, 301
        // and 390 as past.
        for (var map = 1; map < area; map++)
        {
            user.OpenNewMap(map + 1);
            user.UpdateClearFlag(map);
            user.UpdatePastEventList(map * 100 + 1);
            user.UpdatePastEventList(map * 100 + 90);
        }
        user.AddToRightEdgeGridList(1, 0);
        user.AddToRightEdgeGridList(2, 0);
        user.AddToTopEdgeColumnList(1, 13);
        user.AddToRightEdgeGridList(4, 49);
        user.AddToRightEdgeGridList(5, 49);
        // Saved before the scene loads, as a player coming back would have it.
        user.SaveUserData();
        // The map button opens the area menu; selecting the area moves there, and the wait lets
        // the entry event begin.
        play.Do("scene MainScene", "call GameUIController.OnClickMapButton", "wait 0.5",
            "call MapSelectMenuPopupController.OnSelectMap " + area, "wait 3");
    }
}
