/*
 * Static helpers and extension methods used across the game. They cover prefab paths and pooled
 * objects, NGUI panel, frame and label setup, small math, text checks, and time strings in
 * DATE_TIME_FORMAT. They also build display names, icons and tooltips for assets, stats, jobs and
 * PvP, and handle string compression, date parsing, screen mapping and number formatting. Every
 * time helper goes through Now() or ToDateTime(), so times are passed around as formatted strings.
 * Most name helpers wrap Locale.Text around a fixed key and fall back to the enum's own name for
 * values they don't list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using Server20;
using UnityEngine;

// 게임 전체에서 쓰는 도움 함수와 확장 메서드.
public static class Util
{
    // 날짜/시간 문자열 형식: Now(), GetAddTime(), GetDiffSec(), ToDateTime() 이 모두 이 형식을 쓴다.
    public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

    #region Prefab / GameObject
    // 프리팹 경로: "Prefabs/<종류>/<이름>" (예: Prefabs/UI/QuestItem, Prefabs/Unit/Unit).
    // 마지막 이름이 프리팹이 가진 컴포넌트 클래스 이름이다.
    public static string GetPrefabPath(eGamePrefabType prefabType, string prefabName)
    {
        return string.Format("Prefabs/{0}/{1}", prefabType.ToString(), prefabName);
    }

    // 풀링 매니저에서 꺼내(없으면 새로 만들어) 활성화한 오브젝트를 돌려준다.
    public static GameObject CreateGameObject(eGamePrefabType prefabType, string prefabName)
    {
        // Only poi.go is returned. BulletManager instead calls GetPoolingObject itself and keeps
        // the PoolingObjectInfo so it can later pass it to ReturnInPooling.
        PoolingObjectInfo poi = SingletonMono<PoolingManager>.Instance.GetPoolingObject(prefabType, prefabName);
        return poi.go;
    }

    // 자식 오브젝트를 모두 지운다. immediately 면 바로 부모에서 떼어내어 이어지는 Reposition 등에 남지 않게 한다.
    public static void DestroyChild(GameObject parent, bool immediately = false)
    {
        if (parent == null)
            return;

        // Children are collected first because SetParent(null) takes them out of parent.transform
        // during the loop, which would shift the GetChild indexes.
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            children.Add(parent.transform.GetChild(i));
        }

        for (int i = 0; i < children.Count; i++)
        {
            if (immediately)
                children[i].SetParent(null);

            // Unity carries out Destroy at the end of the frame, so without immediately the
            // children still count in childCount until then.
            GameObject.Destroy(children[i].gameObject);
        }
    }

    // 레이어를 자식까지 바꾼다.
    public static void SetLayer(Transform trans, eLayerType layer)
    {
        // MessageBox, for example, gives layer 2; the call recurses into every descendant, not
        // just the direct children.
        trans.gameObject.layer = (int)layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayer(trans.GetChild(i), layer);
        }
    }

    /// <summary>
    /// Returns the scene's FadeInOut, and SingletonMono_Destroyable creates one if none exists.
    /// </summary>
    public static FadeInOut GetFade()
    {
        return SingletonMono_Destroyable<FadeInOut>.Instance;
    }
    #endregion

    #region UI
    // 화면 비율 보정으로 늘어난 세로 길이만큼 패널/프레임을 늘린다. 처음 크기를 기억해 여러 번 불러도 한 번만 늘어난다.
    static Dictionary<UIPanel, Vector4> panelBaseClipRegion = new Dictionary<UIPanel, Vector4>();
    /// <summary>
    /// Original sprite heights, recorded the first time each sprite is passed in.
    /// </summary>
    static Dictionary<UISprite, int> frameBaseHeight = new Dictionary<UISprite, int>();

    public static void SetPanelSize(UIPanel panel)
    {
        Vector4 region;
        // The first call records the untouched region and later calls start from it. An offset of
        // 40 applied twice therefore still gives the base height + 40, not + 80.
        if (!panelBaseClipRegion.TryGetValue(panel, out region))
        {
            region = panel.baseClipRegion;
            panelBaseClipRegion[panel] = region;
        }

        // The extra vertical size comes from UIManager; with 0 the region goes back to its base.
        int offset = SingletonMono_Destroyable<UIManager>.Instance.screenYOffsetSize;
        // 아래쪽으로 늘린다: 높이(w)를 늘리고 중심(y)을 절반만큼 내린다.
        panel.baseClipRegion = new Vector4(region.x, region.y - offset * 0.5f, region.z, region.w + offset);
    }

    public static void SetFrameHeight(UISprite frame)
    {
        int height;
        if (!frameBaseHeight.TryGetValue(frame, out height))
        {
            height = frame.height;
            frameBaseHeight[frame] = height;
        }

        // A base height of 600 with an offset of 40 gives 640, however many times this runs.
        frame.height = height + SingletonMono_Destroyable<UIManager>.Instance.screenYOffsetSize;
    }

    // 제목 글꼴: 한글/일본어/중국어는 기본 굵은 글꼴, 그 밖에는 제목용 글꼴.
    public static void SetTitleFont(UILabel label)
    {
        UIManager uiManager = SingletonMono_Destroyable<UIManager>.Instance;
        // Depends on the current language, so a label keeps its old font after a language change
        // until this runs again.
        label.trueTypeFont = DataManager.IsMultibyteLanguage() ? uiManager.defaultBoldFont : uiManager.trajanTextFont;
    }

    public static Vector2 GetTextSize(UILabel label)
    {
        // The size of the text as the label prints it.
        return label.printedSize;
    }

    public static Color ToColor(int r, int g, int b, int a = 255)
    {
        // Scales 0–255 channels to Unity's 0–1, so (255, 0, 0) gives (1, 0, 0, 1); inputs are not
        // clamped.
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
    #endregion

    #region Math
    /// <summary>
    /// Checks min first, so if min &gt; max, Clamp(5, 10, 3) returns 10.
    /// </summary>
    public static long Clamp(long value, long min, long max)
    {
        if (value < min)
            return min;
        if (value > max)
            return max;
        return value;
    }

    // start 에서 end 로 가는 2차 베지어 곡선: 가운데 조절점을 height 만큼 올린다. t: 0~1
    public static Vector2 Bezier(Vector2 start, Vector2 end, float t, float height)
    {
        // Clamping t keeps the point between the two ends.
        t = Mathf.Clamp(t, 0f, 1f);
        // The control point sits midway in x, height above the higher end. From (0,0) to (4,2)
        // with height 2 the control is (2,4), and t 0.5 gives (2, 2.5).
        Vector2 control = new Vector2((start.x + end.x) * 0.5f, Mathf.Max(start.y, end.y) + height);

        float u = 1f - t;
        float x = u * u * start.x + 2f * u * t * control.x + t * t * end.x;
        float y = u * u * start.y + 2f * u * t * control.y + t * t * end.y;
        return new Vector2(x, y);
    }
    #endregion

    #region Text
    // 닉네임/쿠폰 검사: 글자(한글 포함)와 숫자 말고 다른 문자가 있으면 true.
    public static bool CheckingSpecialText(string text)
    {
        // Spaces, '_' and punctuation all count as special, while empty text contains none and
        // returns false.
        for (int i = 0; i < text.Length; i++)
        {
            if (!char.IsLetterOrDigit(text[i]))
                return true;
        }

        return false;
    }

    public static eSystemOS GetOS()
    {
        // Fixed to Android; no platform check is made.
        return eSystemOS.Android;
    }
    #endregion

    #region Time
    // 서버 시간 기준 현재 시각 (TimeManager 가 받은 서버 시간 차이를 더한다).
    public static string Now()
    {
        // serverTimeOffsetSec shifts the local clock toward server time, and InvariantCulture
        // keeps digits and separators the same in any locale.
        return DateTime.Now.AddSeconds(TimeManager.serverTimeOffsetSec).ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
    }

    // day 일 뒤의 0시 (NowOnTime(1) = 내일 0시)
    public static string NowOnTime(int day)
    {
        // Date drops the time of day, so NowOnTime(0) is today at 00:00:00 and NowOnTime(-1) is
        // the day before.
        return Now().ToDateTime().Date.AddDays(day).ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
    }

    public static string GetAddTime(long sec)
    {
        // Counts from server-adjusted now; a negative sec goes back in time.
        return GetAddTime(Now(), sec);
    }

    public static string GetAddTime(string time, long sec)
    {
        // An unreadable time starts from DateTime.MinValue.
        return time.ToDateTime().AddSeconds(sec).ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
    }

    // time1 - time2 (초)
    public static long GetDiffSec(string time1, string time2)
    {
        // TotalSeconds is truncated toward zero, so 90.9 seconds gives 90; the result is positive
        // when time1 is later.
        return (long)(time1.ToDateTime() - time2.ToDateTime()).TotalSeconds;
    }

    // 남은 초를 일/시/분/초로 나눈다.
    public static RemainTimeInfo GetRemainTimeInfo(long sec)
    {
        RemainTimeInfo info = new RemainTimeInfo();
        if (sec < 0)
            sec = 0;

        // 93784 seconds gives 1 day, 2 hours, 3 minutes and 4 seconds; hours stay within 0 to 23
        // because days are taken out first.
        info.day = (int)(sec / 86400);
        info.hour = (int)(sec % 86400 / 3600);
        info.min = (int)(sec % 3600 / 60);
        info.sec = (int)(sec % 60);
        return info;
    }

    // 남은 초를 분/초로만 나눈다 (분은 시간을 합친 값).
    public static RemainTimeInfo GetRemainTimeMinInfo(long sec)
    {
        RemainTimeInfo info = new RemainTimeInfo();
        if (sec < 0)
            sec = 0;

        // 3725 seconds gives 62 minutes 5 seconds.
        info.min = (int)(sec / 60);
        info.sec = (int)(sec % 60);
        return info;
    }
    #endregion

    #region Asset
    public static UIAtlas GetAssetAtlas(eAssetType asset)
    {
        // Every asset icon comes from UIManager's UIIcon atlas.
        return SingletonMono_Destroyable<UIManager>.Instance.GetAtlas(eAtlasType.UIIcon);
    }

    public static string GetAssetSprite(eAssetType asset)
    {
        // HonorPoint gives "icon_honorpoint", so sprite names must equal the enum name in lower
        // case.
        return "icon_" + asset.ToString().ToLowerInvariant();
    }

    public static string GetAssetString(eAssetType asset)
    {
        switch (asset)
        {
            case eAssetType.Gold: return Locale.Text("골드");
            case eAssetType.Silver: return Locale.Text("실버");
            case eAssetType.Jewel: return Locale.Text("보석");
            case eAssetType.Cash: return Locale.Text("크리스탈");
            case eAssetType.HonorPoint: return Locale.Text("명예 포인트");
            case eAssetType.DungeonTicket: return Locale.Text("던전 입장권");
            case eAssetType.PvPTicket: return Locale.Text("PvP 입장권");
            case eAssetType.ResetTicket: return Locale.Text("초기화권");
            case eAssetType.RebirthPoint: return Locale.Text("환생 포인트");
            case eAssetType.Exp: return Locale.Text("경험치");
            case eAssetType.Item: return Locale.Text("아이템");
        }

        // Types without a case fall back to the enum name, which is not localized.
        return asset.ToString();
    }

    // 수량 뒤에 붙는 단위 (입장권 등 셀 수 있는 것은 "개")
    public static string GetAssetAmountString(eAssetType asset)
    {
        switch (asset)
        {
            case eAssetType.DungeonTicket:
            case eAssetType.PvPTicket:
            case eAssetType.ResetTicket:
            case eAssetType.Item:
                // Other types, Gold for example, return empty so the amount shows without a unit.
                return Locale.Text("개");
        }

        return string.Empty;
    }

    public static string GetAssetToolTipString(eAssetType asset)
    {
        switch (asset)
        {
            case eAssetType.Gold: return Locale.Text("영웅 레벨업과 퀘스트에 쓰이는 기본 재화입니다.");
            case eAssetType.Silver: return Locale.Text("퀘스트와 스테이지에서 얻는 재화입니다.");
            case eAssetType.Jewel: return Locale.Text("상점과 여러 콘텐츠에 쓰이는 귀한 재화입니다.");
            case eAssetType.Cash: return Locale.Text("상점에서 구매하는 유료 재화입니다.");
            case eAssetType.HonorPoint: return Locale.Text("PvP 에서 얻으며 영웅 강화에 쓰입니다.");
            // The \r\n splits these two tooltips over two lines.
            case eAssetType.DungeonTicket: return Locale.Text("던전에 입장할 때 필요합니다.\r\n30분마다 1개씩 충전됩니다.");
            case eAssetType.PvPTicket: return Locale.Text("PvP 에 참여할 때 필요합니다.\r\n30분마다 1개씩 충전됩니다.");
            case eAssetType.ResetTicket: return Locale.Text("던전을 초기화할 때 필요합니다.");
            case eAssetType.RebirthPoint: return Locale.Text("환생하면 얻는 포인트입니다.");
        }

        // Types without a tooltip of their own, such as Exp and Item, show just their name.
        return GetAssetString(asset);
    }
    #endregion

    #region Stat
    // eStatType 에서 LongValueMaxCount 앞의 능력치는 long 값, 뒤는 float 값이다.
    public static bool IsLongValueType(eStatType statType)
    {
        // Ordering rule: long stats go before LongValueMaxCount and float stats after it, so
        // moving the marker changes the value type of every stat it passes.
        return (int)statType < (int)eStatType.LongValueMaxCount;
    }

    // 일반 능력치 이름 (직업/아이템과 상관 없음)
    public static string GetStatName(eStatType statType, bool isGeneral)
    {
        switch (statType)
        {
            case eStatType.Attack: return Locale.Text("공격력");
            case eStatType.Stamina: return Locale.Text("체력");
            case eStatType.Defence: return Locale.Text("방어력");
            case eStatType.MagicDefence: return Locale.Text("마법 방어력");
            case eStatType.Haste: return Locale.Text("공격 속도");
            case eStatType.Cooltime: return Locale.Text("쿨타임 감소");
            case eStatType.Tough: return Locale.Text("강인함");
            case eStatType.Critical: return Locale.Text("치명타");
            case eStatType.CriticalDamage: return Locale.Text("치명타 피해");
            case eStatType.Hit: return Locale.Text("명중");
            case eStatType.Evade: return Locale.Text("회피");
            case eStatType.Resist: return Locale.Text("저항");
            case eStatType.DamageReduce: return Locale.Text("피해 감소");
        }

        // Unlisted stats fall back to the enum name.
        return statType.ToString();
    }

    // 마법 직업의 공격력은 마법 공격력이다.
    public static string GetStatName(eStatType statType, eUnitJob job)
    {
        // Only Attack is renamed. A Healer's Attack reads as magic attack because GetWeaponType
        // gives Healer a Staff.
        if (statType == eStatType.Attack && GetWeaponType(job) == eWeaponType.Staff)
            return Locale.Text("마법 공격력");

        return GetStatName(statType, true);
    }

    // 지팡이의 공격력은 마법 공격력이다.
    public static string GetStatName(eStatType statType, eItemID itemID)
    {
        if (statType == eStatType.Attack && itemID == eItemID.Staff)
            return Locale.Text("마법 공격력");

        return GetStatName(statType, true);
    }

    public static string GetStatDescription(eStatType statType)
    {
        switch (statType)
        {
            case eStatType.Haste: return Locale.Text("공격 속도가 빨라집니다.");
            case eStatType.Cooltime: return Locale.Text("스킬 재사용 대기시간이 줄어듭니다.");
            case eStatType.Tough: return Locale.Text("받는 치명타 확률이 줄어듭니다.");
            case eStatType.Critical: return Locale.Text("치명타가 발생할 확률입니다.");
            case eStatType.CriticalDamage: return Locale.Text("치명타가 발생했을 때의 추가 피해입니다.");
            case eStatType.Hit: return Locale.Text("공격이 적중할 확률이 높아집니다.");
            case eStatType.Evade: return Locale.Text("공격을 피할 확률이 높아집니다.");
            case eStatType.Resist: return Locale.Text("해로운 효과에 걸릴 확률이 줄어듭니다.");
            case eStatType.DamageReduce: return Locale.Text("받는 피해가 줄어듭니다.");
        }

        // Attack, Stamina, Defence and MagicDefence have no description and return empty.
        return string.Empty;
    }
    #endregion

    #region Job
    // eUnitID 는 직업마다 Hero<직업>Start ~ Hero<직업>End, Enemy<직업>Start ~ Enemy<직업>End 사이에 있다 (eUnitJob 순서와 같다).
    public static eUnitJob GetUnitJob(eUnitID unitID)
    {
        // Tries each job below Max in eUnitJob order; the first whose Hero or Enemy range holds
        // the ID wins, and Max means no match.
        for (int i = 0; i < (int)eUnitJob.Max; i++)
        {
            eUnitJob job = (eUnitJob)i;
            // The range names are built as text: Mage checks HeroMageStart/HeroMageEnd, then
            // EnemyMageStart/EnemyMageEnd.
            if (IsInRange(unitID, "Hero" + job.ToString()) || IsInRange(unitID, "Enemy" + job.ToString()))
                return job;
        }

        return eUnitJob.Max;
    }

    static bool IsInRange(eUnitID unitID, string prefix)
    {
        eUnitID start;
        eUnitID end;
        // If either marker name is missing from eUnitID, the job just doesn't match; no exception
        // is thrown.
        if (!Enum.TryParse(prefix + "Start", out start) || !Enum.TryParse(prefix + "End", out end))
            return false;

        // Both bounds are exclusive, so the Start and End markers themselves belong to no job.
        return start < unitID && unitID < end;
    }

    public static eUnitClass GetUnitClass(eUnitID unitID)
    {
        // An ID with no job (Max) falls to default and counts as Melee.
        switch (GetUnitJob(unitID))
        {
            case eUnitJob.Range:
                return eUnitClass.Range;
            case eUnitJob.Mage:
            case eUnitJob.DarkMage:
            case eUnitJob.Healer:
            case eUnitJob.Buffer:
                return eUnitClass.Mage;
            default:
                return eUnitClass.Melee;
        }
    }

    public static string GetJobName(eUnitJob job)
    {
        switch (job)
        {
            case eUnitJob.Assassin: return Locale.Text("암살자");
            case eUnitJob.WarriorDelaer: return Locale.Text("공격형 전사");
            case eUnitJob.WarriorTanker: return Locale.Text("방어형 전사");
            case eUnitJob.Knight: return Locale.Text("기사");
            case eUnitJob.Range: return Locale.Text("궁수");
            case eUnitJob.Mage: return Locale.Text("마법사");
            case eUnitJob.DarkMage: return Locale.Text("흑마법사");
            case eUnitJob.Healer: return Locale.Text("치유사");
            case eUnitJob.Buffer: return Locale.Text("주술사");
        }

        return job.ToString();
    }

    public static string GetJobIcon(eUnitJob job)
    {
        // DarkMage gives "job_darkmage".
        return "job_" + job.ToString().ToLowerInvariant();
    }

    /// <summary>
    /// Single weapon-per-job rule shared by stat names, icons and weapon text; Healer and Buffer
    /// use Staff just as the mage jobs do.
    /// </summary>
    static eWeaponType GetWeaponType(eUnitJob job)
    {
        switch (job)
        {
            case eUnitJob.Range:
                return eWeaponType.Bow;
            case eUnitJob.Mage:
            case eUnitJob.DarkMage:
            case eUnitJob.Healer:
            case eUnitJob.Buffer:
                return eWeaponType.Staff;
            default:
                return eWeaponType.Sword;
        }
    }

    // 공격력 아이콘 (물리/마법)
    public static string GetAbilityWeaponIcon(eUnitJob job)
    {
        // Only Staff jobs get the magic icon, and Bow and Sword share the physical one.
        return GetWeaponType(job) == eWeaponType.Staff ? "ability_magic_attack" : "ability_attack";
    }

    public static string GetWeaponIcon(eUnitJob job)
    {
        // Range gives "weapon_bow".
        return "weapon_" + GetWeaponType(job).ToString().ToLowerInvariant();
    }

    public static string GetWeaponString(eUnitJob job)
    {
        switch (GetWeaponType(job))
        {
            case eWeaponType.Bow: return Locale.Text("활");
            case eWeaponType.Staff: return Locale.Text("지팡이");
            default: return Locale.Text("검");
        }
    }

    public static eArmorType GetArmorType(eUnitJob job)
    {
        switch (job)
        {
            // UserCharacterInfo.CanEquipmentItem 의 방어구 규칙
            case eUnitJob.Mage:
            case eUnitJob.DarkMage:
            case eUnitJob.Healer:
                return eArmorType.Fabric;
            case eUnitJob.Range:
            case eUnitJob.Buffer:
                return eArmorType.Leather;
            case eUnitJob.Assassin:
            case eUnitJob.WarriorDelaer:
                return eArmorType.Chain;
            // Jobs not listed above, such as Knight and WarriorTanker, wear Plate.
            default:
                return eArmorType.Plate;
        }
    }

    public static string GetArmorString(eUnitJob job)
    {
        return GetArmorTypeString(GetArmorType(job));
    }

    public static string GetArmorTypeString(eArmorType armorType)
    {
        switch (armorType)
        {
            case eArmorType.Fabric: return Locale.Text("천 갑옷");
            case eArmorType.Leather: return Locale.Text("가죽 갑옷");
            case eArmorType.Chain: return Locale.Text("사슬 갑옷");
            case eArmorType.Plate: return Locale.Text("판금 갑옷");
        }

        // A value outside the enum falls back to its ToString form.
        return armorType.ToString();
    }

    public static string GetPortrait(int portraitIndex)
    {
        // Portrait 3 gives "portrait_3".
        return "portrait_" + portraitIndex;
    }

    public static string GetItemQualityFrame(eItemQuality quality)
    {
        // Quality S gives "frame_s".
        return "frame_" + quality.ToString().ToLowerInvariant();
    }
    #endregion

    #region PvP
    public static string GetPvPName(ePvPType pvpType)
    {
        switch (pvpType)
        {
            case ePvPType.Normal: return Locale.Text("일반 PvP");
            case ePvPType.Season: return Locale.Text("시즌 PvP");
            case ePvPType.BeginnerDaily: return Locale.Text("초급 PvP");
            case ePvPType.IntermediateDaily: return Locale.Text("중급 PvP");
            case ePvPType.ExpertDaily: return Locale.Text("상급 PvP");
        }

        // PvP types without a case show their enum name.
        return pvpType.ToString();
    }

    public static string GetRankIcon(eRankGrade grade)
    {
        // Uses the numeric value, so a grade of 2 gives "rank_2".
        return "rank_" + (int)grade;
    }

    public static string GetRankName(eRankGrade grade)
    {
        return grade.ToString();
    }

    // 순위 뒤에 붙는 말 ("위")
    public static string GetRankInfoName(int ranking)
    {
        return Locale.Text("위");
    }

    // 보상 등급 (0 부터)
    public static string GetPvPRewardTierString(int tier)
    {
        // A zero-based tier is shown one-based, so tier 0 appears as 1.
        return string.Format(Locale.Text("{0}등급"), tier + 1);
    }
    #endregion

    #region Extension: string
    // ToZip/ToUnZip 형식 (서버 대역도 같은 형식을 쓴다):
    //   ToZip   = Base64( RawDeflate( UTF-8 바이트 ) )
    //   ToUnZip = UTF-8( RawInflate( Base64Decode( 문자열 ) ) )
    //   RawDeflate = RFC 1951 deflate, zlib/gzip 머리말 없음 (System.IO.Compression.DeflateStream).
    //   Base64 = 표준 알파벳(+/), '=' 채움. 빈 문자열은 빈 문자열이 된다 (압축 결과 0 바이트).
    public static string ToZip(this string text)
    {
        // Encoded as UTF-8 first so that ToUnZip, which decodes UTF-8, gets back the same text.
        byte[] raw = Encoding.UTF8.GetBytes(text);
        using (MemoryStream output = new MemoryStream())
        {
            // leaveOpen keeps output usable after the deflate stream is disposed; the inner using
            // must end first so the last block is written before ToArray.
            using (DeflateStream deflate = new DeflateStream(output, CompressionLevel.Optimal, true))
            {
                deflate.Write(raw, 0, raw.Length);
            }

            return Convert.ToBase64String(output.ToArray());
        }
    }

    public static string ToUnZip(this string zipped)
    {
        // Text that isn't Base64 throws FormatException here, and corrupt deflate data throws
        // during CopyTo.
        byte[] compressed = Convert.FromBase64String(zipped);
        using (MemoryStream input = new MemoryStream(compressed))
        using (DeflateStream inflate = new DeflateStream(input, CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            inflate.CopyTo(output);
            return Encoding.UTF8.GetString(output.ToArray());
        }
    }

    // DATE_TIME_FORMAT 문자열을 DateTime 으로. 읽을 수 없으면 DateTime.MinValue.
    public static DateTime ToDateTime(this string text)
    {
        DateTime result;
        // Tries the exact format first, then anything DateTime.TryParse accepts under
        // InvariantCulture.
        if (DateTime.TryParseExact(text, DATE_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            return result;
        if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            return result;

        // Null or unparsable text ends here, so GetDiffSec against it gives a very large
        // difference.
        return DateTime.MinValue;
    }
    #endregion

    #region Extension: position
    // 전투 카메라의 월드 좌표 → UI 카메라의 월드 좌표 (HP 바, 말풍선, 전투 글자 위치)
    public static Vector3 ToUIPosFromWorldPos(this Vector2 worldPos)
    {
        GameManager gameManager = SingletonMono_Destroyable<GameManager>.Instance;
        // Needs both cameras on GameManager; the Vector2 becomes a Vector3 with z 0, and the
        // result's z is zeroed again so it sits on the UI plane.
        Vector3 screenPos = gameManager.battleCamera.WorldToScreenPoint(worldPos);
        Vector3 uiPos = gameManager.uiCamera.ScreenToWorldPoint(screenPos);
        uiPos.z = 0f;
        return uiPos;
    }
    #endregion

    #region Extension: number
    // 천 단위 쉼표: 1234567 → "1,234,567"
    public static string ToNumberFormat(this long value)
    {
        // "#,0" under InvariantCulture groups with ',' and shows no decimals; negatives keep their
        // sign, so -1500 gives "-1,500".
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string ToNumberFormat(this int value)
    {
        // Widened to long so both overloads format the same way.
        return ((long)value).ToNumberFormat();
    }

    // 줄임 표기 규칙 (한 곳):
    //   단위 K(10^3), M(10^6), B(10^9), T(10^12), Qa(10^15), Qi(10^18), 유효숫자 3자리까지 내림 (1.23K, 12.3K, 123K).
    //   short = true  : 1,000 이상부터 줄인다 (자원/전투 글자 등 좁은 칸).
    //   short = false : 100,000 미만은 쉼표 표기(ToNumberFormat), 그 이상만 줄인다.
    static readonly string[] ABB_UNITS = { "", "K", "M", "B", "T", "Qa", "Qi" };

    public static string ToAbbFormat(this long value, bool isShort = false)
    {
        long abs = value < 0 ? -value : value;
        // Below the threshold nothing is shortened: 99999 gives "99,999" in long mode, and 999
        // gives "999" in short mode.
        if (abs < (isShort ? 1000L : 100000L))
            return value.ToNumberFormat();

        double scaled = abs;
        int unit = 0;
        // Divides by 1000 per unit and stops at Qi, so 1234567 becomes 1.234567 with unit M.
        while (scaled >= 1000.0 && unit < ABB_UNITS.Length - 1)
        {
            scaled /= 1000.0;
            unit++;
        }

        // Two, one or no decimals keep three significant digits: 1.23, 12.3 or 123.
        int decimals = scaled < 10.0 ? 2 : (scaled < 100.0 ? 1 : 0);
        double factor = Math.Pow(10, decimals);
        // Rounding to 6 places first absorbs tiny binary errors just under a step, then Floor
        // cuts. 1239 in short mode goes 1.239 → 123.9 → 123 → 1.23.
        scaled = Math.Floor(Math.Round(scaled * factor, 6)) / factor;

        // '#' places drop trailing zeros, so 1.20 prints as "1.2".
        string text = scaled.ToString("0." + new string('#', decimals), CultureInfo.InvariantCulture);
        // -250000 in long mode gives "-250K".
        return (value < 0 ? "-" : "") + text + ABB_UNITS[unit];
    }

    public static string ToAbbFormat(this int value, bool isShort = false)
    {
        return ((long)value).ToAbbFormat(isShort);
    }

    // 바이트 단위: 512 → "512B", 1234 → "1.2KB", 3456789 → "3.3MB" (1024 단위)
    public static string GetByteUnit(this long bytes)
    {
        string[] units = { "B", "KB", "MB", "GB", "TB" };
        // Under 1024 the value shows as whole bytes with no decimal.
        if (bytes < 1024)
            return bytes + units[0];

        double size = bytes;
        int unit = 0;
        // Stops at TB, so 2048 TB shows as "2048.0TB".
        while (size >= 1024.0 && unit < units.Length - 1)
        {
            size /= 1024.0;
            unit++;
        }

        return size.ToString("0.0", CultureInfo.InvariantCulture) + units[unit];
    }

    // 소수점 아래 point 자리까지, 끝의 0 은 뺀다: 12.50 → "12.5", 200.0 → "200"
    public static string ToDecimalPointFormat(this float value, int point = 1)
    {
        return value.ToString("0." + new string('#', point), CultureInfo.InvariantCulture);
    }

    // 소수점 아래 point 자리 고정: 1.5 → "1.50"
    public static string ToFormat(this float value, int point)
    {
        return value.ToString("F" + point, CultureInfo.InvariantCulture);
    }

    public static int ToInt(this float value)
    {
        // Truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
        return (int)value;
    }

    public static int ToInt(this int value)
    {
        return value;
    }

    public static long ToLong(this float value)
    {
        // Truncates toward zero, like ToInt.
        return (long)value;
    }

    public static int ToInt(this bool value)
    {
        return value ? 1 : 0;
    }

    public static bool ToBool(this int value)
    {
        // Any nonzero value, negatives included, is true.
        return value != 0;
    }
    #endregion
}
