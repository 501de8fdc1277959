/*
 * Tests the settings window's entries on one shared player: sound, language, nicknames, coupons,
 * contact, device change, game options and user info. Play builds that player once, on a server
 * whose coupon file knows one code, and starts the game again whenever a test or another class
 * left a different folder, a quit or an uninitialized game. Open closes leftover boxes and opens
 * one entry; Restart quits and starts on the same data, so saved options and data are checked
 * after a fresh start. Tests that change options, language or the data folder put them back in
 * finally blocks so the following tests start from the defaults.
 */
using System;
using System.IO;
using System.Linq;
using Server20;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    static UserData Player => Singleton<DataManager>.Instance.userData;
    static MessageBoxManager Boxes => SingletonMono_Destroyable<MessageBoxManager>.Instance;
    /// <summary>
    /// Holds the folder of the shared world; it stays null until the first Play builds it.
    /// </summary>
    static string world;

    // one player past the prologue, on a server that knows the coupon DC99A9; started anew when a test quit or left it
    static void Play()
    {
        if (world == null)
        {
            TestGame.NewWorld();
            world = TestGame.Folder;
            // The coupon file is written before the server starts, so the server reads the code at
            // start.
            File.WriteAllText(Path.Combine(world, "server", "coupons.json"), "{ \"DC99A9\": 1 }");
            TestGame.StartServer();
            TestGame.StartGame();
            TestGame.PlayPrologue();
            // Forces a save and waits until it has finished, so every later restart loads this
            // player.
            Singleton<DataManager>.Instance.ForceSaveData();
            TestGame.RunUntil(() => Player.IsFinishedSave(), 10);
        }
        else if (TestGame.Folder != world || UnityPlayer.DataFolder != world || !GameManager.inited || UnityPlayer.QuitRequested)
        {
            if (TestGame.Folder != world)
            {
                TestGame.Folder = world;
                // The server is started again only when the test folder was moved, since its data
                // lives under that folder.
                TestGame.StartServer();
            }
            UnityPlayer.DataFolder = world;
            TestGame.StartGame();
        }
        // Up to 10 leftover boxes are closed, a second apart, so the settings button is reachable.
        for (int i = 0; i < 10 && Boxes.IsActiveMessageBox(); i++) Run("click MessageBoxManager.OnClick_Close\nseconds 1");
    }

    static string Run(string commands) => TestGame.Run(commands);

    // the settings window, then one of its entries
    static void Open(string entry)
    {
        for (int i = 0; i < 10 && Boxes.IsActiveMessageBox(); i++) Run("click MessageBoxManager.OnClick_Close\nseconds 1");
        Run("click UIManager.OnClick_Setting\nseconds 1\nclick Setting.OnClick_" + entry + "\nseconds 1");
    }

    // the app closes (saving as it goes) and starts again on the same device
    static void Restart()
    {
        UnityPlayer.Quit();
        TestGame.StartGame();
    }

    /// <summary>
    /// The center label keeps its last text, so tests that compare it clear it first or compare
    /// right after their own action.
    /// </summary>
    static string Toast => SingletonMono_Destroyable<Toast>.Instance.centerLabel.text;

    /// <summary>
    /// The sliders and buttons set here must be applied at once to the music volume, close the
    /// window, and after a restart show the same choices in the window.
    /// </summary>
    [Fact]
    public void Sound_VolumesAndSwitchesApply_AndAreKeptForTheNextStart()
    {
        Play();
        Open("Sound");
        Run("click OptionButton#1.OnClick_Item\ninput OptionItem#2.slider 0.25\ninput OptionItem#4.slider 0.6\nclick SettingSound.OnClick_Apply\nseconds 1");
        Assert.Equal(0.6f, SingletonMono_Destroyable<SoundManager>.Instance.bgm.volume, 3);
        Assert.False(Boxes.IsShowMessageBox(eMessageBoxType.SettingSound));

        Restart();
        Assert.Equal(0.6f, SingletonMono_Destroyable<SoundManager>.Instance.bgm.volume, 3);
        Open("Sound");
        SettingSound sound = UnityPlayer.FindActive<SettingSound>();
        Assert.True(sound.option[0].optionButton[0].IsSelected());
        Assert.False(sound.option[0].optionButton[1].IsSelected());
        Assert.Equal(0.25f, sound.option[1].slider.value, 3);
        Assert.True(sound.option[2].optionButton[1].IsSelected());
        Assert.Equal(0.6f, sound.option[3].slider.value, 3);
    }

    [Fact]
    public void Language_AppliesOnlyWhenTheRestartIsConfirmed_ThenTheMenusSpeakIt()
    {
        Play();
        Open("Language");
        // Cancelling the restart question must leave the language at 0 and request no quit.
        Run("click OptionButton#4.OnClick_Item\nclick SettingLanguage.OnClick_Apply\nseconds 1\nclick SimpleConfirm.OnClick_Cancel\nseconds 1");
        Assert.False(UnityPlayer.QuitRequested);
        Assert.Equal(0, GameOption.GetOptionValue(eOptionType.GameLanguage));

        Run("click SettingLanguage.OnClick_Apply\nseconds 1\nclick SimpleConfirm.OnClick_Confirm");
        // Confirming asks the app to quit; after the restart the menus must show the chosen
        // language's labels. The finally block sets the language back to 0 for the tests that
        // follow.
        TestGame.RunUntil(() => UnityPlayer.QuitRequested, 10);
        try
        {
            Restart();
            Assert.Equal("ワールドマップ", SingletonMono_Destroyable<MainMenu>.Instance.menuButtonLabel[(int)eMainManu.WorldMap].text);
            Assert.Equal("ショップ", SingletonMono_Destroyable<MainMenu>.Instance.menuButtonLabel[(int)eMainManu.Store].text);
            Open("Sound");
            Assert.Contains("title: サウンド設定", Run("show SettingSound"));
        }
        finally
        {
            GameOption.SetOptionValue(eOptionType.GameLanguage, 0);
        }
    }

    // the free nickname (while the player has none): typed into the window's input, then OK
    [Theory]
    [InlineData("Hero1", "Hero1", null)]
    [InlineData("가나", "가나", null)]
    [InlineData("Hero1\nsecond line", "Hero1", null)]
    [InlineData("", null, "닉네임이 너무 짧습니다.")]
    [InlineData("Abc", null, "닉네임이 너무 짧습니다.")]
    [InlineData("Abcdefghijklmno", null, "닉네임이 너무 깁니다.")]
    [InlineData("Hero 1", null, "공백은 포함될 수 없습니다.")]
    [InlineData("Hero!", null, "특수 문자는 입력할 수 없습니다.")]
    [InlineData("영웅_1", null, "특수 문자는 입력할 수 없습니다.")]
    public void Nickname_IsAppliedOrRefused_ByItsRules(string typed, string applied, string refusal)
    {
        Play();
        // The empty nickname makes the free nickname window open; the toast is cleared so an
        // earlier message cannot match.
        Player.userSaveData.nickName = string.Empty;
        SingletonMono_Destroyable<Toast>.Instance.centerLabel.text = string.Empty;
        Open("Nickname");
        UnityPlayer.FindActive<SettingNickname>().nicknameInput.value = typed;
        Run("click SettingNickname.OnClick_Ok\nseconds 1");
        Assert.Equal(applied ?? string.Empty, Player.GetNickName());
        Assert.Equal(refusal == null, !Boxes.IsShowMessageBox(eMessageBoxType.SettingNickname));
        if (refusal != null) Assert.Equal(refusal, Toast);
    }

    [Fact]
    public void NicknameChange_CostsItsJewels_AndIsRefusedWithoutThem()
    {
        Play();
        Player.userSaveData.nickName = "Before";
        // All jewels are removed, so the paid change must be refused with a box naming the 500
        // jewels it needs.
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Jewel, -Player.GetAssetAmount(eAssetType.Jewel));
        Open("Nickname");
        Run("input SettingNicknamePay.nicknameInput After\nclick SettingNicknamePay.OnClick_Ok\nseconds 1");
        Assert.Equal("Before", Player.GetNickName());
        Assert.Contains("needAmountLabel: 500", Run("show NotEnoughAssetConfirm"));

        // 600 jewels cover the 500 price and leave 100.
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Jewel, 600);
        Open("Nickname");
        Run("input SettingNicknamePay.nicknameInput After\nclick SettingNicknamePay.OnClick_Ok\nseconds 1");
        Assert.Equal("After", Player.GetNickName());
        Assert.Equal(100, Player.GetAssetAmount(eAssetType.Jewel));
    }

    [Fact]
    public void Coupon_TheServersCodeSendsItsRewardOnce_OthersAreRefusedWithTheServersAnswer()
    {
        Play();
        Open("Coupon");
        // Waits until the coupon button is enabled again, which ends the request, then returns the
        // OK box's text and closes it, or returns null when no box appeared.
        string Enter(string code)
        {
            Run("input SettingCoupon.couponInput " + code + "\nclick SettingCoupon.OnClick_Ok");
            TestGame.RunUntil(() => UnityPlayer.FindActive<SettingCoupon>().button.isEnabled, 10);
            Run("seconds 1");
            string message = UnityPlayer.FindActive<SimpleOK>()?.message.text;
            if (message != null) Run("click SimpleOK.OnClick_Ok\nseconds 1");
            return message;
        }
        int mails = Player.mailData.mailList.Count;
        // A code one letter short is refused by a toast, with no server answer box.
        Assert.Null(Enter("DC99A"));
        Assert.Equal("쿠폰 번호를 입력하세요.", Toast);
        Assert.Equal("쿠폰 번호가 올바르지 않습니다.", Enter("ZZZ999"));
        Assert.Equal("아이템이 우편함으로 발송되었습니다.", Enter("DC99A9"));
        // The valid code sends two mails, one of them holding 5000 jewels; using it again is
        // refused and adds no mail.
        Assert.Equal(mails + 2, Player.mailData.mailList.Count);
        Assert.Contains(Player.mailData.mailList, m => m.assetList.Any(a => a.assetType == eAssetType.Jewel && a.amount == 5000));
        Assert.Equal("이미 사용된 쿠폰입니다.", Enter("DC99A9"));
        Assert.Equal(mails + 2, Player.mailData.mailList.Count);
    }

    [Fact]
    public void Contact_SendsTheAddressAndMessageToTheServer_AnEmptyMessageOrAddressIsRefused()
    {
        Play();
        int sent = TestGame.Server.Contacts.Count;
        Open("Contact");
        // A missing message and then an invalid address are each refused by their own toast, and
        // neither reaches the server.
        Run("input SettingContact.inputEmail me@example.com\nclick SettingContact.OnClick_Send\nseconds 1");
        Assert.Equal("문의 내용을 작성해주세요.", Toast);
        Run("input SettingContact.inputEmail nobody\ninput SettingContact.inputContent Hello there\nclick SettingContact.OnClick_Send\nseconds 1");
        Assert.Equal("이메일 주소를 입력해주세요.", Toast);
        Assert.Equal(sent, TestGame.Server.Contacts.Count);

        Run("input SettingContact.inputEmail me@example.com\nclick SettingContact.OnClick_Send");
        // The send is done when the server has the new contact and the window has closed.
        TestGame.RunUntil(() => TestGame.Server.Contacts.Count > sent && !Boxes.IsShowMessageBox(eMessageBoxType.SettingContact), 10);
        var contact = TestGame.Server.Contacts.Last();
        Assert.Equal(("me@example.com", "Hello there", Singleton<DataManager>.Instance.GetUserID()), ((string)contact["email"], (string)contact["contact"], (string)contact["userID"]));
        Assert.Equal("문의가 발송되었습니다.", Toast);
    }

    [Fact]
    public void DeviceChange_TheChosenAccountsDataMovesToThisDevice()
    {
        // The nickname is saved on the first device before quitting, so the server holds it for
        // the second one.
        Play();
        Player.userSaveData.nickName = "Mover";
        Singleton<DataManager>.Instance.ForceSaveData();
        TestGame.RunUntil(() => Player.IsFinishedSave(), 10);
        UnityPlayer.Quit();
        try
        {
            // another phone: its own options and user, the same server and Google account
            UnityPlayer.DataFolder = Path.Combine(world, "phone2");
            TestGame.StartGame();
            TestGame.PlayPrologue();
            string phone = Singleton<DataManager>.Instance.GetUserID();
            Open("Account");
            Run("click SettingAccount.OnClick_DeviceChange\nseconds 1\nclick SettingDeviceChange.OnClick_Button");
            TestGame.RunUntil(() => UnityPlayer.FindActive<AccountItem>() != null, 10);
            Assert.Contains("nickName: Mover", Run("seconds 1\nshow AccountItem"));
            Run("click AccountItem.OnClick_Change");
            TestGame.RunUntil(() => SystemPopupManager.isShow, 10);
            Run("click SystemPopupManager.OnClick_OK");
            Assert.True(UnityPlayer.QuitRequested);

            Restart();
            Assert.Equal("Mover", Player.GetNickName());
            // After the change and restart the phone shows the moved nickname, and it still
            // reports the user ID it had before the change.
            Assert.Equal(phone, Singleton<DataManager>.Instance.GetUserID());
        }
        finally
        {
            // The data folder goes back to the shared world, so Play starts the next test there.
            UnityPlayer.DataFolder = world;
        }
    }

    /// <summary>
    /// Choices applied in Game, Push and Performance must hold after a restart; the expected tuple
    /// is 2 and 1 for the combat options, 1 for push, which turns push off, and 0 for performance,
    /// which gives 30 frames a second.
    /// </summary>
    [Fact]
    public void GamePushAndPerformanceOptions_ApplyAndAreKept_ACancelKeepsTheOldChoice()
    {
        Play();
        try
        {
            Open("Game");
            Run("click OptionButton#3.OnClick_Item\nclick OptionButton#5.OnClick_Item\nclick SettingGame.OnClick_Apply\nseconds 1");
            Open("Push");
            Run("click OptionButton#2.OnClick_Item\nclick SettingPush.OnClick_Apply");
            Open("Performance");
            Run("click OptionButton#1.OnClick_Item\nclick SettingPerformance.OnClick_Apply\nseconds 1");
            Assert.Equal(30, Application.targetFrameRate);
            Open("Performance");
            // A new performance choice followed by Cancel must keep the earlier choice of 0.
            Run("click OptionButton#3.OnClick_Item\nclick MessageBoxManager.OnClick_Cancel\nseconds 1");

            Restart();
            Assert.Equal((2, 1, 1, 0), (GameOption.GetOptionValue(eOptionType.CombatShowText), GameOption.GetOptionValue(eOptionType.CombatTextSize),
                GameOption.GetOptionValue(eOptionType.PushArlamOnOff), GameOption.GetOptionValue(eOptionType.GamePerformance)));
            Assert.False(SingletonMono<MsgManager>.Instance.pushEnabled);
            Assert.Equal(30, Application.targetFrameRate);
            Open("Game");
            OptionItem[] shown = UnityPlayer.FindActive<SettingGame>().option;
            Assert.Equal(new[] { false, false, true }, shown[0].optionButton.Select(b => b.IsSelected()));
            Assert.Equal(new[] { false, true }, shown[1].optionButton.Select(b => b.IsSelected()));
        }
        finally
        {
            // Puts back the values the new install test expects: 0 for these three options and 2
            // for performance.
            foreach (eOptionType option in new[] { eOptionType.CombatShowText, eOptionType.CombatTextSize, eOptionType.PushArlamOnOff }) GameOption.SetOptionValue(option, 0);
            GameOption.SetOptionValue(eOptionType.GamePerformance, 2);
        }
    }

    // a new install's options: sound on at full volume, push on, high performance, the system's language
    [Theory]
    [InlineData(eOptionType.EffectSoundOnOff, 1)]
    [InlineData(eOptionType.BackgroundSoundOnOff, 1)]
    [InlineData(eOptionType.EffectSoundVolume, 1)]
    [InlineData(eOptionType.BackgroundSoundVolume, 1)]
    [InlineData(eOptionType.PushArlamOnOff, 0)]
    [InlineData(eOptionType.GamePerformance, 2)]
    [InlineData(eOptionType.GameLanguage, 0)]
    public void NewInstall_OptionDefaults(eOptionType option, int expected)
    {
        string folder = UnityPlayer.DataFolder;
        UnityPlayer.DataFolder = Path.Combine(Path.GetTempPath(), "idlehero-test-" + Guid.NewGuid().ToString("N"));
        try
        {
            GameOption.Init();
            bool slider = option == eOptionType.EffectSoundVolume || option == eOptionType.BackgroundSoundVolume;
            Assert.Equal(expected, slider ? GameOption.GetOptionSliderValue(option) : GameOption.GetOptionValue(option));
        }
        finally
        {
            UnityPlayer.DataFolder = folder;
        }
    }

    [Fact]
    public void UserInfo_SetsNameAndIcon_ThenTheIconAlone_AndTheInfoShowsThem()
    {
        // An empty nickname makes UserInfo offer both a name and an icon. Once the name is set,
        // the same entry offers only the icon window, and the user info shows the second icon and
        // the name.
        Play();
        Player.userSaveData.nickName = string.Empty;
        Open("UserInfo");
        Run("seconds 1\ninput SettingUserInfo.nicknameInput Iconic\nclick UserIconItem#7.OnClick_Select");
        int first = UnityPlayer.FindActive<UserIconItem>(7).GetIndex();
        Run("click SettingUserInfo.OnClick_Ok\nseconds 1");
        Assert.Equal(("Iconic", first, true), (Player.GetNickName(), (int)Player.userSaveData.portraitIndex, Player.IsSettingNickname()));

        Open("UserInfo");
        Run("seconds 1\nclick UserIconItem#12.OnClick_Select");
        int second = UnityPlayer.FindActive<UserIconItem>(12).GetIndex();
        Run("click SettingUserIcon.OnClick_Ok\nseconds 1");
        Assert.NotEqual(first, second);
        Assert.Equal(second, (int)Player.userSaveData.portraitIndex);

        string shown = Run("click UIManager.OnClick_UserInfo\nseconds 1\nshow ShowUserInfo");
        Assert.Contains("portrait: portrait_" + second, shown);
        Assert.Contains("nickname: Iconic", shown);
    }
}
