/*
 * Drives the home base end to end. Each test opens a fresh Play, seeds save data with Reached,
 * then steers the game with Play.Do command strings: loading a scene, calling a handler on a live
 * controller (with #n picking the nth of several), tapping a map cell, or waiting seconds. Results
 * are checked three ways: on the live controllers, in the text a show command returns, or in what
 * UserDataManager reports. One test ends with quit and Start so its checks read the saved values
 * back. The creation tests move the creation start time into the past instead of waiting in game
 * time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The home base: the way between home and map, parts production, the item book, item creation, Pandora parts.
public class HomeSceneTests
{
    /// <summary>
    /// Money is seeded through Reached like any item: its id is paired with an amount in the items
    /// list.
    /// </summary>
    const int Money = GameSettings.MONEY_ID;

    // The story has passed these events and the player holds these items (id, amount, ...).
    static void Reached(int[] eventIds, params int[] items)
    {
        Play.OpeningEventSeen();
        var user = UserDataManager.Instance;
        // The badge test calls Reached a second time naming only 102 and still expects the Pandora
        // button, which needs 603, so it relies on events from an earlier call staying passed.
        Array.ForEach(eventIds, user.UpdatePastEventList);
        // The items are read in pairs, so the array must have even length: (4020302, 1) gives one
        // of item 4020302. An odd length reads one past the end and throws
        // IndexOutOfRangeException.
        for (var i = 0; i < items.Length; i += 2)
        {
            user.UpdateUserItemAmount(items[i], items[i + 1]);
        }
        user.SaveUserData();
    }

    static bool SoundPlayed(string clip)
    {
        // Only the clip a source holds is compared, skipping sources with no clip, so this is true
        // whether or not that source is still playing.
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.clip != null && s.clip.name == clip);
    }

    [Fact]
    public void HomeButtonAndCannotCleanPopupLeadHomeAndItsExitLeadsBackToTheMap()
    {
        using (var play = new Play())
        {
            Reached(new[] { 102 });
            play.Do("scene MainScene", "call GameUIController.OnClickHomeButton true", "wait 2");
            Assert.NotNull(Play.Live<HomeSceneController>());

            // Leaving home must land on the map scene that the home button was pressed from.
            play.Do("call HomeSceneController.OnClickExitHome", "wait 2");
            Assert.NotNull(Play.Live<MainSceneController>());

            // Cells 5 11 and 5 12 are tapped before 5 13, the same order MainSceneTests uses to
            // reach the rubble that opens the cannot-clean popup. The show at the end must list
            // that popup.
            var screen = play.Do("tap 5 11", "wait 2", "tap 5 12", "wait 2", "tap 5 13", "wait 2", "show");
            Assert.Contains("popup: DisableToCleanPopupController", screen);
            // The positive answer of that popup is the second way home, after the home button
            // above.
            play.Do("call DisableToCleanPopupController.OnClickPositive", "wait 2");
            Assert.NotNull(Play.Live<HomeSceneController>());
        }
    }

    [Fact]
    public void BadgesShowUnmadeBlueprintsOnlyAfterEvent102AndThePandoraButtonOnlyAfterEvent603WithParts()
    {
        using (var play = new Play())
        {
            // Event 603 is passed but 102 is not, and the only part held is 4020302, not one of
            // the Pandora parts. So neither the parts badge nor the Pandora button may show.
            Reached(new[] { 603 }, 4020302, 1);
            play.Do("scene HomeScene");
            var home = Play.Live<HomeSceneController>();
            Assert.False(home.mcPartsButtonBadge.activeInHierarchy);
            Assert.False(home.pandoraButton.activeSelf);

            // Adding 102 and 8010301, which the Pandora test lists as a held Pandora part, must
            // turn on both NEW badges. The scene is loaded again so that it reads the new state.
            Reached(new[] { 102 }, 8010301, 1);
            var screen = play.Do("scene HomeScene", "show");
            Assert.Contains("MenuButton0/mcPartsButtonBadge/Text: NEW", screen);
            Assert.Contains("MenuButton4/Label: パンドラ", screen);
            Assert.Contains("MenuButton4/pandoraButtonBadge/Text: NEW", screen);
        }
    }

    [Fact]
    public void PartsProductionRaisesBatteryAndDrillGivesThePartPlaysItsSoundAndSaves()
    {
        using (var play = new Play())
        {
            // Two parts, the bridge blueprint and 320 money are enough for all three creations
            // below.
            Reached(new[] { 102 }, 4010302, 1, 4020302, 1, GameSettings.PARTS_BRIDGE_BLUEPRINT_ID, 1, Money, 320);
            var screen = play.Do("scene HomeScene", "call HomeSceneController.OnClickMenuButton 0", "wait 1", "show");
            // Both battery and drill start at level 1, so the next level offered is 2.
            Assert.Contains("batteryInfoController/nextInfoObject/nextLevelText: 2", screen);
            Assert.Contains("drillInfoController/nextInfoObject/nextLevelText: 2", screen);
            var parts = Play.Live<MCPartsMenuPopupController>().partsInfoArray;
            // Holding the bridge blueprint shows the bridge part as makeable. The frozen part,
            // with no blueprint held, stays unknown.
            Assert.True(parts[(int)MCPartsInfoController.PartsType.Bridge].activeObject.activeSelf);
            Assert.True(parts[(int)MCPartsInfoController.PartsType.Frozen].unknownObject.activeSelf);

            // #0 is the battery entry and #1 the drill, as the item names and the levels checked
            // after the restart show.
            screen = play.Do("call MCBatteryAndDrillInfoController#0.OnClickNextInfo", "wait 1", "show");
            Assert.Contains("createPanelController/itemName: バッテリーLv2", screen);
            play.Do("call MCPartsCreatePanelController.OnClickCreate", "wait 2");
            Assert.True(SoundPlayed("SE_CreateParts"));
            play.Do("call MCBatteryAndDrillInfoController#1.OnClickNextInfo", "wait 1", "call MCPartsCreatePanelController.OnClickCreate", "wait 2");
            // The third creation is the first parts entry, which gives the bridge part checked
            // after the restart.
            play.Do("call MCPartsInfoController#0.OnClickParts", "wait 1", "call MCPartsCreatePanelController.OnClickCreate", "wait 2");
            screen = play.Do("call MCPartsMenuPopupController.OnClickCloseMain", "wait 1", "show");
            // The badge that marks unmade blueprints goes away once the bridge is made.
            Assert.DoesNotContain("mcPartsButtonBadge", screen);

            // quit followed by Start makes the checks below read the values saved from this run.
            play.Do("quit");
            play.Start();
            var user = UserDataManager.Instance;
            Assert.Equal(2, user.GetBatteryLevel());
            Assert.Equal(55, user.GetBatteryRecoverDuration());
            Assert.Equal(2, user.GetPower());
            Assert.Equal(1, user.GetItemAmount(GameSettings.PARTS_BRIDGE_ID));
            // The three creations cost 100, 50 and 150 of the 320, which leaves 20.
            Assert.Equal(320 - 100 - 50 - 150, user.GetMoneyAmount());
        }
    }

    [Fact]
    public void WorkshopsAreClosedBeforeEvent102AndRefuseTooLittleMoney()
    {
        using (var play = new Play())
        {
            // No events have been passed, so every workshop is closed. 20 money is too little for
            // the attempts made after 102.
            Reached(new int[0], 4020302, 1, Money, 20);
            play.Do("scene HomeScene");
            // Menus 0, 2 and 3 are parts production, normal creation and rapid creation. Each must
            // show its closed message in Panel0 and open no menu popup.
            foreach (var (menu, message) in new[] { (0, "現在パーツ製作は"), (2, "現在アイテム製作は"), (3, "現在アイテム製作は") })
            {
                var closed = play.Do("call HomeSceneController.OnClickMenuButton " + menu, "wait 1", "show");
                Assert.Contains("Panel0/message: " + message, closed);
                Assert.DoesNotContain("MenuPopupController", closed);
                // The message popup is closed before the next menu is tried.
                play.Do("call PopupController.OnClickClose", "wait 1");
            }

            // Once 102 is passed the parts menu opens, but the drill upgrade asks for more than
            // the 20 held.
            Reached(new[] { 102 });
            var screen = play.Do("call HomeSceneController.OnClickMenuButton 0", "wait 1",
                "call MCBatteryAndDrillInfoController#1.OnClickNextInfo", "wait 1", "call MCPartsCreatePanelController.OnClickCreate", "wait 1", "show");
            Assert.Contains("Panel0/message: おかねの所持数が足りません", screen);
            // Power stays at its starting 1 because the refused drill upgrade changed nothing.
            Assert.Equal(1, UserDataManager.Instance.GetPower());

            // The popups are closed in stack order: the message, then the create panel, then the
            // parts menu.
            play.Do("call PopupController.OnClickClose", "wait 1", "call MCPartsCreatePanelController.OnClickCancel", "call MCPartsMenuPopupController.OnClickCloseMain", "wait 1");
            // Rapid creation took 30 money in the creation test (40 fell to 30 after normal
            // creation, then to 0), so 20 is refused here and the money must stay at 20.
            screen = play.Do("call HomeSceneController.OnClickMenuButton 3", "wait 1", "call ItemCreateMenuPopupController.OnClickCreateItem", "wait 1",
                "call ItemCreateConfirmPopupController.OnClickCreate", "wait 1", "show");
            Assert.Contains("Panel0/message: おかねの所持数が足りません", screen);
            Assert.Equal(20, UserDataManager.Instance.GetMoneyAmount());
        }
    }

    [Fact]
    public void ItemBookListsHeldItemsByCategoryWithEachItemsDetail()
    {
        using (var play = new Play())
        {
            // 5010101, 6010101 and 7010101 fall into the first, second and third item groups, with
            // 3, 1 and 2 held.
            Reached(new int[0], 5010101, 3, 6010101, 1, 7010101, 2);
            var screen = play.Do("scene HomeScene", "call HomeSceneController.OnClickMenuButton 1", "wait 1", "show");
            Assert.Contains("ItemGroup0/Content/UserItemListRow(Clone)/Element0/itemAmountText: 3", screen);
            // At first only the first category is listed; the other groups show once their toggles
            // are chosen below.
            Assert.DoesNotContain("ItemGroup1", screen);

            // Element 0 of the first group is 5010101, whose name and text appear in Panel1 of the
            // detail popup.
            screen = play.Do("call UserItemListElementController#0.OnClick", "wait 1", "show");
            Assert.Contains("Panel1/name: 雨水フィルター", screen);
            Assert.Contains("Panel1/explain: 雨の都市の特産品。基地で製作できる。", screen);

            screen = play.Do("call PopupController.OnClickClose", "call UserItemListPopupController.OnSelectUserItemToggle RuinItem", "wait 1", "show");
            Assert.Contains("ItemGroup1/Content/UserItemListRow(Clone)/Element0/itemAmountText: 1", screen);
            screen = play.Do("call UserItemListPopupController.OnSelectUserItemToggle ProductItem", "wait 1", "show");
            Assert.Contains("ItemGroup2/Content/UserItemListRow(Clone)/Element0/itemAmountText: 2", screen);
        }
    }

    [Fact]
    public void NormalCreationCreatesOneEachIntervalAndATapGivesThemRapidCreationGivesTwelveAtOnce()
    {
        using (var play = new Play())
        {
            // Two different creatable items are held, and 40 money covers one normal creation (10)
            // and one rapid creation (30).
            Reached(new[] { 102 }, 5010101, 1, 5010201, 1, Money, 40);
            play.Do("scene HomeScene", "call HomeSceneController.OnClickMenuButton 2", "wait 1",
                "call ItemCreateMenuPopupController.OnClickCreateItem", "wait 1", "call ItemCreateConfirmPopupController.OnClickCreate", "wait 1");
            var user = UserDataManager.Instance;
            var data = user.GetUserItemCreateData();
            // Normal creation picks NORMAL_CREATE_AMOUNT ids, each one of the two items held.
            Assert.Equal(GameSettings.NORMAL_CREATE_AMOUNT, data.createdItemIdList.Count);
            Assert.All(data.createdItemIdList, id => Assert.Contains(id, new[] { 5010101, 5010201 }));
            Assert.Equal(30, user.GetMoneyAmount());

            // The start is moved back by two intervals with no game time in between, so two items
            // must be due and the menu badge must read 2.
            data.startCreateTime = DateTime.Now.AddSeconds(-2 * GameSettings.CREATE_ONE_ITEM_DURATION).ToString();
            Assert.Contains("itemCreateButtonBadge/itemCreateBadgeValue: 2", play.Do("wait 1", "show"));
            var screen = play.Do("call HomeSceneController.OnClickMenuButton 2", "wait 1", "show");
            Assert.Contains("popup: ItemCreateResultPopupController", screen);
            // Subtracting the 2 items held at the start leaves only what was created: the two due
            // items, collected by opening menu 2.
            Assert.Equal(2, user.GetItemAmount(5010101) + user.GetItemAmount(5010201) - 2);
            // After collection the badge counts 0 due.
            Assert.Contains("itemCreateBadgeValue: 0", play.Do("wait 1", "show"));

            play.Do("call ItemCreateResultPopupController.OnClickClose", "call ItemCreateMenuPopupController.OnClickClose", "wait 1");
            screen = play.Do("call HomeSceneController.OnClickMenuButton 3", "wait 1", "call ItemCreateMenuPopupController.OnClickCreateItem", "wait 1",
                "call ItemCreateConfirmPopupController.OnClickCreate", "wait 2", "show");
            Assert.True(SoundPlayed("SE_CreateItem"));
            // The result popup's rows are counted by their first element line, giving 4 rows for
            // the rapid batch.
            Assert.Equal(4, screen.Split('\n').Count(l => l.Contains("ItemCreateResultRow(Clone)/Element0")));
            // Rapid creation adds its whole RAPID_CREATE_AMOUNT at once, on top of the 2 collected
            // earlier.
            Assert.Equal(2 + GameSettings.RAPID_CREATE_AMOUNT, user.GetItemAmount(5010101) + user.GetItemAmount(5010201) - 2);
            // 40 less 10 for the normal creation and 30 for the rapid one leaves 0.
            Assert.Equal(0, user.GetMoneyAmount());
        }
    }

    [Fact]
    public void FinishedCreationShowsTheCompleteBadgeAndATapGivesTheRestAndEndsIt()
    {
        using (var play = new Play())
        {
            // 10 money is exactly what the normal creation took in the test above.
            Reached(new[] { 102 }, 5010101, 1, Money, 10);
            play.Do("scene HomeScene", "call HomeSceneController.OnClickMenuButton 2", "wait 1",
                "call ItemCreateMenuPopupController.OnClickCreateItem", "wait 1", "call ItemCreateConfirmPopupController.OnClickCreate", "wait 1");
            var user = UserDataManager.Instance;
            // One interval back makes one item due. Tapping the menu collects it, so the single
            // 5010101 held becomes 2.
            user.GetUserItemCreateData().startCreateTime = DateTime.Now.AddSeconds(-GameSettings.CREATE_ONE_ITEM_DURATION).ToString();
            play.Do("wait 1", "call HomeSceneController.OnClickMenuButton 2", "wait 1", "call ItemCreateResultPopupController.OnClickClose", "call ItemCreateMenuPopupController.OnClickClose", "wait 1");
            Assert.Equal(2, user.GetItemAmount(5010101));

            // Moving the start back by the whole normal duration finishes the creation: the
            // complete badge replaces the count badge.
            user.GetUserItemCreateData().startCreateTime = DateTime.Now.AddSeconds(-GameSettings.NORMAL_CREATE_DURATION).ToString();
            var screen = play.Do("wait 1", "show");
            Assert.Contains("itemCreateCompleteBadge/Text: 完了", screen);
            Assert.DoesNotContain("itemCreateBadgeValue", screen);

            play.Do("call HomeSceneController.OnClickMenuButton 2", "wait 1");
            // The 1 held at first plus all NORMAL_CREATE_AMOUNT created are held, so the tap gave
            // the rest beyond the one already collected.
            Assert.Equal(1 + GameSettings.NORMAL_CREATE_AMOUNT, user.GetItemAmount(5010101));
            // A null id list marks that no creation is running any more.
            Assert.Null(user.GetUserItemCreateData().createdItemIdList);
            Assert.DoesNotContain("itemCreateCompleteBadge", play.Do("wait 1", "show"));
        }
    }

    [Fact]
    public void PandoraMenuListsHeldPartsMarksNewOnesSeenAndShowsEachOnesInformation()
    {
        using (var play = new Play())
        {
            // 8010301 and 8010303 are held; the part types for the right arm and the left arm are
            // checked below.
            Reached(new[] { 603 }, 8010301, 1, 8010303, 1);
            var screen = play.Do("scene HomeScene", "call HomeSceneController.OnClickMenuButton 4", "wait 1", "show");
            var parts = Play.Live<PandoraPartsMenuPopupController>().partsInfoArray;
            // A held part shows its active background; a missing one, here the left arm, shows its
            // unknown background.
            Assert.True(parts[(int)PandoraPartsInfoController.PartsType.RightArm].activeBg.activeSelf);
            Assert.True(parts[(int)PandoraPartsInfoController.PartsType.LeftArm].unknownBg.activeSelf);
            Assert.Contains("Parts0/activeBg/newMark/Text: NEW", screen);
            Assert.Contains("Parts2/activeBg/newMark/Text: NEW", screen);
            // Opening the Pandora menu clears the home button badge and the saved flag for new
            // parts together.
            Assert.DoesNotContain("pandoraButtonBadge", screen);
            Assert.False(UserDataManager.Instance.ExistNewPandoraPartsData());

            // #2 picks the third parts entry, the body, and its information popup shows the name
            // in Panel1.
            screen = play.Do("call PandoraPartsInfoController#2.OnClickPartsInfo", "wait 1", "show");
            Assert.Contains("Panel1/name: パンドラの胴体", screen);

            screen = play.Do("call PopupController.OnClickClose", "call PandoraPartsMenuPopupController.OnClickClose", "wait 1",
                "call HomeSceneController.OnClickMenuButton 4", "wait 1", "show");
            // Opening the menu a second time shows no NEW marks, since the first opening marked
            // the parts as seen.
            Assert.DoesNotContain("newMark", screen);
        }
    }
}
