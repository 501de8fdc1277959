/*
 * One account row in the device change list. Init shows the portrait and nickname, and 0.1 s later
 * SetHero deserializes the account's hero JSON and adds a HeroIcon for each hero whose allPosition
 * is not None. The change button sends a ChangeDevice request carrying the current user ID, this
 * account's user ID and the device model. On success the callback opens a popup asking the player
 * to log in again.
 */
using UnityEngine;
using Server20;
using JsonFx.Json;

public class AccountItem : MonoBehaviour, iWWWResult
{
    public UISprite portrait;
    public UILabel nickName;
    public UIGrid grid;
    public UILabel button;

    private AccountInfoClass account;

    public void Init(AccountInfoClass account)
    {
        this.account = account;
        portrait.spriteName = Util.GetPortrait(account.portrait);
        nickName.text = account.nickname;
        button.text = Locale.Text("변경");
        Util.DestroyChild(grid.gameObject);
        Invoke("SetHero", 0.1f);
    }
    
    private void SetHero()
    {
        UserCharacterInfoClass[] heroList = JsonReader.Deserialize<UserCharacterInfoClass[]>(account.userCharacterData);
        for (int i = 0; i < heroList.Length; i++)
        {
            if (heroList[i].allPosition == eUnitPosition.None)
            {
                continue;
            }
            // Each icon gets a new UserCharacterInfo with only unitID copied from the parsed
            // entry.
            UserCharacterInfo hero = new UserCharacterInfo();
            hero.unitID = heroList[i].unitID;

            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "HeroIcon");
            go.transform.SetParent(grid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            HeroIcon item = go.GetComponent<HeroIcon>();
            item.Init(hero);
        }
        grid.Reposition();
    }

    public void OnClick_Change()
    {
        SoundManager.PlayButtonClick();
        RequestChangeDeviceClass request = new RequestChangeDeviceClass();
        request.userID = Singleton<DataManager>.Instance.GetUserID();
        request.changeID = account.userID;
        request.deviceModel = SystemInfo.deviceModel.ToString();
        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.ChangeDevice, request.ToJson());
    }

    /// <summary>
    /// Failures and other API types produce no reaction.
    /// </summary>
    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType == eServerAPIType.ChangeDevice && result == eServerResult.Success)
        {
            SingletonMono_Destroyable<SystemPopupManager>.Instance.Show(eSystemPopupType.NeedToReLogin, string.Empty, string.Empty, string.Empty, string.Empty);
        }
    }
}
