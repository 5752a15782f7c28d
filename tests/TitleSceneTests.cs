/*
 * Checks the title screen and the opening. On a first start a tap plays the opening and sets the
 * watched flag, the main scene follows later, and on the next start a tap goes straight to the
 * main scene.
 */
using Xunit;

public class TitleSceneTests
{
    [Fact]
    public void FirstTapPlaysTheOpeningThenTheMainMapAndLaterStartsSkipIt()
    {
        using (var play = new Play())
        {
            var title = play.Do("show");
            Assert.Contains("versionText: Ver. 1.0.3", title);
            Assert.Contains("TapToStart/Text:", title);

            // Five seconds in, the opening is still playing in the title scene; the watched flag
            // is already set.
            play.Do("call TitleSceneController.OnTapScreen", "wait 5");
            Assert.True(UserDataManager.Instance.GetOptionData().watchOpening);
            Assert.NotNull(Play.Live<TitleSceneController>());

            play.Do("wait 35");
            Assert.NotNull(Play.Live<MainSceneController>());

            play.Do("quit");
            // Same data folder, so the saved flag skips the opening.
            play.Start();
            play.Do("call TitleSceneController.OnTapScreen", "wait 2");
            Assert.NotNull(Play.Live<MainSceneController>());
        }
    }
}
