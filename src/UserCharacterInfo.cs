/*
 * Models a single hero: its stats, equipment, skills, level, grade and upgrade costs, on top of
 * the shared data in UserCharacterInfoClass. SetDefaultStat fills defaultStat from baseStatGrade.
 * GetTotalStatLongValue and GetTotalStatFloatValue then combine that base with equipped items, the
 * owner's runes, the hero's grade and, in world-map dungeons, potion bonuses. Equip, unequip and
 * level-up read the maximum stamina before and after the change and pass the difference to the
 * live hero unit from UnitManager. Stat methods read userData, so they need an instance built with
 * the UserData constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using Server20;
using JsonFx.Json;

public class UserCharacterInfo : UserCharacterInfoClass
{
    [JsonIgnore]
    public int[] baseStatGrade = new int[14];
    [JsonIgnore]
    public float[] defaultStat = new float[14];
    [JsonIgnore]
    public List<SkillDataClass> skillDataList1 = new List<SkillDataClass>();
    [JsonIgnore]
    public List<SkillDataClass> skillDataList2 = new List<SkillDataClass>();
    [JsonIgnore]
    public int priceGrade = 1;

    /// <summary>
    /// Scratch value shared by GetTotalStatLongValue and GetDefaultStatLongValue. Each call
    /// overwrites it before reading it, so the result is the return value, not this field.
    /// </summary>
    private long statLongValue;
    private float statFloatValue;

    /// <summary>
    /// Owner whose rune inventory and level-up power feed the stat totals. It is null after the
    /// parameterless constructor.
    /// </summary>
    private UserData userData;

    public UserCharacterInfo()
    {
    }

    public UserCharacterInfo(UserData userData)
    {
        this.userData = userData;
    }

    /// <summary>
    /// baseStat must hold at least the first four stat entries, and baseStatGrade should be set
    /// before this call.
    /// </summary>
    public void SetDefaultStat(float[] baseStat)
    {
        for (int i = 0; i < 14; ++i)
        {
            // The first four stats scale baseStat by grade/5: base 100 at grade 5 gives 100, at
            // grade 3 gives 60. Other stats ignore baseStat: grade 5 gives 5/5*0.01 = 0.01, which
            // later reads as 1%.
            if (i < 4)
            {
                defaultStat[i] = (baseStat[i] * baseStatGrade[i]) / 5f;
            }
            else
            {
                defaultStat[i] = (baseStatGrade[i] / 5f) * 0.01f;
            }
        }
    }

    public List<ItemInfo> GetCharacterItemList()
    {
        List<ItemInfo> slotItemInfoList = new List<ItemInfo>();
        // The explicit cast throws unless each non-null entry is already an ItemInfo.
        // SetEquipmentItemData ensures this for the first ten slots.
        for (int i = 0; i < this.characterItemList.Length; i++)
        {
            slotItemInfoList.Add((ItemInfo)this.characterItemList[i]);
        }
        return slotItemInfoList;
    }

    /// <summary>
    /// Turns the raw item records in the first ten slots into full ItemInfo objects from ItemData.
    /// Each is marked equipped, and the array index becomes its slot type.
    /// </summary>
    public void SetEquipmentItemData()
    {
        for (int i = 0; i < 10; ++i)
        {
            ItemInfoClass input = this.characterItemList[i];
            if (input == null)
            {
                continue;
            }

            // Only i1 is copied into the temporary item; LoadSaveData expands it, and the result
            // is used both for the lookup and to initialise the looked-up item.
            ItemInfo tempItem = new ItemInfo();
            tempItem.i1 = input.i1;
            tempItem.LoadSaveData();
            ItemInfo newItem = Singleton<ItemData>.Instance.GetItem(tempItem);
            // 기본장비장착
            newItem.InitItemInfo(tempItem);
            newItem.toEquipSlotType = (eEquipSlotType)i;
            newItem.equippedSlotType = (eEquipSlotType)i;
            newItem.equipped = true;
            newItem.SetData();
            this.characterItemList[i] = newItem;
        }
    }

    public void EquipItem(ItemInfo item)
    {
        if (!CanEquipmentItem(item))
        {
            return;
        }

        eEquipSlotType equipSlotType = GetEquipmentSlotType(item);
        // Delegates to the slot overload, which runs CanEquipmentItem again.
        EquipItem(item, equipSlotType);
    }

    public void EquipItem(ItemInfo item, eEquipSlotType equipSlotType)
    {
        if (!CanEquipmentItem(item))
        {
            return;
        }

        // Maximum HP is read before the item goes in, so UpdateHP can keep the unit's HP ratio.
        long prevMaxHP = GetTotalStatLongValue(eStatType.Stamina);

        item.equipped = true;
        item.equippedCharacter = this;
        item.equippedSlotType = equipSlotType;
        // Whatever sat in this slot is overwritten in the array.
        characterItemList[(int)equipSlotType] = item;

        UpdateHP(prevMaxHP);
    }

    public void UnequipItem(ItemInfo item)
    {
        // Read before the slot is cleared; the slot comes from the item's own equippedSlotType.
        long prevMaxHP = GetTotalStatLongValue(eStatType.Stamina);

        item.equipped = false;
        item.equippedCharacter = null;
        characterItemList[(int)item.equippedSlotType] = null;

        UpdateHP(prevMaxHP);
    }

    // 장비
    public bool CanEquipmentItem(ItemInfo item)
    {
        // Anything that is not Equipment is refused outright.
        if (item.itemType != eItemType.Equipment)
        {
            return false;
        }

        // Weapons must match the job's weapon type, and the five armour pieces must match its
        // armour type. Other equipment (necklace, trinket, ring) and jobs not listed fall through
        // to true.
        switch (item.equipmentType)
        {
            case eEquipmentType.Weapon:
                switch (Util.GetUnitJob(this.unitID))
                {
                    case eUnitJob.Assassin:
                    case eUnitJob.WarriorDelaer:
                    case eUnitJob.WarriorTanker:
                    case eUnitJob.Knight:
                        if (item.weaponType != eWeaponType.Sword)
                        {
                            return false;
                        }
                        break;
                    case eUnitJob.Range:
                        if (item.weaponType != eWeaponType.Bow)
                        {
                            return false;
                        }
                        break;
                    case eUnitJob.Mage:
                    case eUnitJob.DarkMage:
                    case eUnitJob.Healer:
                    case eUnitJob.Buffer:
                        if (item.weaponType != eWeaponType.Staff)
                        {
                            return false;
                        }
                        break;
                }
                break;
            case eEquipmentType.Helmet:
            case eEquipmentType.Armor:
            case eEquipmentType.Pants:
            case eEquipmentType.Boots:
            case eEquipmentType.Glove:
                switch (Util.GetUnitJob(this.unitID))
                {
                    // These two jobs take any armour type.
                    case eUnitJob.WarriorTanker:
                    case eUnitJob.Knight:
                        return true;
                    case eUnitJob.Assassin:
                    case eUnitJob.WarriorDelaer:
                        if (item.armorType == eArmorType.Chain ||
                            item.armorType == eArmorType.Leather ||
                            item.armorType == eArmorType.Fabric)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case eUnitJob.Range:
                    case eUnitJob.Buffer:
                        if (item.armorType == eArmorType.Leather ||
                            item.armorType == eArmorType.Fabric)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    case eUnitJob.Mage:
                    case eUnitJob.DarkMage:
                    case eUnitJob.Healer:
                        if (item.armorType == eArmorType.Fabric)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                }
                break;
        }

        return true;
    }

    public eEquipSlotType GetEquipmentSlotType(ItemInfo item)
    {
        switch (item.equipmentType)
        {
            case eEquipmentType.Weapon:
                return eEquipSlotType.Weapon;
            case eEquipmentType.Helmet:
                return eEquipSlotType.Helmet;
            case eEquipmentType.Armor:
                return eEquipSlotType.Armor;
            case eEquipmentType.Pants:
                return eEquipSlotType.Pants;
            case eEquipmentType.Boots:
                return eEquipSlotType.Boots;
            case eEquipmentType.Glove:
                return eEquipSlotType.Glove;
            case eEquipmentType.Necklace:
                return eEquipSlotType.Necklace;
            case eEquipmentType.Trinket:
                return eEquipSlotType.Trinket;
            case eEquipmentType.Ring:
                // Rings fill Ring1 first, then Ring2. When both are taken, Ring1 is returned, so
                // the new ring replaces that one.
                if (GetItem(eEquipSlotType.Ring1) == null)
                {
                    return eEquipSlotType.Ring1;
                }
                else if (GetItem(eEquipSlotType.Ring2) == null)
                {
                    return eEquipSlotType.Ring2;
                }
                else
                {
                    return eEquipSlotType.Ring1;
                }
        }

        // Reached only for equipment types with no case above.
        return eEquipSlotType.Weapon;
    }

    public ItemInfo GetItem(eEquipSlotType slotType)
    {
        return (ItemInfo)characterItemList[(int)slotType];
    }

    /// <summary>
    /// Rescales current HP by the ratio of new to old maximum. For example, max 1000 to 1200 with
    /// 500 HP left gives 600. Nothing happens if there is no live hero unit or it is dead.
    /// </summary>
    private void UpdateHP(long prevMaxHP)
    {
        Unit unit = UnitManager.Instance.GetHero(this);
        if (unit == null)
        {
            return;
        }

        if (unit.IsDead())
        {
            return;
        }

        long currMaxHP = GetTotalStatLongValue(eStatType.Stamina);
        float hpFactor = (float)currMaxHP / (float)prevMaxHP;
        long currHP = Util.ToLong((float)unit.GetCurHP() * hpFactor);
        unit.SetHP(currHP);
    }

    // 최종 스텟 수치
    public long GetTotalStatLongValue(eStatType statType, int increaseLevel = 0, float factor = 1f)
    {
        // Grades 1 to 5 map to factors 1, 2, 4, 6 and 8. GetGrade clamps to that range, so the
        // default 1 covers grade 1.
        int gradeFactor = 1;
        switch (GetGrade())
        {
            case 2:
                gradeFactor = 2; break;
            case 3:
                gradeFactor = 4; break;
            case 4:
                gradeFactor = 6; break;
            case 5:
                gradeFactor = 8; break;
        }
        // Base, equipment and rune amounts are summed first, then multiplied by the grade factor.
        // With 400 + 100 + 0 at grade 3, the result is 500 × 4 = 2000.
        statLongValue = GetDefaultStatLongValue(statType);
        statLongValue += GetEquipItemStatLongValue(statType);
        statLongValue += this.userData.userRuneInventoryData.GetStatLongValue(statType);
        statLongValue *= gradeFactor;

        // GameManager.inited is checked first, so GameManager.Instance is only touched once it
        // exists. The potion rate is a fraction added on top of the graded total.
        if (GameManager.inited && GameManager.Instance.GetCurrentGameType() == eGameType.WorldMapDungeon)
        {
            statLongValue += Util.ToLong(statLongValue * GameManager.Instance.worldMapDungeonWindow.GetCalcPotionStatPlusRate(statType));
        }
        return statLongValue;
    }

    public long GetDefaultStatLongValue(eStatType statType)
    {
        // Result is d + d×level×0.2×P + d×reinforceLevel×0.5, where P is GetLevelUpPower of the
        // owner's level-up power. With d = 100, level 10, power 1 (P = 1) and reinforceLevel 2,
        // that is 100 + 200 + 100 = 400.
        statLongValue = Util.ToLong(defaultStat[(int)statType] + (defaultStat[(int)statType] * level * 0.2f * GetLevelUpPower(this.userData.GetLevelUpPower()) + defaultStat[(int)statType] * this.reinforceLevel * 0.5f));
        return statLongValue;
    }

    public static float GetLevelUpPower(int levelPower)
    {
        // With strengthenLevel set to 1, the first branch runs, giving levelPower^1.2. A power of
        // 2 gives about 2.30.
        float strengthenLevel = 1f;
        if (strengthenLevel < 10)
        {
            return Mathf.Pow(levelPower, 1.2f);
        }
        else if (strengthenLevel < 20)
        {
            return Mathf.Pow(levelPower, 1.4f);
        }
        return Mathf.Pow(levelPower, 2f);
    }

    public static int GetLevelUpPowerIncreasePercentage(int levelPower)
    {
        // Same curve as GetLevelUpPower, times 100 and rounded: a power of 2 gives 230.
        float strengthenLevel = 1f;
        if (strengthenLevel < 10)
        {
            return Mathf.RoundToInt(Mathf.Pow(levelPower, 1.2f) * 100f);
        }
        else if (strengthenLevel < 20)
        {
            return Mathf.RoundToInt(Mathf.Pow(levelPower, 1.4f) * 100f);
        }
        return Mathf.RoundToInt(Mathf.Pow(levelPower, 2f) * 100f);
    }

    public float GetTotalStatFloatValuePercent(eStatType statType, int increaseLevel = 0, float factor = 1f)
    {
        // The base fraction is turned into percent points (0.01 becomes 1) before the equipment,
        // rune and other percent amounts are added.
        statFloatValue = GetDefaultStatFloatValue(statType) * 100f;
        statFloatValue += GetEquipItemStatFloatValue(statType);
        statFloatValue += this.userData.userRuneInventoryData.GetStatFloatValue(statType);
        statFloatValue += GetEtcStatValue(statType);

        if (GameManager.inited && GameManager.Instance.GetCurrentGameType() == eGameType.WorldMapDungeon)
        {
            statFloatValue += (statFloatValue * GameManager.Instance.worldMapDungeonWindow.GetCalcPotionStatPlusRate(statType));
        }
        return statFloatValue;
    }

    public float GetTotalStatFloatValue(eStatType statType, int increaseLevel = 0, float factor = 1f)
    {
        if (!this.userData.IsFinishedShowPrologue())
        {
            // Until the owner finishes the prologue, every stat reads 0.7, whatever statType is
            // asked for.
            return 0.7f; // 프롤로그 전까지 기본 스탯
        }

        // Percent points back to a fraction: 15 becomes 0.15.
        return GetTotalStatFloatValuePercent(statType, increaseLevel, factor) * 0.01f;
    }

    public float GetDefaultStatFloatValue(eStatType statType)
    {
        return this.defaultStat[(int)statType];
    }

    public float GetDefaultStatFloatValuePercentage(eStatType statType)
    {
        return GetDefaultStatFloatValue(statType) * 100f;
    }

    // 전투력
    public long GetTotalBattlePower()
    {
        long totalStatLongValue = 0;
        // Only stats that Util marks as long-valued are added, each through the full graded total.
        // The power is a plain sum of those totals.
        for (int i = 0; i < 14; i++)
        {
            eStatType statType = (eStatType)i;
            if (Util.IsLongValueType(statType))
            {
                totalStatLongValue += GetTotalStatLongValue(statType);
            }
        }
        return totalStatLongValue;
    }

    // Equipment 상승
    public long GetEquipItemStatLongValue(eStatType statType)
    {
        long statValue = 0L;
        for (int i = 0; i < this.characterItemList.Length; i++)
        {
            ItemInfo item = (ItemInfo)characterItemList[i];
            if (item == null)
            {
                continue;
            }
            // Each item is read with calc types 0 and 1. The Value type is a flat amount. The
            // other type is a percentage applied to that same item's flat amount: flat 50 with 20
            // gives 50 + 10 = 60.
            for (int j = 0; j < 2; j++)
            {
                eStatValueCalcType statValueCalcType = (eStatValueCalcType)j;
                if (statValueCalcType == eStatValueCalcType.Value)
                {
                    statValue += item.GetStatLongValue(statType, statValueCalcType);
                }
                else
                {
                    statValue += Util.ToLong((item.GetStatLongValue(statType, eStatValueCalcType.Value)) * (item.GetStatLongValue(statType, statValueCalcType) / 100f));
                }
            }
        }
        return statValue;
    }

    public float GetEquipItemStatFloatValue(eStatType statType)
    {
        float statValue = 0f;
        for (int i = 0; i < this.characterItemList.Length; i++)
        {
            ItemInfo item = (ItemInfo)characterItemList[i];
            if (item == null)
            {
                continue;
            }
            statValue += item.GetStatFloatValue(statType);
        }
        return statValue;
    }

    private float GetEtcStatValue(eStatType stat)
    {
        return 0f;
    }

    public long GetEtcStatLongValue(eStatType statType)
    {
        return 0L;
    }

    public float GetEtcStatFloatValue(eStatType statType)
    {
        return 0f;
    }

    /// <summary>
    /// Unit IDs without a case return an empty string.
    /// </summary>
    public string GetHeroName()
    {
        switch (this.unitID)
        {
            case eUnitID.NightBlade:
                return Locale.Text("제니스");
            case eUnitID.OrcAssassin:
                return Locale.Text("카딘");
            case eUnitID.Fencer:
                return Locale.Text("칼브");
            case eUnitID.Champion:
                return Locale.Text("듀란");
            case eUnitID.Master:
                return Locale.Text("토렌크");
            case eUnitID.Spearmanx:
                return Locale.Text("테론");
            case eUnitID.Highlord:
                return Locale.Text("비부스");
            case eUnitID.Lord:
                return Locale.Text("마르가르");
            case eUnitID.Horseman:
                return Locale.Text("지프렌");
            case eUnitID.GrandKnight:
                return Locale.Text("키프트");
            case eUnitID.Marksman:
                return Locale.Text("바트");
            case eUnitID.Ranger:
                return Locale.Text("토니");
            case eUnitID.Elfranger:
                return Locale.Text("로딘");
            case eUnitID.Bowrider:
                return Locale.Text("카이");
            case eUnitID.Archmagef:
                return Locale.Text("이제클");
            case eUnitID.Greatmagef:
                return Locale.Text("비부스");
            case eUnitID.Enchantress:
                return Locale.Text("로딘비");
            case eUnitID.Redmage:
                return Locale.Text("위르드");
            case eUnitID.Necromancer:
                return Locale.Text("테르스미스");
            case eUnitID.Whitecleric:
                return Locale.Text("케인");
            case eUnitID.Whitemage:
                return Locale.Text("애레인");
            case eUnitID.Shyde:
                return Locale.Text("라라");
            case eUnitID.Sylph:
                return Locale.Text("슈이키");
            case eUnitID.Druid:
                return Locale.Text("크리스틴");
            case eUnitID.Shaman:
                return Locale.Text("바르톰");
            case eUnitID.Masterbowman:
                return Locale.Text("샤크");
            case eUnitID.Hknight:
                return Locale.Text("프렌크");
            case eUnitID.Masterofdarkness:
                return Locale.Text("베디오르");
            case eUnitID.Navenger:
                return Locale.Text("우이스");
            case eUnitID.Seeress:
                return Locale.Text("세레스");
            case eUnitID.Hunteress:
                return Locale.Text("아마존");
            case eUnitID.Scribe:
                return Locale.Text("세이");
            case eUnitID.Sentry:
                return Locale.Text("글란");
            case eUnitID.Windlasher:
                return Locale.Text("살란");
            case eUnitID.Blackknight:
                return Locale.Text("가이스");
            case eUnitID.Heavycamelrider:
                return Locale.Text("히모");
            case eUnitID.Goldenwarrior:
                return Locale.Text("브릭");
            case eUnitID.Fanatic:
                return Locale.Text("프나틱");
            case eUnitID.Fireslicer1:
                return Locale.Text("로민");
            case eUnitID.Xslayer:
                return Locale.Text("킹크");
            case eUnitID.Slicer:
                return Locale.Text("아르빈");
            case eUnitID.Mountedbowman:
                return Locale.Text("스타인");
            case eUnitID.Strongbowbow:
                return Locale.Text("브리엘");
            case eUnitID.Darkwizard:
                return Locale.Text("아도레");
            case eUnitID.Prophetess:
                return Locale.Text("리스");
            case eUnitID.Enlightenedarchmage:
                return Locale.Text("에메르");
            case eUnitID.Msorcerer:
                return Locale.Text("티린");
            case eUnitID.Tempestmage:
                return Locale.Text("브리카");
            case eUnitID.Menchantress:
                return Locale.Text("아스니스");
            case eUnitID.Xadept:
                return Locale.Text("세르");
            case eUnitID.Celestial:
                return Locale.Text("아르나");
            case eUnitID.Cotinga:
                return Locale.Text("라바니");
            case eUnitID.Efraim:
                return Locale.Text("테스");
            case eUnitID.Elvishbladedancer:
                return Locale.Text("듀인");
            case eUnitID.Vanquisher:
                return Locale.Text("딘");
            case eUnitID.Rogueknightfemale:
                return Locale.Text("리오");
            case eUnitID.Assassinbow:
                return Locale.Text("테오");
            case eUnitID.Mysticdeadshot:
                return Locale.Text("비엘");
            case eUnitID.Blizzard:
                return Locale.Text("산드라");
            case eUnitID.Elvengs:
                return Locale.Text("엘로스");
            case eUnitID.Woodlandenchanter:
                return Locale.Text("프리아");
            case eUnitID.Archnecromancer:
                return Locale.Text("사타");
            case eUnitID.Acolyte:
                return Locale.Text("베스");
            case eUnitID.Adeptn:
                return Locale.Text("아나");
            case eUnitID.Wisp:
                return Locale.Text("린");
            case eUnitID.Zealot:
                return Locale.Text("나르드");
            case eUnitID.Icefairy:
                return Locale.Text("실리");
            case eUnitID.Humanqueen:
                return Locale.Text("린다");
        }

        return string.Empty;
    }

    public string GetJobName()
    {
        return Util.GetJobName(GetJob());
    }

    public eUnitJob GetJob()
    {
        return Util.GetUnitJob(this.unitID);
    }

    public long GetAmountForLevelUp(int increaseLevel = 1)
    {
        long totalAmount = 0L;
        // increaseLevel is decremented before use, so levels from level+increaseLevel−1 down to
        // level are charged. Each costs ((level + k) × 10)^1.5. For level 1 and increaseLevel 2:
        // 20^1.5 ≈ 89.4 plus 10^1.5 ≈ 31.6. The running total is clamped to be non-negative.
        while (true)
        {
            increaseLevel--;
            totalAmount = Util.Clamp(totalAmount + Util.ToLong(Mathf.Pow((this.level + increaseLevel) * 10, 1.5f)), 0L, long.MaxValue);

            // The loop ends only when the counter lands exactly on zero, so increaseLevel must be
            // at least 1.
            if (increaseLevel == 0)
            {
                break;
            }
        } 
        return totalAmount;
    }

    public void DoLevelUp(int increaseLevel = 1)
    {
        // Maximum HP before and after the level change is compared. The live unit gains the
        // difference (1000 to 1100 adds 100) rather than being rescaled as in UpdateHP.
        long prevMaxHP = GetTotalStatLongValue(eStatType.Stamina);

        this.level += increaseLevel;

        long currMaxHP = GetTotalStatLongValue(eStatType.Stamina);

        Unit unit = UnitManager.Instance.GetHero(this);
        if (unit == null)
        {
            return;
        }

        if (unit.IsDead())
        {
            return;
        }
        unit.UpdateHp(currMaxHP - prevMaxHP);
    }

    public string GetPortrait()
    {
        // The portrait key is the lower-case enum name of unitID.
        return this.unitID.ToString().ToLower();
    }

    public int GetAmountForPurchase()
    {
        // priceGrade 1 to 5 maps to 200, 500, 1000, 1500 and 2000. Any other value costs 200.
        switch (this.priceGrade)
        {
            case 1:
                return 200;
            case 2:
                return 500;
            case 3:
                return 1000;
            case 4:
                return 1500;
            case 5:
                return 2000;
        }
        return 200;
    }

    public long GetPromotionAmount()
    {
        // During the HeroPromote mission the cost is fixed at 100. Otherwise it is 15000 × grade²:
        // grade 3 costs 135000.
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPromote)
        {
            return 100L;
        }
        return Util.ToLong(15000f * Mathf.Pow(GetGrade(), 2));
    }

    public List<SkillDataClass> GetSkillList()
    {
        // At grade 5 every skill is returned. Grades 3 and 4 use skillDataList1, and grades 1 and
        // 2 use skillDataList2.
        if (GetGrade() == this.GetMaxHeroGrade())
        {
            return GetAllSkillList();
        }
        else if (GetGrade() == 3 || GetGrade() == 4)
        {
            return skillDataList1;
        }
        return skillDataList2;
    }

    private int GetMaxHeroGrade()
    {
        return 5;
    }

    public bool IsHeroMaxGrade()
    {
        if (this.grade >= this.GetMaxHeroGrade())
        {
            return true;
        }
        return false;
    }

    public int GetGrade()
    {
        // A stored grade outside 1 to 5 is read as the nearest bound, so a stored 0 behaves as
        // grade 1.
        return Mathf.Clamp(this.grade, 1, this.GetMaxHeroGrade());
    }

    public void IncreaseGrade()
    {
        this.grade = Mathf.Clamp(this.grade + 1, 1, this.GetMaxHeroGrade());
    }

    public List<SkillDataClass> GetAllSkillList()
    {
        return this.skillDataList;
    }

    public long GetRefundAmountGoldForSkill()
    {
        long totalAmount = 0L;
        
        // Each entry must be a SkillData for the cast to succeed. The summed refund is paid out at
        // 80%.
        for (int i = 0; i < skillDataList.Count; ++i)
        {
            SkillData skillData = (SkillData)skillDataList[i];
            totalAmount += skillData.GetRefundAmount();
        }

        return Util.ToLong(totalAmount * 0.8f);
    }

    public void ResetAllSkill()
    {
        for (int i = 0; i < skillDataList.Count; ++i)
        {
            SkillDataClass ItemSkillInfo = skillDataList[i];
            // Levels drop to 1, but refunds are not paid here; GetRefundAmountGoldForSkill
            // computes them separately.
            ItemSkillInfo.level = 1;
        }
    }

    public ItemInfo GetUpgradeEssence()
    {
        // The item returned by ItemData has its quality set to S before it is handed back.
        ItemInfo item = Singleton<ItemData>.Instance.GetItem(eItemID.Essence);
        item.itemQuality = eItemQuality.S;
        return item;
    }

    public int GetUpgradeEssenceCount()
    {
        // Uses the raw grade, not the clamped GetGrade: grade 3 needs 15 essences, or 1 during the
        // HeroPromote mission.
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPromote)
        {
            return 1;
        }
        return this.grade * 5;
    }

    public ItemInfo GetUpgradeMaterial()
    {
        return Singleton<ItemData>.Instance.GetItem(this.GetUpgradeMaterialItemID());
    }

    private eItemID GetUpgradeMaterialItemID()
    {
        // Warrior and knight jobs use DragonHeart, assassin and ranged jobs use AncientStone, and
        // caster and support jobs use SpritDead. Unlisted jobs fall back to DragonHeart.
        switch (this.GetJob())
        {
            case eUnitJob.WarriorDelaer:
            case eUnitJob.WarriorTanker:
            case eUnitJob.Knight:
                return eItemID.DragonHeart;
            case eUnitJob.Assassin:
            case eUnitJob.Range:
                return eItemID.AncientStone;
            case eUnitJob.Mage:
            case eUnitJob.DarkMage:
            case eUnitJob.Healer:
            case eUnitJob.Buffer:
                return eItemID.SpritDead;
        }
        return eItemID.DragonHeart;
    }

    public int GetUpgradeMaterialCount()
    {
        if (MissionManager.Instance.GetCurrentMissionID() == eMissionID.HeroPromote)
        {
            return 1;
        }
        // Raw grade times two: grade 3 needs 6, or 1 during the HeroPromote mission.
        return this.grade * 2;
    }

    // 팀 배치
    public int GetPositionValue(eFormationType formationType = eFormationType.All)
    {
        // An unset position of 0 is reported as 99; any other value is returned as is.
        if (this.allPosition == 0)
        {
            return 99;
        }
        return (int)this.allPosition;
    }

    public long GetAmountHonorForReinforce(int increaseReinforceLevel = 1)
    {
        // 강화된 레벨만큼 돌림
        return this.GetTotalAmountHonorForReinforce(increaseReinforceLevel);
    }

    // 명예  지불
    private long GetTotalAmountHonorForReinforce(int increaseReinforceLevel)
    {
        long totalAmount = 0L;
        while (true)
        {
            // Charges each step from reinforceLevel+n down to reinforceLevel+1 at ((level) ×
            // 2)^1.2. From reinforceLevel 0 with n = 2: 4^1.2 ≈ 5.28 plus 2^1.2 ≈ 2.30. The body
            // runs at least once, even for n ≤ 0.
            totalAmount += Util.ToLong(Mathf.Pow((this.reinforceLevel + increaseReinforceLevel) * 2, 1.2f));

            increaseReinforceLevel--;
            if (increaseReinforceLevel <= 0)
            {
                break;
            }
        }
        return totalAmount;
    }

    public long GetTotalAmountHonorForRefund()
    {
        long totalAmount = 0L;

        // Walks back from the current reinforce level to 1 using the same per-step cost, then
        // refunds 80%. At reinforceLevel 0, one pass adds 0^1.2 = 0, so nothing is refunded.
        int temp = this.reinforceLevel;

        while (true)
        {
            totalAmount += Util.ToLong(Mathf.Pow(temp * 2, 1.2f));

            temp--;
            if (temp <= 0)
            {
                break;
            }
        }
        return Util.ToLong(totalAmount * 0.8f);
    }

    public bool IsMine()
    {
        // This is a reference comparison: the hero counts as the player's own only when built with
        // the very UserData object DataManager holds.
        if (this.userData == DataManager.Instance.userData)
        {
            return true;
        }
        return false;
    }
}
