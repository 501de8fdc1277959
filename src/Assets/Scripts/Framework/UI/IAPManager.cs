/*
 * Connects the store UI to Unity IAP and the game server. Init registers each cash-priced store
 * item as a consumable product whose ID is the lower-cased item enum name. BuyConsumable records
 * the caller and item, opens a progress box and starts the store purchase. ProcessPurchase sends
 * the receipt to the server, and the server's verdict, a store failure or a setup error each end
 * in Finish, which closes the progress box, clears purchasing and reports to the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using JsonFx.Json;
using Server20;

// 스토어(Unity IAP) 결제 흐름: 결제 요청 -> 스토어 결제 -> 서버 영수증 검증 -> 결과 통보
// 서버 검증을 통과하지 못한 결제는 아무것도 지급하지 않는다.
public class IAPManager : SingletonMono<IAPManager>, IStoreListener, iWWWResult
{
    private IStoreController storeController;
    private IExtensionProvider extensionProvider;

    private iStoreResult caller;
    private eRealStoreItemID purchasingItemID;
    /// <summary>
    /// Set in BuyConsumable and cleared only in coFinish; Finish does nothing while it is false.
    /// </summary>
    private bool purchasing;

    #region Init

    public void Init()
    {
        // Returns early so repeated calls do not register products twice.
        if (IsInitialized())
            return;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // 현금으로 파는 상점 상품을 스토어 상품으로 등록한다.
        List<StoreInfo> itemList = Singleton<DataManager>.Instance.userData.storeData.itemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].GetNeedAsset() != eAssetType.Cash)
                continue;

            builder.AddProduct(GetProductID(itemList[i].GetRealStoreItemID()), ProductType.Consumable);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    public bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    public string GetProductID(eRealStoreItemID itemID)
    {
        // Product IDs in the store must match the enum name in all lower case.
        return itemID.ToString().ToLower();
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        extensionProvider = extensions;
    }

    /// <summary>
    /// Leaves both controllers null, so IsInitialized stays false and BuyConsumable ends with the
    /// cannot-connect message.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    #endregion Init

    #region Purchase

    public void BuyConsumable(iStoreResult caller, eRealStoreItemID itemID)
    {
        // A second request while one is pending is dropped without any callback.
        if (purchasing)
            return;

        this.caller = caller;
        this.purchasingItemID = itemID;
        this.purchasing = true;

        // The progress box opens before the checks, so even early failures go through Finish,
        // which closes it.
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(caller as iMessageBox, eMessageBoxType.BillingProgress);

        if (!IsInitialized())
        {
            Finish(eStorePurchaseResult.Failed, Locale.Text("스토어에 연결할 수 없습니다."));
            return;
        }

        Product product = storeController.products.WithID(GetProductID(itemID));
        if (product == null || !product.availableToPurchase)
        {
            Finish(eStorePurchaseResult.Failed, Locale.Text("구매할 수 없는 상품입니다."));
            return;
        }

        storeController.InitiatePurchase(product);
    }

    // 스토어 결제 완료: 서버에 영수증 검증을 요청한다.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;

        RequestBillingClass req = new RequestBillingClass();
        req.package = Global.PACKAGE;
        req.userID = Singleton<DataManager>.Instance.GetUserID();
        req.clientVersion = Global.CLIENT_VERSION;
        req.clientOS = Util.GetOS();
        req.productID = product.definition.id;
        req.transactionID = product.transactionID;
        req.receipt = product.receipt;

        // Pulls the purchase token out of nested JSON: the receipt, then its Payload, then
        // payload.json. If any level is empty or missing, purchasedToken stays unset but the
        // request is still sent.
        if (!string.IsNullOrEmpty(product.receipt))
        {
            UnityReceipt receipt = JsonReader.Deserialize<UnityReceipt>(product.receipt);
            if (receipt != null && !string.IsNullOrEmpty(receipt.Payload))
            {
                GooglePlayPayload payload = JsonReader.Deserialize<GooglePlayPayload>(receipt.Payload);
                if (payload != null && !string.IsNullOrEmpty(payload.json))
                {
                    GooglePayloadJson json = JsonReader.Deserialize<GooglePayloadJson>(payload.json);
                    if (json != null)
                        req.purchasedToken = json.purchaseToken;
                }
            }
        }

        SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.VertifyBilling, req.ToJson());

        // Complete tells Unity IAP the transaction is done before the server answers; the reported
        // result still waits for OnResult.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (failureReason == PurchaseFailureReason.UserCancelled)
        {
            Finish(eStorePurchaseResult.Cancelled, string.Empty);
        }
        else
        {
            Finish(eStorePurchaseResult.Failed, Locale.Text("결제에 실패했습니다."));
        }
    }

    // 서버 영수증 검증 결과
    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType != eServerAPIType.VertifyBilling)
            return;

        RequestBillingClass billing = data as RequestBillingClass;

        // Only an OK reply carrying a RequestBillingClass whose validateResult is Pass counts as
        // Purchased; anything else counts as Failed.
        if (result == eServerResult.Success && billing != null && billing.validateResult == eValidateResult.Pass)
        {
            Finish(eStorePurchaseResult.Purchased, string.Empty);
        }
        else
        {
            Finish(eStorePurchaseResult.Failed, Locale.Text("결제 검증에 실패했습니다. 결제가 완료되지 않았습니다."));
        }
    }

    private void Finish(eStorePurchaseResult result, string message)
    {
        if (!purchasing)
            return;

        StartCoroutine(coFinish(result, message));
    }

    // 결제 진행창을 닫고 (팝업 애니메이션이 끝난 뒤) 호출자에게 결과를 알린다.
    private IEnumerator coFinish(eStorePurchaseResult result, string message)
    {
        // Waits for popup animations before closing the progress box and again after closing it,
        // so the caller's follow-up UI does not overlap.
        while (SingletonMono_Destroyable<UIManager>.Instance.IsPopupAnimating())
            yield return null;

        if (SingletonMono_Destroyable<MessageBoxManager>.Instance.IsShowMessageBox(eMessageBoxType.BillingProgress))
        {
            SingletonMono_Destroyable<MessageBoxManager>.Instance.CloseMessageBox(eMessageBoxResult.Close);

            while (SingletonMono_Destroyable<UIManager>.Instance.IsPopupAnimating())
                yield return null;
        }

        purchasing = false;

        if (message != string.Empty)
        {
            SingletonMono_Destroyable<Toast>.Instance.Show(eToastType.CenterMessage, message, string.Empty);
        }

        // caller is cleared before the callback so that a purchase started inside OnResult keeps
        // its own caller.
        iStoreResult resultCaller = caller;
        caller = null;

        if (resultCaller != null)
        {
            resultCaller.OnResult(purchasingItemID, result);
        }
    }

    #endregion Purchase
}
