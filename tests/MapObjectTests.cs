/*
 * Plays the main map through Play scripts and checks UserDataManager state, live controllers and
 * screen text for cities, ruins, factories, vending machines, Pandora parts and queued
 * notifications. Tests change user data directly, for example marking an event as past or setting
 * a time to Past, and then wait so the running scene reacts. Each test owns its Play in a using
 * block; CityReached is the shared start for the city and ruin tests. Taps name a grid number and
 * then a column number.
 */
using System;
using System.Linq;
using Xunit;

// Cities, ruins, products, the vending machine, Pandora parts and notifications on the main map.
// A cool-down is over when its time saved in the user data is set back.
public class MapObjectTests
{
    /// <summary>
    /// One minute before now, written with DateTime.ToString and read back elsewhere with
    /// DateTime.Parse in the same culture.
    /// </summary>
    static string Past => DateTime.Now.AddMinutes(-1).ToString();

    static UserDataManager User => UserDataManager.Instance;

    // Area 1 after its opening event, with the rubble beside the city cleaned.
    static MainSceneController CityReached(Play play, bool event102Seen)
    {
        // With event102Seen the city's event is already past, so the walk does not stop in
        // EventState; without it the first test sees the event start.
        Play.OpeningEventSeen();
        if (event102Seen)
        {
            User.UpdatePastEventList(102);
        }
        // Two taps, each followed by a wait, clear the rubble at (5,11) and (5,12) on the way to
        // the city.
        play.Do("scene MainScene", "tap 5 11", "wait 2", "tap 5 12", "wait 2");
        return Play.Live<MainSceneController>();
    }

    [Fact]
    public void CitySetAfterEvent102AppearsAndClearsAQuestForItsItemsAfterARetiredOne()
    {
        using (var play = new Play())
        {
            // Without event 102 seen, reaching the city starts the event and city 101 has no user
            // data yet.
            var scene = CityReached(play, false);
            Assert.IsType<EventState>(scene.GetCurrentFSMState());
            Assert.False(User.ExistUserCityData(101));

            // The event is marked past before EndEvent is called, so ending it creates city 101
            // and posts its message.
            User.UpdatePastEventList(102);
            var screen = play.Do("call MainSceneController.EndEvent 102", "wait 1", "show");
            Assert.True(User.GetAlreadyAppearFlagOfCity(101));
            Assert.True(Play.Tile(3, 12).IsObjectBase());
            Assert.Contains("MessageText: はじまりの荒野で雨の都市が作られました", screen);

            // No quest exists yet, so the city menu shows the no-quest text.
            screen = play.Do("tap 4 13", "wait 0.5", "show");
            Assert.Contains("noQuestText: 現在クエストはありません。", screen);
            play.Do("call CityMenuPopupController.OnClickClose", "wait 0.5");

            // Setting questTime to Past ends the cool-down so the retire button is reached with a
            // live quest.
            User.GetUserCityDataById(101).questTime = Past;
            screen = play.Do("wait 0.5", "tap 3 12", "wait 0.5", "call CityMenuPopupController.OnClickRetire", "wait 0.5", "show");
            Assert.Contains("popup: QuestRetirePopupController", screen);
            screen = play.Do("call QuestRetirePopupController.OnClickPositive", "wait 0.5", "show");
            Assert.Contains("message: クエストをあきらめました", screen);
            Assert.Null(User.GetQuestData(101));
            // Retiring removes the quest and pushes the quest time into the future, so no new
            // quest appears at once.
            Assert.True(DateTime.Parse(User.GetQuestTime(101)) > DateTime.Now);
            play.Do("call PopupController.OnClickClose", "wait 0.5");

            // Past again; the wait lets the scene hand out a fresh quest.
            User.GetUserCityDataById(101).questTime = Past;
            play.Do("wait 0.5");
            var quest = User.GetQuestData(101);
            // A normal quest asks for one of two items, 3 to 5 of them, and gives as much exp as
            // items asked.
            Assert.Contains(quest.itemId, new[] { 6010101, 7010101 });
            Assert.InRange(quest.itemAmount, 3, 5);
            Assert.Equal(quest.itemAmount, quest.exp);
            // Exactly the asked amount is given, so handing it over leaves 0.
            User.UpdateUserItemAmount(quest.itemId, quest.itemAmount);
            var exp = User.GetExp();

            screen = play.Do("tap 3 12", "wait 0.5", "show");
            Assert.Contains("npcName: " + MasterDataManager.Instance.GetNPCName(quest.npcId), screen);
            screen = play.Do("call CityMenuPopupController.OnClickGiveItem", "wait 2", "show");
            Assert.Contains("normalQuestClearTitle: クエストクリア！", screen);
            Assert.Equal(0, User.GetItemAmount(quest.itemId));
            Assert.Equal(exp + quest.exp, User.GetExp());
            Assert.Equal(1, User.GetQuestClearCount(101));
            Assert.Null(User.GetQuestData(101));

            play.Do("call CityMenuPopupController.OnClickCloseResult", "wait 0.5");
            // Closing the result returns the scene to normal play.
            Assert.IsType<GamePlayState>(scene.GetCurrentFSMState());
        }
    }

    [Fact]
    public void DevelopmentQuestAtTheQuestCountRefusesTooFewItemsThenGrowsTheCityOnTheMap()
    {
        using (var play = new Play())
        {
            CityReached(play, true);
            var city = User.GetUserCityDataById(101);
            // One clear short of CITY_QUEST_COUNT_TO_GROW_1, so the next normal clear reaches it
            // and the quest after that is a development quest.
            city.questClearCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_1 - 1;
            city.questTime = Past;
            play.Do("wait 0.5");
            // 5 items cover any normal quest amount of 3 to 5.
            User.UpdateUserItemAmount(User.GetQuestData(101).itemId, 5);
            play.Do("tap 3 12", "wait 0.5", "call CityMenuPopupController.OnClickGiveItem", "wait 2",
                "call CityMenuPopupController.OnClickCloseResult", "wait 0.5");
            Assert.True(User.IsDevelopmentQuest(101));

            city.questTime = Past;
            play.Do("wait 0.5");
            var quest = User.GetQuestData(101);
            Assert.Equal(6010101, quest.itemId);
            // UpdateUserItemAmount adds a delta: needing 10 while holding 2 adds 7, leaving 9, one
            // short of the quest.
            User.UpdateUserItemAmount(quest.itemId, quest.itemAmount - 1 - User.GetItemAmount(quest.itemId));
            var screen = play.Do("tap 3 12", "wait 0.5", "call CityMenuPopupController.OnClickGiveItem", "wait 0.5",
                "call CityQuestUserItemListPopupController.OnSelectUserItemToggle RuinItem",
                "call UserItemListElementController.OnClick", "wait 0.5",
                "call CityQuestUserItemListPopupController.OnClickGiveItem", "wait 0.5", "show");
            // The refused hand-over keeps the held amount unchanged.
            Assert.Contains("message: 所持数が足りません", screen);
            Assert.Equal(quest.itemAmount - 1, User.GetItemAmount(quest.itemId));

            // Adding 1 brings the amount to exactly what the quest asks.
            User.UpdateUserItemAmount(quest.itemId, 1);
            // Closes the message, the list and the menu popups, then repeats the hand-over.
            screen = play.Do("call PopupController.OnClickClose", "call CityQuestUserItemListPopupController.OnClickCancel",
                "call CityQuestUserItemListPopupController.OnClickClose", "wait 0.5",
                "call CityMenuPopupController.OnClickGiveItem", "wait 0.5",
                "call CityQuestUserItemListPopupController.OnSelectUserItemToggle RuinItem",
                "call UserItemListElementController.OnClick", "wait 0.5",
                "call CityQuestUserItemListPopupController.OnClickGiveItem", "wait 2", "show");
            Assert.Contains("developmentQuestMessage: ありがとう！ / 古い歯車のおかげで街が大きくなったよ！", screen);
            // The development quest raises the city to level 2 and adds item 5010201 to the user
            // data.
            Assert.Equal(2, User.GetCityLevel(101));
            Assert.True(User.ExistItemData(5010201));

            play.Do("call CityMenuPopupController.OnClickCloseResult", "wait 0.5", "call PopupController.OnClickClose", "wait 1.5");
            // Once the popups close, the grown city shows base object 42 on the map.
            Assert.Equal(42, Play.Tile(4, 13).ObjectBaseId);
        }
    }

    [Fact]
    public void RuinAppearsAfterEvent103AndADigShowsTheItemsItGives()
    {
        using (var play = new Play())
        {
            var scene = CityReached(play, true);
            // Tapping (4,14) starts an event, which the test ends by hand after marking 103 past.
            play.Do("tap 4 14", "wait 2");
            Assert.IsType<EventState>(scene.GetCurrentFSMState());
            User.UpdatePastEventList(103);
            play.Do("call MainSceneController.EndEvent 103", "wait 1");
            Assert.True(Play.Tile(3, 15).IsObjectBase());

            // The ruin's menu opens fully charged, so a dig is possible straight away.
            var screen = play.Do("tap 4 16", "wait 1", "show");
            Assert.Contains("leftTimeText: 充電完了", screen);
            var money = User.GetMoneyAmount();
            screen = play.Do("call RuinMenuPopupController.OnClickDig", "wait 3", "show");
            Assert.Contains("normalResultText: 次のアイテムを入手しました。", screen);
            // Counts the result icons actually shown.
            var shown = Play.Live<RuinMenuPopupController>().resultGroup.items.Count(i => i.iconObject.activeSelf);
            Assert.InRange(shown, 5, 10);
            // Every shown icon is either one item 6010101 or one unit of money gained, e.g. 7
            // icons from 4 items and 3 money.
            Assert.Equal(shown, User.GetItemAmount(6010101) + User.GetMoneyAmount() - money);
            Assert.Equal(1, User.GetDigCount(101));
            // A dig sets the next dig time in the future.
            Assert.True(DateTime.Parse(User.GetDigTime(101)) > DateTime.Now);

            play.Do("call RuinMenuPopupController.OnClickClose false", "wait 1");
            Assert.IsType<GamePlayState>(scene.GetCurrentFSMState());
        }
    }

    [Fact]
    public void RuinChargeSpendsABatteryPackBeforeTheDigTimeAndDigCountsRaiseTheLevel()
    {
        using (var play = new Play())
        {
            CityReached(play, true);
            User.UpdatePastEventList(103);
            play.Do("tap 4 14", "wait 2");
            // Two short of RUIN_DIG_COUNT_TO_LEVELUP_1: the dig here makes it one short, and the
            // dig after charging reaches it.
            User.GetUserRuinDataById(101).digCount = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_1 - 2;
            play.Do("tap 3 15", "wait 1", "call RuinMenuPopupController.OnClickDig", "wait 3",
                "call RuinMenuPopupController.OnClickClose false", "wait 1");
            // After a dig the flag is false; a failed charge without a battery pack keeps it
            // false.
            Assert.False(User.GetWaitForDiggingFlag(101));

            var screen = play.Do("tap 3 15", "wait 1", "call RuinMenuPopupController.OnClickFullCharge", "wait 1",
                "call DigBatteryChargePopupController.OnClickPositive", "wait 1", "show");
            Assert.Contains("message: バッテーリーパックを持っていません", screen);
            Assert.False(User.GetWaitForDiggingFlag(101));

            // One pack lets the full charge go through, setting the flag and using the pack up.
            User.UpdateUserItemAmount(GameSettings.BATTERY_PACK_ID, 1);
            screen = play.Do("call PopupController.OnClickClose", "call RuinMenuPopupController.OnClickFullCharge", "wait 1",
                "call DigBatteryChargePopupController.OnClickPositive", "wait 1", "show");
            Assert.Contains("leftTimeText: 充電完了", screen);
            Assert.True(User.GetWaitForDiggingFlag(101));
            Assert.Equal(0, User.GetItemAmount(GameSettings.BATTERY_PACK_ID));

            // This dig reaches the threshold, raising the ruin to level 2 and resetting its dig
            // count to 0.
            screen = play.Do("call RuinMenuPopupController.OnClickDig", "wait 4", "show");
            Assert.Contains("newLevelValue: 2", screen);
            Assert.Equal(2, User.GetRuinLevel(101));
            Assert.Equal(0, User.GetDigCount(101));
        }
    }

    [Fact]
    public void ProductAppearsAfterItsDelayAndATapGivesItsItemOnceMade()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            // Taps clear the path down to the factory at (6,14), which is not yet shown.
            play.Do("scene MainScene", "tap 6 11", "wait 2", "tap 6 13", "wait 2");
            var factory = (GameObjectTileController)Play.Tile(6, 14);
            Assert.False(factory.IsObjectBase());

            var product = User.GetUserProductDataById(101);
            // A past appearTime makes the factory appear; its product icon stays hidden until
            // productTime is past too.
            product.appearTime = Past;
            play.Do("wait 1");
            Assert.True(factory.IsObjectBase());
            Assert.False(factory.rebirthObjectIconObject.activeSelf);

            product.productTime = Past;
            play.Do("wait 1");
            Assert.True(factory.rebirthObjectIconObject.activeSelf);
            Assert.Equal(MasterDataManager.Instance.GetItemSprite(7010101), factory.rebirthObjectIcon.sprite);

            play.Do("tap 6 14");
            Assert.Equal(1, User.GetItemAmount(7010101));
            Assert.NotNull(Play.Live<GetProductEffectController>());
            // Collecting sets the next product time more than 9 minutes ahead, so the second tap
            // gives nothing and the icon hides.
            Assert.True(DateTime.Parse(product.productTime) > DateTime.Now.AddMinutes(9));
            play.Do("wait 1", "tap 6 14", "wait 1");
            Assert.Equal(1, User.GetItemAmount(7010101));
            Assert.False(factory.rebirthObjectIconObject.activeSelf);
        }
    }

    [Fact]
    public void VendingMachineAppearsInTheAreaSellsWhatCanBePaidForAndLeavesWhenSoldOut()
    {
        using (var play = new Play())
        {
            Play.OpeningEventSeen();
            User.UpdateUserItemAmount(6010101, 1);
            // Not yet appeared and an appear time in the past make the machine spawn when the
            // scene loads.
            User.UpdateAlreadyAppearFlagOfVendingMachine(false);
            var vending = User.GetUserVendingMachineData();
            vending.appearTime = Past;
            var screen = play.Do("scene MainScene", "wait 1", "show");
            Assert.Contains("MessageText: 不思議な自販機がどこかに生成されました", screen);
            Assert.Equal(1, vending.currentMap);
            // Vector2Int takes column then grid, the order of the map's allowed positions.
            Assert.Contains(new UnityEngine.Vector2Int(vending.currentColumnNo, vending.currentGridNo),
                MasterDataManager.Instance.GetMapDataById(1).vendingMachinePositionArray);
            var machine = Play.Tile(vending.currentGridNo, vending.currentColumnNo);
            Assert.True(machine.IsObjectBase());

            play.Do("tap " + vending.currentGridNo + " " + vending.currentColumnNo, "wait 1");
            var slots = Play.Live<VendingMachineMenuPopupController>().itemSlotArray;
            // Slots list VENDING_MACHINE_ITEM_ARRAY in order; only slots with a cost show a
            // purchase button.
            Assert.Equal(GameSettings.VENDING_MACHINE_ITEM_ARRAY, slots.Select(s => s.itemId));
            var forSale = slots.Where(s => s.costData != null).ToList();
            Assert.Equal(vending.costDataList.Count, forSale.Count);
            Assert.All(slots, s => Assert.Equal(s.costData != null, s.purchaseButton.activeSelf));

            foreach (var slot in forSale)
            {
                var cost = slot.costData;
                // "#" plus the slot index picks one of the several slot controllers.
                var tapSlot = "call VendingMachineSlotController#" + Array.IndexOf(slots, slot) + ".OnClickSlot";
                // One cost item short, so the purchase popup shows the disabled button.
                User.UpdateUserItemAmount(cost.costItemId, cost.costItemAmount - 1 - User.GetItemAmount(cost.costItemId));
                screen = play.Do(tapSlot, "wait 0.5", "show");
                Assert.Contains("disableButton/disableButtonText: 購入", screen);
                play.Do("call VendingMachineItemPurchasePopupController.OnClickNegative", "wait 0.5");

                // Adding 1 makes the held amount equal the cost, so buying leaves 0 of it and one
                // more of the slot's item.
                User.UpdateUserItemAmount(cost.costItemId, 1);
                var had = User.GetItemAmount(slot.itemId);
                screen = play.Do(tapSlot, "wait 0.5", "show");
                Assert.DoesNotContain("disableButtonText", screen);
                play.Do("call VendingMachineItemPurchasePopupController.OnClickPositive", "wait 0.5");
                Assert.Equal(had + 1, User.GetItemAmount(slot.itemId));
                Assert.Equal(0, User.GetItemAmount(cost.costItemId));
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<UnityEngine.Animator>(), a => a.name.StartsWith("VendingMachineEffect"));
                screen = play.Do("wait 0.5", "show");
                Assert.Contains("titleText: アイテムを入手しました", screen);
                play.Do("call PopupController.OnClickClose", "wait 0.5");
            }

            // With every priced slot bought, closing the menu removes the machine and sets the
            // next appearance over 29 minutes away.
            play.Do("call VendingMachineMenuPopupController.OnClickClose", "wait 2");
            Assert.False(machine.IsObjectBase());
            Assert.False(vending.alreadyAppear);
            Assert.True(DateTime.Parse(vending.appearTime) > DateTime.Now.AddMinutes(29));
            Assert.IsType<GamePlayState>(Play.Live<MainSceneController>().GetCurrentFSMState());
        }
    }

    [Fact]
    public void FirstVendingMachineInArea4SellsThePandoraPartForStonesThenLeaves()
    {
        using (var play = new Play())
        {
            User.UpdatePastEventList(401);
            // 25 stones against a cost of 20 leave 5 after the purchase.
            User.UpdateUserItemAmount((int)ItemId.Stone, 25);
            StoryEventTests.Enter(play, 4);
            // Slot 4 of the machine at (35,13) is the Pandora part.
            play.Do("tap 35 13", "wait 1", "call VendingMachineSlotController#4.OnClickSlot", "wait 0.5");
            Assert.Contains("costText: 交換コスト：石 x20", play.Do("show"));
            play.Do("call VendingMachineItemPurchasePopupController.OnClickPositive", "wait 1", "call PopupController.OnClickClose",
                "wait 0.5", "call VendingMachineMenuPopupController.OnClickClose", "wait 2");
            Assert.Equal(5, User.GetItemAmount((int)ItemId.Stone));
            Assert.NotNull(User.GetPandoraPartsData(GameSettings.LAST_HOPE_ID));
            Assert.False(User.GetUserVendingMachineData().alreadyAppear);
            Assert.False(Play.Tile(35, 13).IsObjectBase());
        }
    }

    [Fact]
    public void PandoraPartsTapStartsEvent603WhoseEndMeetsArea6sClearCondition()
    {
        using (var play = new Play())
        {
            // Area 6 entered from area 5's right edge, with the magma part and the level of the way there.
            foreach (var eventId in new[] { 101, 102, 601, 602 })
            {
                User.UpdatePastEventList(eventId);
            }
            User.OpenNewMap(5);
            User.AddToRightEdgeGridList(5, 49);
            User.OpenNewMap(6);
            User.UpdateCurrentMapId(6);
            User.UpdateUserItemAmount(GameSettings.PARTS_MAGMA_ID, 1);
            User.LevelUp();
            User.LevelUp();
            play.Do("scene MainScene");
            // Taps run from grid 48 down to 43 on column 3, clearing the way to the part at
            // (42,3).
            for (var gridNo = 48; gridNo >= 43; gridNo--)
            {
                play.Do("tap " + gridNo + " 3", "wait 1");
            }
            Assert.True(Play.Tile(42, 3).IsObjectBase());
            Assert.False(User.DidAchieveClearCondition(6));

            // Tapping the part starts an event and removes it from the map.
            play.Do("tap 42 3", "wait 1");
            var scene = Play.Live<MainSceneController>();
            Assert.IsType<EventState>(scene.GetCurrentFSMState());
            Assert.False(Play.Tile(42, 3).IsObjectBase());

            User.UpdatePastEventList(603);
            var screen = play.Do("call MainSceneController.EndEvent 603", "wait 1", "show");
            Assert.True(User.DidAchieveClearCondition(6));
            Assert.Contains("MessageText: 基地のパンドラメニューが解放されました", screen);

            // After quit and Start, the part does not come back on the map.
            play.Do("quit");
            play.Start();
            play.Do("scene MainScene");
            Assert.False(Play.Tile(42, 3).IsObjectBase());
        }
    }

    [Fact]
    public void NotificationsWaitForQueuedStatesSurviveARestartAndShowOneAfterAnother()
    {
        using (var play = new Play())
        {
            play.Do("scene MainScene", "wait 1");
            var scene = Play.Live<MainSceneController>();
            // The scene's state table must be filled before notifications are queued.
            Assert.NotEmpty(scene.stateDic);
            NotificationManager.Instance.ShowNotification(scene, NotificationType.VendingMachineAppear);
            NotificationManager.Instance.ShowNotification(scene, NotificationType.EnablePandora);
            // Neither notification is shown within the first second; both stay queued in the user
            // data.
            var screen = play.Do("wait 1", "show");
            Assert.DoesNotContain("MessageText", screen);
            Assert.Equal(2, User.GetNotificationMessageCount());

            play.Do("quit");
            play.Start();
            Play.OpeningEventSeen();
            // After a restart the first queued message shows and one stays queued; the second
            // shows within six more seconds, emptying the queue.
            screen = play.Do("scene MainScene", "wait 1", "show");
            Assert.Contains("MessageText: 不思議な自販機がどこかに生成されました", screen);
            Assert.Equal(1, User.GetNotificationMessageCount());
            screen = play.Do("wait 6", "show");
            Assert.Contains("MessageText: 基地のパンドラメニューが解放されました", screen);
            Assert.Equal(0, User.GetNotificationMessageCount());
        }
    }
}
