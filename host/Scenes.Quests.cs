// The quests part of the Game scene: the quest screen's and its items' buttons, the mission and mail items' reward slots,
// the two alarm icons (mail, achievements), the windows that start hidden, and the event checker that sits in the scene.
using UnityEngine;

public static partial class Scenes
{
    static partial void BuildQuests(GameObject uiRoot)
    {
        // the quest screen: auto quest by jewels or silver; each quest: open/+1, +10 and +100 level up
        QuestUI quest = QuestUI.Instance;
        quest.assetAmount = First(quest.assetAmount, 2);
        quest.assetLabel = First(quest.assetLabel, 2);
        quest.assetButton = First(quest.assetButton, 2);
        quest.button = First(quest.button, 2);
        UnityPlayer.PrefabBuilders["Prefabs/UI/QuestItem"] = go =>
        {
            QuestItem item = go.AddComponent<QuestItem>();
            item.buttonLabel = First(item.buttonLabel, 3);
            item.buttonAmount = First(item.buttonAmount, 3);
            item.button = First(item.button, 3);
            item.otherButton.SetActive(false);
        };

        // a mission or a mail shows up to three rewards
        UnityPlayer.PrefabBuilders["Prefabs/UI/MissionItem"] = go =>
        {
            MissionItem item = go.AddComponent<MissionItem>();
            item.reward = First(item.reward, 3);
        };
        UnityPlayer.PrefabBuilders["Prefabs/UI/MailBoxItem"] = go =>
        {
            MailBoxItem item = go.AddComponent<MailBoxItem>();
            item.itemList = First(item.itemList, 3);
        };

        // the alarm icons: mail and achievements, their "new" mark off until something new comes
        AlramManager alram = AlramManager.Instance;
        alram.alramList = First(alram.alramList, 2);
        alram.alramList[0].alramType = eAlramType.Mail;
        alram.alramList[1].alramType = eAlramType.Archivement;
        foreach (AlramIcon icon in alram.alramList) icon.newObject.SetActive(false);

        // shown only when called: the guide, the mission bar, the toasts and the tooltips
        GuideManager guide = GuideManager.Instance;
        guide.main.SetActive(false);
        Object.Destroy(guide.typeEffect.gameObject);
        guide.typeEffect = guide.text.gameObject.AddComponent<TypewriterEffect>();
        MissionManager.Instance.main.SetActive(false);
        Toast toast = Toast.Instance;
        foreach (GameObject message in new[] { toast.normalMessage, toast.centerMessage, toast.worldMapMessage, toast.eventMessage }) message.SetActive(false);
        ToolTip.Instance.tooltipObject.SetActive(false);
        ToolTip.Instance.windowObject.SetActive(false);

        // the server's events (other players' feats) are fetched by an object of the scene
        Child(uiRoot, "EventManager").AddComponent<EventManager>();
    }
}
