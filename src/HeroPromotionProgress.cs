/*
 * Plays the hero promotion animation and applies the grade increase. Show pauses the game, resets
 * the bar, hides the result and button, and starts a two second fill coroutine. When the fill
 * completes, the result is shown and the hero's grade is raised. The hero info UI, the hero's
 * battle unit and the promotion mission are then updated.
 */
using System.Collections;
using UnityEngine;

public class HeroPromotionProgress : MonoBehaviour
{
    public UIProgressBar progress;

    public GameObject result;
    public GameObject button;

    public UISprite[] icon;

    public UIGrid[] grid;

    public UILabel buttonLabel;

    UserCharacterInfo hero;

    public void Show(UserCharacterInfo hero)
    {
        this.hero = hero;
        buttonLabel.text = Locale.Text("확인");

        GameManager.Instance.SetPause(true, false);

        progress.value = 0f;
        progress.gameObject.SetActive(true);
        result.gameObject.SetActive(false);
        button.SetActive(false);

        icon[0].spriteName = hero.GetPortrait();
        icon[1].spriteName = hero.GetPortrait();

        // Stars are added 0.1 seconds later, long before IncreaseGrade runs. The grids therefore
        // show the grade before promotion and one more, for example 2 and 3 stars for a grade 2
        // hero.
        Util.DestroyChild(grid[0].gameObject, true);
        Util.DestroyChild(grid[1].gameObject, true);
        Invoke("AddStar", 0.1f);

        StartCoroutine(coUpdateProgress());
    }

    void AddStar()
    {
        for (var i = 0; i < hero.GetGrade(); ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "StarItem");
            go.transform.SetParent(grid[0].transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            var uiSprite = go.GetComponent<UISprite>();
            uiSprite.width = 15;
            uiSprite.height = 15;
            uiSprite.depth = 12;
        }

        for (var i = 0; i < (hero.GetGrade() + 1); ++i)
        {
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "StarItem");
            go.transform.SetParent(grid[1].transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            var uiSprite = go.GetComponent<UISprite>();
            uiSprite.width = 15;
            uiSprite.height = 15;
            uiSprite.depth = 12;
        }

        grid[0].Reposition();
        grid[1].Reposition();
    }

    IEnumerator coUpdateProgress()
    {
        var aniTime = 2f;
        var sumTime = 0f;

        while (true)
        {
            // Clamping makes sumTime reach exactly 2, so the equality test ends the loop. With 0.5
            // second frames the bar reads 0.25, 0.5, 0.75 and 1 before breaking.
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0f, aniTime);

            progress.value = sumTime / aniTime;

            yield return null;

            if (aniTime == sumTime)
            {
                break;
            }
        }

        progress.gameObject.SetActive(false);
        result.gameObject.SetActive(true);
        button.SetActive(true);
        hero.IncreaseGrade();

        // The hero info skill list is refreshed only when the new grade is 3 or 5.
        if(hero.GetGrade() == 3 || hero.GetGrade() == 5)
        {
            HeroUI.Instance.heroInfoUI.skillList.UpdateSkill();
        }

        HeroUI.Instance.heroInfoUI.UpdateInfo(true);

        // The hero may have no unit in the battle; only an existing unit is given the new skill.
        if(UnitManager.Instance.GetHero(hero) != null)
        {
            UnitManager.Instance.GetHero(hero).AddNewSkill();
        }

        if(MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPromote)
        {
            SelectArrow.Instance.DoHide();
            MissionManager.Instance.SetCompleteCurrentMission(true);
        }
    }
}
