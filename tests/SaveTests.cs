/*
 * Covers saving and loading a player's progress, the start being stopped when the server reports a
 * higher version than the client's, and the zip encoding shared by the game and the test server.
 * The first test plays a new player for a minute, quits and starts again, expecting the same stage
 * and gold. The second never gets past the update popup, whose OK button quits and opens a page
 * under the server's address.
 */
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

public class SaveTests
{
    static UserData Player => Singleton<DataManager>.Instance.userData;

    [Fact]
    public void NewPlayer_StartsOnStageOne_WithDefaultData_ThenComesBackToWhatWasSaved()
    {
        TestGame.NewWorld();
        TestGame.StartGame();
        Assert.Equal("Game", UnityPlayer.ActiveSceneName);
        Assert.Equal(1, Player.GetCurrentStageLevel());
        // A new player's default asset list starts with an amount of 0 in its second entry.
        Assert.Contains("defaultAsset[1].amount: 0", TestGame.Run("show AssetUI"));
        Assert.False(Player.IsFinishedShowPrologue());

        TestGame.PlayPrologue();
        // A minute of play must earn gold and clear stages, and each new best stage must reach the
        // leaderboard.
        TestGame.Run("seconds 60");
        long gold = Player.GetAssetAmount(eAssetType.Gold);
        int stage = Player.GetClearedMaxStageLevel();
        Assert.True(gold > 0);
        // signed in to the one local player, and each new best stage went to the stage leaderboard
        Assert.Equal(GooglePlayGames.PlayGamesPlatform.LOCAL_PLAYER_ID, Singleton<GPGSManager>.Instance.GetID());
        Assert.Equal(Player.GetClearedRealMaxStageLevel(), GooglePlayGames.PlayGamesPlatform.ReportedScores["LEADERBOARD_ID_STAGE_LEVEL"]);
        UnityPlayer.Quit();

        // The restart reads back what the quit saved, so the prologue is not shown again.
        TestGame.StartGame();
        Assert.True(Player.IsFinishedShowPrologue());
        Assert.Equal(stage, Player.GetClearedMaxStageLevel());
        Assert.Equal(gold, Player.GetAssetAmount(eAssetType.Gold));
    }

    [Fact]
    public void ServerAboveTheClientsVersion_StopsTheStartAtTheUpdatePopup()
    {
        // The world's server reports version 2.0.0, so the start must stop at the update popup and
        // GameManager must never initialize.
        TestGame.NewWorld("2.0.0");
        TestGame.Launch();
        TestGame.Run("seconds 10\nclick StartManager.OnClick_Start\nseconds 20");
        Assert.False(GameManager.inited);
        Assert.True(SystemPopupManager.isShow);
        Assert.Contains("update", TestGame.Run("show SystemPopupManager"));

        TestGame.Run("click SystemPopupManager.OnClick_OK");
        Assert.True(UnityPlayer.QuitRequested);
        Assert.StartsWith(TestGame.Server.Url, UnityPlayer.LastOpenedURL);
    }

    [Fact]
    public void RequestsAreZippedAsTheServerReadsThem_AndItsAnswersAsTheGameReads()
    {
        // The text holds Korean letters, a space and JSON punctuation, so the round trips in both
        // directions cover non-ASCII text; an empty string must also survive both steps.
        string text = "{\"nickName\":\"용사 123\",\"asset\":[1,2]}";
        Assert.Equal(text, GameServer.Server.UnZip(text.ToZip()));
        Assert.Equal(text, GameServer.Server.Zip(text).ToUnZip());
        Assert.Equal(string.Empty, string.Empty.ToZip().ToUnZip());
    }
}
