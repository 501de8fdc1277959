/*
 * Confirmation box for buying one store item. Show resets the stored purchase result to Failed,
 * fills the labels and enables the buttons. OnClick_Purchase sends cash items to IAPManager, which
 * reports back through the store OnResult. Items priced in other currencies are settled locally by
 * deducting the price and closing the box. When a BillingProgress message box reports back through
 * the message-box OnResult, the buttons are turned on again.
 */
using UnityEngine;

public class PurchaseConfirm : MonoBehaviour, iStoreResult, iMessageBox
{
	public UILabel title;
	public UILabel content;
	public UILabel buttonCancel;
	public UILabel buttonPurchase;
	public UIButton[] button;

	private StoreInfo item;
	private Server20.eStorePurchaseResult result;

	public void Show(StoreInfo item)
	{
		this.result = Server20.eStorePurchaseResult.Failed;
		this.item = item;

		Util.SetTitleFont(this.title);
		this.title.text  		= Locale.Text("아이템 구입");
		// The item detail comes first, followed directly by the localized question with the item
		// title in place of {0}.
		this.content.text 		= string.Format("{0}{1}", this.item.GetDetail(), string.Format(Locale.Text("{0}을 구입할까요?"), this.item.GetItemTitle(true)));
		this.buttonCancel.text 	= Locale.Text("취소");
		this.buttonPurchase.text= Locale.Text("구매");

		for(int i = 0; i < this.button.Length; i ++)
		{
			this.button[i].isEnabled = true;
		}
	}

	public void OnClick_Purchase()
	{
		SoundManager.PlayButtonClick();
		// 구매하려는 아이템이 캐쉬라면, 스토어 구매를 시작한다.
		if(this.item.GetNeedAsset() == Server20.eAssetType.Cash)
		{
			// 벌써 구매버튼 눌렸으면, 버튼 이중 누름 방지해준다.
			for(int i = 0; i < this.button.Length; i ++)
			{
				// Every button stays disabled while the store request is pending, so a second tap
				// cannot start another purchase.
				this.button[i].isEnabled = false;
			}

			// 스토어 아이템 구매 시작.
			SingletonMono<IAPManager>.Instance.BuyConsumable(this, this.item.GetRealStoreItemID());
		}
		else
		{
			// 구매 가능하면, 재화 갱신해주고 종료
			if(Singleton<DataManager>.Instance.IsEnoughAsset(this.item.GetNeedAsset(), this.item.GetNeedAmount().ToInt()))
			{
				// The price is subtracted by passing its negative amount, and the box closes with
				// Confirm only after the check above has passed.
				Singleton<DataManager>.Instance.UpdateAsset(this.item.GetNeedAsset(), -this.item.GetNeedAmount().ToInt());
				SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
			}
			else
			{
				// Without enough currency this box stays open, and a shortage box shows the asset
				// type and required amount, with this object receiving its result.
				SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.NotEnoughAssetConfirm, this.item.GetNeedAsset(), this.item.GetNeedAmount().ToInt());
			}
		}
	}

	// 결제 결과 피드백.
	public void OnResult(Server20.eRealStoreItemID itemID, Server20.eStorePurchaseResult result)
	{
		// Purchased closes the box as Confirm and Failed closes it as Cancel; Cancelled leaves it
		// open with the buttons still disabled.
		this.result = result;
		switch(result)
		{
			// 구매 성공
			case Server20.eStorePurchaseResult.Purchased:
				SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
				break;

			// 구매 실패
			case Server20.eStorePurchaseResult.Failed:
				SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Cancel);
				break;

			// 결제 취소
			case Server20.eStorePurchaseResult.Cancelled:
				break;
		}
	}

	private void DoFinishProcess()
	{
		switch(result)
		{
			// 구매 성공
			case Server20.eStorePurchaseResult.Purchased:
				SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Confirm);
				break;

			// 구매 실패
			case Server20.eStorePurchaseResult.Failed:
				SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Cancel);
				break;

			// 결제 취소!
			case Server20.eStorePurchaseResult.Cancelled:
				for(int i = 0; i < this.button.Length; i ++)
				{
					this.button[i].isEnabled = true;
				}
				break;
		}
	}

	public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
	{
		if(messageBoxType == eMessageBoxType.BillingProgress)
		{
			for(int i = 0; i < this.button.Length; i ++)
			{
				this.button[i].isEnabled = true;
			}
		}
	}
}
