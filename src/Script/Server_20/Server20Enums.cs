/*
 * Shared enumerations for the Server20 code. Several are stored or used as array indexes and table
 * keys, so member values carry meaning and not only names: eItemID and eItemQuality are packed as
 * longs into an item's saved i1.a array, and eStatType indexes ItemInfo's 14-entry stat arrays.
 * Inserting or reordering a member shifts every later value.
 */
namespace Server20
{
    public enum eArtifactAbilityType
    {
        DeadHeroHPRecoveryWhenStageClear = 0,
        HPRecoveryWhenStageClear,
        SilverDropRateIncrease,
        MeleeAttackIncrease,
        RangeAttackIncrease,
        MageAttackIncrease,
        GameSpeedUpDurationIncrease,
        StageJump,
        QuestRewardIncrease,
        QuestOpenCostDecrease,
    }

    // order: the first 8 are kept in UserSaveData.asset[8] by value (MyAssetList lists 0..7)
    public enum eAssetType
    {
        /// <summary>
        /// ItemInfo also prices purchases in this type, with Jewel as its default purchaseAsset.
        /// </summary>
        Gold = 0,
        Silver,
        Jewel,
        HonorPoint,
        RebirthPoint,
        DungeonTicket,
        PvPTicket,
        ResetTicket,
        Item,
        Exp,
        Cash,
    }

    // order: UserCharacterInfo.SetDefaultStat multiplies baseStat[0..3] into the four long stats
    public enum eBaseStat
    {
        AttackSpeed = 0,
        MoveSpeed,
        CriticalRate,
        SpecialSkillCoolTime,
        IncreaseDefaultAttack,
        IncreaseSkillDamage,
        DecreasseSkillCoolTime,
        RegenHP,
    }

    public enum eBattleResult
    {
        Win = 0,
        Lose,
    }

    // values index baseStatGrade[14] by eStatType (M_AllHeroList graph reads grades 0,1,2,3,6,7,8,11)
    public enum eCharacterStat
    {
        Att = 0,
        Def = 1,
        Dex = 2,
        Int = 3,
        AttackRange = 6,
        SpecialSkillRange = 7,
        CriticalRate = 8,
        Luck = 11,
    }

    /// <summary>
    /// Ok is 0, so a result field left at its default reads as Ok.
    /// </summary>
    public enum eCouponResult
    {
        Ok = 0,
        NotValid,
        Used,
        Expired,
        NotTerm,
        Overlap,
    }

    public enum eEventResult
    {
        None = 0,
        ReinforceFail,
    }

    public enum eEventType
    {
        StageClear = 0,
        ItemGet,
        Reinforce,
        Dungeon,
        WorldMapDungeon,
        Rebirth,
    }

    /// <summary>
    /// Values are saved in item save data and used to look up the ItemData base item, so inserting
    /// a member remaps every stored item after it to a different base item.
    /// </summary>
    public enum eItemID
    {
        Sword = 0,
        AssassinSword,
        Bow,
        Staff,
        ClothArmor,
        LeatherArmor,
        ChainArmor,
        NecklaceDealer,
        RingDealer,
        RingHunter,
        RingMage,
        TrinketDealer,
        RareRune1,
        RareRune2,
        PortionAttackStamina,
        PortionDefence,
        PortionCriticalTough,
        PortionHasteCriticalDamage,
        PortionCooltimeHit,
        RarePortionAttackStamina,
        RarePortionDefence,
        RarePortionCriticalTough,
        RarePortionHasteCriticalDamage,
        RarePortionCooltimeHit,
        Essence,
        EvilEssence,
        BlessingJewel,
        OblivionBead,
        AncientStone,
        StrangeEgg,
        DragonHeart,
        DragonTeeth,
        DragonWing,
        BlackBlood,
        SpritDead,
        MagicFlower,
        Metal,
        Fabric,
        Panel,
        Wood,
        HardWood,
        Flower,
        RareFlower,
    }

    // order: ItemUpgradeInfo tab index (C, B, A, S)
    public enum eItemQuality
    {
        /// <summary>
        /// Values do not follow rank: D is 4, after S, while ItemInfo gives D the lowest reinforce
        /// cap (3 against 5 for C), so comparing values does not order qualities by rank.
        /// </summary>
        C = 0,
        B = 1,
        A = 2,
        S = 3,
        D = 4,
        /// <summary>
        /// ItemInfo treats Nothing by its fallback cases: reinforce cap 0, quality factor 1 and the
        /// default color tag.
        /// </summary>
        Nothing = -1,
    }

    public enum eNPCID
    {
        Worker = 0,
        Alchemist,
    }

    // order: MyPvPInfoClass arrays[5] by value; PvPInfoClass arrays[4] by value - 1 (Season..ExpertDaily)
    public enum ePvPType
    {
        None = -1,
        Normal = 0,
        Season,
        BeginnerDaily,
        IntermediateDaily,
        ExpertDaily,
    }

    // a PvP tier, by rating (the server sets it: MyPvPInfoClass.grade, RankingInfoClass.rankGrade); icon rank_<value>
    public enum eRankGrade
    {
        Bronze = 0,
        Silver,
        Gold,
        Platinum,
        Diamond,
        Master,
    }

    public enum eRealStoreItemID
    {
    }

    // names are the scene names (LoadSceneManager loads sceneToLoad.ToString())
    public enum eSCENE
    {
        Start = 0,
        Bridge,
        Game,
    }

    /// <summary>
    /// SkillDataClass pairs one of these values with a level.
    /// </summary>
    public enum eSkillID
    {
        LastHit = 0,
        HPSteel,
        Slaughter,
        Smoke,
        PoisonCloud,
        Blow,
        HeroSmash,
        GroundRockHit,
        RageOfBlood,
        EarthQuake,
        ShieldHit,
        Gigantic,
        SpikyAura,
        PhysicsShield,
        FireHorse,
        MagicArrow,
        MultiShot,
        AttackSpeedBuff,
        RapidShot,
        ArrowRain,
        IceExplosion,
        ElectricExplosion,
        BigFireBall,
        LightningBolt,
        Meteo,
        MagicShield,
        DarknessArrow,
        Blind,
        DeathExplosion,
        BlackHole,
        SkullMissile,
        DarkExplosion,
        MultiPoisonMissile,
        MinorHeal,
        HolyDefense,
        LightExplosion,
        Blessing,
        GodShield,
        Sleep,
        Clean,
        WaterHorse,
        BloodLust,
        DotHeal,
    }

    // order: 0..3 are the long stats (Unit.statLongValue[LongValueMaxCount]), loops run 0..13, Max = 14 is battle power (HeroInfoAbility)
    public enum eStatType
    {
        Attack = 0,
        Stamina,
        Defence,
        MagicDefence,
        /// <summary>
        /// Splits the long stats 0..3 from Evade..Resist (5..13), which ItemInfo reads as float
        /// ratios.
        /// </summary>
        LongValueMaxCount,
        Evade,
        Haste,
        Cooltime,
        Critical,
        Hit,
        DamageReduce,
        Tough,
        CriticalDamage,
        Resist,
        /// <summary>
        /// Equal to 14, the length of ItemInfo's stat arrays, so ItemInfo's range checks reject it.
        /// </summary>
        Max,
    }

    public enum eStorePurchaseResult
    {
        Purchased = 0,
        Failed,
        Cancelled,
    }

    // order: Locale's per-language string arrays (English, Korean, Japanese, ChineseSimplified)
    public enum eSupportLanguage
    {
        English = 0,
        Korean,
        Japanese,
        ChineseSimplified,
    }

    public enum eSystemPopupType
    {
        ErrorConnectToServer = 0,
        RetryConnectToServer,
        NeedToReLogin,
        GameQuit,
        NeedToUpdate,
    }

    // order: Position and UnitManager cast index + 1
    public enum eUnitPosition
    {
        None = 0,
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,
        I,
    }
}
