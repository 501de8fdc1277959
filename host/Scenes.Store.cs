// The store, artifact and alchemist screens as the scene holds them: the true lengths of the arrays that the code reads by
// their length or that stand for a fixed number of things (tabs, slots, materials).
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildStore(GameObject uiRoot)
    {
        // the store's five tabs (free, gold, honor, jewel, cash) and its header's three asset icons
        StoreUI store = StoreUI.Instance;
        store.tabLabel = First(store.tabLabel, 5);
        store.tabButton = First(store.tabButton, 5);
        store.tabSprite = First(store.tabSprite, 5);
        store.assetIcon = First(store.assetIcon, 3);

        // the purchase popup's two buttons (cancel, purchase); the not-enough popup's two asset icons
        Transform boxes = uiRoot.transform.Find("MessageBox");
        PurchaseConfirm purchase = boxes.Find("PurchaseConfirm").GetComponent<PurchaseConfirm>();
        purchase.button = First(purchase.button, 2);
        NotEnoughAssetConfirm notEnough = boxes.Find("NotEnoughAssetConfirm").GetComponent<NotEnoughAssetConfirm>();
        notEnough.assetIcon = First(notEnough.assetIcon, 2);

        // three artifact slots before any expansion: six expansions (one price step each) make the nine that hide the button
        ArtifactUI artifacts = ArtifactUI.Instance;
        artifacts.defaultSlot = First(artifacts.defaultSlot, 3);

        // the alchemist camp: two tabs (make, buy) and a product's two materials
        AlchemistCamp camp = boxes.Find("AlchemistCamp").GetComponent<AlchemistCamp>();
        camp.tabLabel = First(camp.tabLabel, 2);
        camp.tabBorder = First(camp.tabBorder, 2);
        camp.productMaterialItems = First(camp.productMaterialItems, 2);
    }
}
