/*
 * Switches the world-map screen between the map view and a full-screen menu. Show makes the world
 * map visible, sets the asset bar to dungeon and reset tickets and returns to the map view.
 * ShowWorldMapMenu hides the map units and shadow and turns on one menu, and ReturnWorldMap
 * reverses that. Changing the user list asks a question priced at 200 jewels and acts only on
 * Confirm.
 */
using UnityEngine;
using Server20;

public class WorldMapUI : MonoBehaviour, iMenu, iMessageBox
{
    public GameObject menuContainer;
    public GameObject content;

    public GameObject worldMapUnit;
    public GameObject[] worldMapMenu;
    public GameObject shadowObject;

    public void Hide()
    {
        SingletonMono_Destroyable<WorldMap>.Instance.SetShow(false);
    }

    public void Show(bool reload = false)
    {
        SingletonMono_Destroyable<WorldMap>.Instance.SetShow(true);

        SingletonMono_Destroyable<AssetUpdateEffectManager>.Instance.Clear();
        SingletonMono_Destroyable<AssetUI>.Instance.ClearAddedAsset();
        SingletonMono_Destroyable<AssetUI>.Instance.AddAsset(eAssetType.DungeonTicket, eAssetType.ResetTicket);

        this.ReturnWorldMap();
    }
    
    public void OnClick_ChangeStageOtherUser()
    {
        SoundManager.PlayButtonClick();
        
        // The answer comes back through OnResult below.
        SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(
            this, eMessageBoxType.NeedAssetQuestion,
            eAssetType.Jewel, 200,
            Locale.Text("월드맵 유저 리스트 변경"),
            Locale.Text("현재 월드맵의 유저 리스트를 변경할까요?"),
            Locale.Text("취소"), Locale.Text("변경"));
    }

    public void OnClick_MyArmy()
    {
        SoundManager.PlayButtonClick();
        SingletonMono_Destroyable<WorldMap>.Instance.MoveToMyArmy();
    }

    public void OnClick_OpenStorage()
    {
        SoundManager.PlayButtonClick();
        this.ShowWorldMapMenu(eWorldMapMenu.Storage);
    }

    public void OnClick_Exit()
    {
        SoundManager.PlayButtonClick();
        this.ReturnWorldMap();
    }

    public void ShowWorldMapMenu(eWorldMapMenu menu)
    {
        this.menuContainer.SetActive(false);
        this.content.SetActive(true);

        this.worldMapUnit.SetActive(false);
        this.shadowObject.SetActive(false);

        this.HideAllWorldMapMenu();

        // The menu enum value is the index into worldMapMenu, so their orders must match.
        this.worldMapMenu[(int)menu].SetActive(true);
        // StorageUI.Show runs for every menu, not only for storage.
        SingletonMono_Destroyable<StorageUI>.Instance.Show(false);
    }

    private void ReturnWorldMap()
    {
        this.menuContainer.SetActive(true);
        this.content.SetActive(false);

        this.worldMapUnit.SetActive(true);
        this.shadowObject.SetActive(true);
        this.HideAllWorldMapMenu();
    }

    private void HideAllWorldMapMenu()
    {
        for (int i = 0; i < this.worldMapMenu.Length; i++)
        {
            this.worldMapMenu[i].SetActive(false);
        }
    }

    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        if (messageBoxType == eMessageBoxType.NeedAssetQuestion)
        {
            if (result == eMessageBoxResult.Confirm)
            {
                // Only a confirmed answer changes the user list; cancelling does nothing.
                SingletonMono_Destroyable<WorldMap>.Instance.ChangeOtherUserList();
            }
        }
    }
}
