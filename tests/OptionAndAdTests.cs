/*
 * Drives the option menu and the reward ad through typed commands on a fresh data folder, then
 * checks the widgets, the in-memory user data and the saved JSON. The ad tests start online,
 * because the ad button shows only then. The first test covers a failed ad load, then a filled
 * one. The second covers the cool time, the battery popup's ad offer, bomb mode and offline
 * starts. The option test covers the sliders, language, gifts and the store review link. The movie
 * test covers the unlock and playback of the opening.
 */
using System;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class OptionAndAdTests
{
    /// <summary>
    /// Parses the saved UserData JSON, so asserts see what reached storage and not just the
    /// in-memory state.
    /// </summary>
    static UserData Saved()
    {
        return JsonUtility.FromJson<UserData>(SaveDataControl.GetStringData("UserData"));
    }

    [Fact]
    public void RewardAdFailsWithAMessageThenAFilledAdGivesBatteryPacksAndStartsTheCoolTime()
    {
        using (var play = new Play(online: true))
        {
            // Without this the opening event of area 1 would still be pending and would come
            // first.
            Play.OpeningEventSeen();
            play.Do("scene MainScene", "wait 0.3");
            var scene = Play.Live<MainSceneController>();
            var ui = scene.uiController;
            Assert.True(ui.adButtonObject.activeSelf);
            Assert.True(ui.adButtonEnable.activeSelf);

            // With no ad filled yet, confirming the popup ends in a failure message, hides the
            // loading indicator again and gives no battery packs.
            var screen = play.Do("call GameUIController.OnClickAdButton", "wait 0.3", "show");
            Assert.Contains("popup: RewardAdPopupController", screen);
            screen = play.Do("call RewardAdPopupController.OnClickPositive", "wait 0.3", "show");
            Assert.Contains("message: 広告情報の取得に失敗しました。", screen);
            Assert.False(ui.rewardAdPopupController.loadingIndicator.activeSelf);
            Assert.Equal(0, UserDataManager.Instance.GetItemAmount(GameSettings.BATTERY_PACK_ID));

            // Queues a filled ad whose reward is two of type Reward_BatteryPack; the next confirm
            // grants them as battery packs.
            RewardBasedVideoAd.StandInFill(new Reward { Type = "Reward_BatteryPack", Amount = 2 });
            // The failure message is closed first so the ad button and the reward popup can be
            // opened again.
            screen = play.Do("call PopupController.OnClickClose", "wait 0.3",
                "call GameUIController.OnClickAdButton", "wait 0.3", "call RewardAdPopupController.OnClickPositive", "wait 0.3", "show");
            Assert.Equal(2, UserDataManager.Instance.GetItemAmount(GameSettings.BATTERY_PACK_ID));
            Assert.Contains("popup: PopupController", screen);
            Assert.Contains("Amount: 2", screen);
            Assert.False(ui.rewardAdPopupController.loadingIndicator.activeSelf);
            // The reward is written to the saved item list too, with the same amount of 2.
            Assert.Equal(2, Saved().userItemDataList.Single(i => i.itemId == GameSettings.BATTERY_PACK_ID).itemAmount);
            // The enable time is saved as a parsable date string; it must lie later than now plus
            // the cool time less a minute, so the cool time began on this reward.
            Assert.True(DateTime.Parse(Saved().adEnableTime) > DateTime.Now.AddSeconds(GameSettings.REWARD_AD_COOL_TIME - 60));
            Assert.False(ui.adButtonEnable.activeSelf);
            Assert.True(ui.adButtonDisable.activeSelf);
            // The countdown shows minutes and seconds; the pattern takes only 14:ss or 15:ss, so
            // it must change together with REWARD_AD_COOL_TIME.
            Assert.Matches(@"^1[45]:\d\d$", ui.adCoolTimeText.text);
        }
    }

    [Fact]
    public void AdButtonHidesOfflineAndInBombModeAndTheBatteryPopupOffersTheAdOnlyAfterTheCoolTime()
    {
        using (var play = new Play(online: true))
        {
            Play.OpeningEventSeen();
            // Moves the enable time a full cool time ahead, so the ad starts disabled;
            // UpdateAdEnableTime(-1) later moves it into the past.
            UserDataManager.Instance.UpdateAdEnableTime(GameSettings.REWARD_AD_COOL_TIME);
            // With the battery lowered by 50, the tap on rubble at 6 11 opens the battery recovery
            // popup.
            UserDataManager.Instance.UpdateCurrentBattery(-50);
            play.Do("scene MainScene", "wait 0.3");
            var ui = Play.Live<MainSceneController>().uiController;
            Assert.True(ui.adButtonDisable.activeSelf);

            play.Do("tap 6 11", "wait 0.3");
            var battery = ui.batteryRecoverPopupController;
            Assert.Contains("BatteryRecoverPopupController", Host.OpenPopups());
            // While the cool time runs, the battery popup does not offer the ad.
            Assert.False(battery.adButton.activeSelf);

            UserDataManager.Instance.UpdateAdEnableTime(-1);
            // The popup sets its ad button when it opens, so it is closed and opened again after
            // the enable time changes.
            play.Do("call BatteryRecoverPopupController.OnClickNegative", "wait 0.3", "tap 6 11", "wait 0.3");
            Assert.True(ui.adButtonEnable.activeSelf);
            Assert.True(battery.adButton.activeSelf);
            play.Do("call BatteryRecoverPopupController.OnClickWatchAd", "wait 0.3");
            // Choosing the ad from the battery popup leaves the reward ad popup as the only one
            // open.
            Assert.Equal(new[] { "RewardAdPopupController" }, Host.OpenPopups());

            // One bomb is given so that the bomb select list has an item at index 0; choosing it
            // enters bomb mode, which hides the ad button until the bomb is cancelled.
            UserDataManager.Instance.UpdateUserItemAmount(GameSettings.BOMB_1_ID, 1);
            play.Do("call RewardAdPopupController.OnClickNegative", "wait 0.3",
                "call GameUIController.OnClickBomb", "wait 0.3", "call BombSelectPopupController.OnClickItem 0", "wait 0.3");
            Assert.False(ui.adButtonObject.activeSelf);
            play.Do("call GameUIController.OnClickCancelBomb", "wait 0.3");
            Assert.True(ui.adButtonObject.activeSelf);

            // Start() defaults to offline, and the data folder is kept, so this is the next launch
            // without a network, and the ad button stays hidden.
            play.Do("quit");
            play.Start();
            play.Do("scene MainScene", "wait 0.3");
            Assert.False(Play.Live<MainSceneController>().uiController.adButtonObject.activeSelf);
        }
    }

    [Fact]
    public void OptionMenuSetsVolumesAndLanguageGivesGiftsFourAtATimeAndOpensTheReview()
    {
        using (var play = new Play())
        {
            var screen = play.Do("scene HomeScene", "call HomeSceneController.OnClickOption", "wait 1", "show");
            var option = Play.Live<OptionMenuPopupController>();
            Assert.Contains("popup: OptionMenuPopupController", screen);
            // On fresh data the language is Japanese, both volumes are 1, the user id is empty and
            // the gift button shows, since no gift has been taken yet.
            Assert.Contains("selectedLanguageText: 日本語", screen);
            Assert.Equal(1f, option.bgmSlide.value);
            Assert.Equal(1f, option.seSlider.value);
            Assert.Equal("", option.userIdText.text);
            Assert.True(option.giftButton.activeSelf);

            // Setting the slider values directly runs their handlers: the BGM source and every SE
            // source take the new volume at once, and both values are saved.
            option.bgmSlide.value = 0.25f;
            option.seSlider.value = 0.5f;
            var sound = Play.Live<SoundController>();
            Assert.Equal(0.25f, sound.bgmControl.bgmAudioSource.volume);
            Assert.All(sound.seControl.seAudioSourceArray, s => Assert.Equal(0.5f, s.volume));
            Assert.Equal(0.25f, Saved().optionData.bgmVolume);
            Assert.Equal(0.5f, Saved().optionData.seVolume);

            // Language button 1 selects English; the selection popup closes itself and the option
            // menu shows the new name.
            screen = play.Do("call OptionMenuPopupController.OnClickLanguage", "wait 1",
                "call LanguageSelectionPopupController.OnClickLanguageButton 1", "wait 1", "show");
            Assert.Contains("selectedLanguageText: English", screen);
            Assert.DoesNotContain("LanguageSelectionPopupController", screen);
            Assert.Equal(Language.English, Saved().optionData.selectedLanguage);

            var getItem = Play.Live<HomeSceneController>().uiController.popupController.getItemGroup;
            play.Do("call OptionMenuPopupController.OnClickGetGift", "wait 1");
            // The gifts come in pages of four: the first page shows four items and grants money up
            // to 300.
            Assert.Equal(4, getItem.itemArray.Count(i => i.activeSelf));
            Assert.Equal(300, UserDataManager.Instance.GetItemAmount(GameSettings.MONEY_ID));
            play.Do("call PopupController.OnClickClose", "wait 1");
            // Closing the first page shows the one gift left; closing that ends the run.
            Assert.Equal(1, getItem.itemArray.Count(i => i.activeSelf));
            Assert.Contains("PopupController", Host.OpenPopups());
            play.Do("call PopupController.OnClickClose", "wait 1");
            Assert.False(option.giftButton.activeSelf);
            // After that the gift button hides, and every master gift id is saved as taken, in
            // master order.
            Assert.Equal(MasterDataManager.Instance.GetGiftDataArray().Select(g => g.giftId), Saved().getGiftIdList);
            Assert.Equal(3, UserDataManager.Instance.GetItemAmount(GameSettings.BATTERY_PACK_ID));

            // OpenURL is checked through console output, so stdout is captured; the finally block
            // puts it back even when the call throws, so later tests still print.
            var log = new System.IO.StringWriter();
            var stdout = Console.Out;
            Console.SetOut(log);
            try
            {
                play.Do("call OptionMenuPopupController.OnClickReview");
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // The review button opens the store page of the app by its package id.
            Assert.Contains("OpenURL: market://details?id=com.example.game", log.ToString());

            play.Do("call OptionMenuPopupController.OnClickClose", "wait 1");
            Assert.Empty(Host.OpenPopups());
        }
    }

    [Fact]
    public void MoviePopupEnablesTheWatchedOpeningWhichPlaysThenReturnsToTheHomeMusic()
    {
        using (var play = new Play())
        {
            play.Do("scene HomeScene", "call HomeSceneController.OnClickOption", "wait 1", "call OptionMenuPopupController.OnClickMovie", "wait 1");
            var movies = Play.Live<MovieSelectionPopupController>();
            // Movie 0 is the opening; its button stays disabled until the opening has been
            // watched.
            Assert.True(movies.disableButtons[0].activeSelf);
            Assert.False(movies.activeButtons[0].activeSelf);

            // The flag is only set in memory; the popup reads it again when it is reopened.
            UserDataManager.Instance.GetOptionData().watchOpening = true;
            play.Do("call MovieSelectionPopupController.OnClickClose", "wait 1", "call OptionMenuPopupController.OnClickMovie", "wait 1");
            Assert.True(movies.activeButtons[0].activeSelf);
            Assert.False(movies.disableButtons[0].activeSelf);
            // The other movies stay locked, since only the opening flag was set.
            Assert.All(movies.activeButtons.Skip(1), b => Assert.False(b.activeSelf));
            Assert.All(movies.disableButtons.Skip(1), b => Assert.True(b.activeSelf));

            var bgm = Play.Live<SoundController>().bgmControl.bgmAudioSource;
            // Playing movie 0 opens the play popup, switches the BGM to the opening track and
            // shows the first opening picture.
            play.Do("call MovieSelectionPopupController.OnClickMovieButton 0", "wait 1");
            var opening = Play.Live<OpeningMovieController>();
            Assert.Contains("MoviePlayPopupController", Host.OpenPopups());
            Assert.Equal("BGM_Opening", bgm.clip.name);
            Assert.True(opening.op1.activeSelf);

            // After 32 seconds the movie has ended by itself: the popup is closed, the home BGM is
            // back and the opening controller is inactive.
            play.Do("wait 32");
            Assert.DoesNotContain("MoviePlayPopupController", Host.OpenPopups());
            Assert.Equal("BGM_Home", bgm.clip.name);
            Assert.False(opening.gameObject.activeSelf);

            // Closing after 3 seconds leaves the same end state, with op1 hidden too.
            play.Do("call MovieSelectionPopupController.OnClickMovieButton 0", "wait 3", "call MoviePlayPopupController.OnClickClose", "wait 1");
            Assert.DoesNotContain("MoviePlayPopupController", Host.OpenPopups());
            Assert.Equal("BGM_Home", bgm.clip.name);
            Assert.False(opening.op1.activeSelf);
        }
    }
}
