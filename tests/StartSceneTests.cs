/*
 * Drives the Start scene through host commands. Each test first gets a fresh world and a
 * relaunched app. One test checks that the touch prompt shows only once loading reaches 100%, and
 * that tapping passes through the Bridge scene into Game. The other opens and closes the quit
 * popup with Escape.
 */
using UnityEngine;
using Xunit;

public class StartSceneTests
{
    [Fact]
    public void StartScene_LoadsToFullProgress_ThenTheTapLoadsTheGameThroughTheBridge()
    {
        TestGame.NewWorld();
        TestGame.Launch();
        // Straight after launch, before any simulated time, the touch prompt has not been printed
        // yet.
        Assert.DoesNotContain("touch:", TestGame.Run("show StartManager"));
        string shown = TestGame.Run("seconds 10\nshow StartManager");
        Assert.Contains("touch: Touch to Start", shown);
        // On failure, the message also lists the errors the player recorded, so a stalled load
        // shows its cause.
        Assert.True(shown.Contains("progressPercentage: 100%"), shown + string.Join("\n", UnityPlayer.Errors));
        Assert.True(UnityPlayer.FindActive<StartManager>().touch.gameObject.activeSelf);

        TestGame.Run("click StartManager.OnClick_Start");
        Assert.Equal("Bridge", UnityPlayer.ActiveSceneName);
        TestGame.Run("seconds 5");
        Assert.Equal("Game", UnityPlayer.ActiveSceneName);
    }

    [Fact]
    public void Escape_OnTheStartScene_OpensTheQuitPopup_AndEscapeAgainClosesIt()
    {
        TestGame.NewWorld();
        TestGame.Launch();
        string shown = TestGame.Run("seconds 10\nkey Escape\nshow SystemPopupManager");
        Assert.True(SystemPopupManager.isShow, shown + string.Join("\n", UnityPlayer.Errors));
        TestGame.Run("key Escape");
        Assert.False(SystemPopupManager.isShow);
    }
}
