/*
 * Handles coupon entry. OnClick_Ok cleans the typed code, validates it and sends it to the server,
 * and OnResult turns the server's coupon verdict into a message box. The code is read from the
 * coupon label and written back to couponInput after each cleanup step, so the field shows exactly
 * what will be checked. The button is disabled while a request is pending and re-enabled as soon
 * as any RequestCoupon answer arrives. When the server accepts a coupon of type 1, reward mail is
 * added to local user data before the success message.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingCoupon : MonoBehaviour, iMessageBox, iWWWResult
{
    public UILabel title;
    public UILabel info;
    public UILabel couponLabel;
    public UIInput couponInput;
    public UILabel coupon;
    public UIButton button;
    public UILabel buttonLabel;

    public void Show()
    {
        title.text = Locale.Text("쿠폰 입력");
        info.text = Locale.Text("6자리 쿠폰 번호를 입력해주세요.\r\n예) DC99A9");
        couponLabel.text = Locale.Text("쿠폰 번호");
        buttonLabel.text = Locale.Text("쿠폰 확인");

        button.isEnabled = true;
        coupon.text = string.Empty;
        couponInput.value = string.Empty;
    }

    public void OnClick_Ok()
    {
        SoundManager.PlayButtonClick();

        int index;

        // Everything from the first line break on is dropped, first at the platform newline and
        // then at a bare \n. For "AB12CD\nxyz" the result is "AB12CD".
        index = coupon.text.IndexOf(System.Environment.NewLine);
        if (index != -1)
        {
            coupon.text = coupon.text.Substring(0, index);
        }

        index = coupon.text.IndexOf('\n');
        if (index != -1)
        {
            coupon.text = coupon.text.Substring(0, index);
        }

        couponInput.value = coupon.text;

        // Spaces are stripped and shown back in the field, but the click still ends here, so the
        // user must press again to send. For example, "AB 12CD" becomes "AB12CD".
        if (coupon.text.IndexOf(' ') != -1)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("공백은 포함될 수 없습니다."), string.Empty);
            coupon.text = coupon.text.Replace(" ", string.Empty);
            couponInput.value = coupon.text;
            return;
        }

        if (Util.CheckingSpecialText(coupon.text) == true)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("특수 문자는 입력할 수 없습니다."), string.Empty);
            return;
        }

        // Length is checked last, after cleanup, so exactly six characters are sent; "DC99A" or
        // "DC99A9X" stop here with a toast.
        if (coupon.text.Length != 6 )
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, Locale.Text("쿠폰 번호를 입력하세요."), string.Empty);
            return;
        }
        
        // The button is re-enabled at the start of OnResult for this API, whatever the outcome.
        button.isEnabled = false;

        var request = new Server20.RequestCouponClass();
        request.userID = Singleton<DataManager>.Instance.GetUserID();
        request.couponNo = coupon.text;

        SingletonMono<WWWManager>.Instance.CallServerAPI(this,
            eServerAPIType.RequestCoupon,
            request.ToJson()
        );
    }

    /// <summary>
    /// Required by iMessageBox, because the result boxes below are shown with this object; closing
    /// them triggers nothing further.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {

    }

    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType == eServerAPIType.RequestCoupon)
        {
            button.isEnabled = true;

            // A non-Ok server result only re-enables the button; this method shows no message for
            // it.
            if (result == eServerResult.Ok)
            {
                // For RequestCoupon the data object must be a CouponResultClass, or this cast
                // throws.
                Server20.CouponResultClass resData = (Server20.CouponResultClass)data;

                // A result value not matched by any case shows nothing.
                switch (resData.result)
                {
                    case Server20.eCouponResult.NotTerm:
                        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("사용 가능한 조건에 해당되지 않습니다."));
                        break;

                    case Server20.eCouponResult.NotValid:
                        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("쿠폰 번호가 올바르지 않습니다."));
                        break;

                    case Server20.eCouponResult.Expired:
                        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("쿠폰 유효기간이 지났습니다."));
                        break;

                    case Server20.eCouponResult.Used:
                        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("이미 사용된 쿠폰입니다."));
                        break;

                    case Server20.eCouponResult.Overlap:
                        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("현재 계정에 중복 사용 가능한 쿠폰이 아닙니다."));
                        break;

                    case Server20.eCouponResult.Ok:

                        // Coupon type 1 queues two mails: one with 5000 Jewel, then one holding
                        // S-quality AssassinSword, Bow and Staff. Any other type adds no mail here
                        // but still shows the success message.
                        if (resData.couponType == 1)
                        {
                            //보석 5000개
                            MailInfo mailInfo = new MailInfo();
                            mailInfo.title = "쿠폰 보상";
                            mailInfo.assetList = new List<Server20.AssetInfoClass>();
                            mailInfo.assetList.Add(new Server20.AssetInfoClass
                            {
                                assetType = Server20.eAssetType.Jewel,
                                amount = 5000
                            });

                            Singleton<DataManager>.Instance.userData.AddMail(mailInfo, 7);

                            mailInfo = new MailInfo();
                            mailInfo.title = "쿠폰 보상";
                            mailInfo.assetList = new List<Server20.AssetInfoClass>();
                            mailInfo.assetList.Add(new Server20.AssetInfoClass
                            {
                                assetType = Server20.eAssetType.Item,
                                itemID = Server20.eItemID.AssassinSword,
                                itemQuility = Server20.eItemQuality.S
                            });

                            mailInfo.assetList.Add(new Server20.AssetInfoClass
                            {
                                assetType = Server20.eAssetType.Item,
                                itemID = Server20.eItemID.Bow,
                                itemQuility = Server20.eItemQuality.S
                            });

                            mailInfo.assetList.Add(new Server20.AssetInfoClass
                            {
                                assetType = Server20.eAssetType.Item,
                                itemID = Server20.eItemID.Staff,
                                itemQuility = Server20.eItemQuality.S
                            });

                            Singleton<DataManager>.Instance.userData.AddMail(mailInfo, 7);
                        }

                        // The field is cleared only on success, so a rejected code stays in place
                        // for correction.
                        coupon.text = string.Empty;
                        couponInput.value = string.Empty;

                        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("아이템이 우편함으로 발송되었습니다."));
                        break;
                }
            }
        }
    }
}
