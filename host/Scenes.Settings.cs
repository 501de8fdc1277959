// The settings part of the Game scene: the settings popups' option rows with their real number of choices, and each
// input field shown in the label that its screen reads.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildSettings(GameObject uiRoot)
    {
        Transform boxes = uiRoot.transform.Find("MessageBox");
        T Box<T>() where T : Component => boxes.Find(typeof(T).Name).GetComponent<T>();

        // option rows: a row of choice buttons, or a slider
        SettingSound sound = Box<SettingSound>();
        sound.option = First(sound.option, 4);
        OptionButtons(sound.option[0], 2);
        OptionSlider(sound.option[1]);
        OptionButtons(sound.option[2], 2);
        OptionSlider(sound.option[3]);
        SettingGame game = Box<SettingGame>();
        game.option = First(game.option, 2);
        OptionButtons(game.option[0], 3);
        OptionButtons(game.option[1], 2);
        SettingPush push = Box<SettingPush>();
        push.option = First(push.option, 1);
        OptionButtons(push.option[0], 2);
        OptionButtons(Box<SettingPerformance>().option, 3);
        OptionButtons(Box<SettingLanguage>().option, 5);

        // an input shows what is typed in the label beside it
        SettingNickname nickname = Box<SettingNickname>();
        nickname.nicknameInput.label = nickname.nickname;
        SettingNicknamePay nicknamePay = Box<SettingNicknamePay>();
        nicknamePay.nicknameInput.label = nicknamePay.nickname;
        SettingUserInfo userInfo = Box<SettingUserInfo>();
        userInfo.nicknameInput.label = userInfo.nickname;
        SettingCoupon coupon = Box<SettingCoupon>();
        coupon.couponInput.label = coupon.coupon;
        SettingContact contact = Box<SettingContact>();
        contact.inputEmail.label = contact.emailText;
        contact.inputContent.label = contact.contentText;

        // the contact window's two tabs
        contact.tabLabel = First(contact.tabLabel, 2);
        contact.tabButton = First(contact.tabButton, 2);
        contact.tabSprite = First(contact.tabSprite, 2);
        contact.tabContent = First(contact.tabContent, 2);
    }

    static void OptionButtons(OptionItem item, int count)
    {
        item.optionButton = First(item.optionButton, count);
        item.slider.gameObject.SetActive(false);
    }

    static void OptionSlider(OptionItem item)
    {
        item.optionButton = First(item.optionButton, 0);
    }
}
