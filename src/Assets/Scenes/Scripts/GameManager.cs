/*
 * Runs the game's startup sequence and then its battle loop, switching between stage, PvP, dungeon
 * and world-map dungeon battles. coInit brings up each subsystem in turn, waiting on its ready
 * flag, and then starts either the prologue or the normal stage flow. Update ticks the unit,
 * bullet, UI and combat-text managers every frame unless the game is paused or `stopBattle` is
 * set. Non-stage modes fade out first, and the fade callback OnComplete picks the start or finish
 * coroutine from `currentGameType` and `finishedBattle`. A stage win scrolls the background and
 * moves forward; a loss steps back four stages. Dungeon rewards are rolled and sent as mail.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MagicalFX;
using Server20;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// InGame shares the value 0 with Stage, so both names compare equal and a switch cannot list both
/// as separate cases.
/// </summary>
public enum eGameType
{
    Stage = 0,
    PvP = 1,
    Dungeon = 2,
    WorldMapDungeon = 3,
    InGame = Stage, // MainMenu: PvP arrow only while playing stages
};

/// <summary>
/// Gets fade completion through OnComplete, server replies through OnResult(eServerAPIType, ...)
/// and message-box results through the other OnResult, which is empty.
/// </summary>
public class GameManager : SingletonMono_Destroyable<GameManager>, iFadeInOut, iWWWResult, iMessageBox
{
    public GameObject initObject;
    public Camera battleCamera;
    public Camera uiCamera;
    public FX_Camera fxCamera;
    public tk2dTextMesh stage;
    public AnimationCurve curve;
    public GameObject bg;
    public SpriteRenderer bgCurrent;
    public SpriteRenderer bgRight;
    public SpriteRenderer bgLeft;
    public GameObject battleField;
    public GameObject[] envForestList;
    public GameObject[] envDesertList;
    public GameObject[] envSwampList;
    public GameObject[] envWinterList;
    public GameObject[] envRockAreaList;
    public GameObject start;
    public UISprite loadingProgress;
    public UILabel loadingProgressPercentage;
    public UILabel status;
    public UILabel version;
    public GameObject fpsObject;
    public GameObject[] prologueHideObject;
    public WorldMapDungeon worldMapDungeonWindow;
    public UIGrid potionBuffGrid;

    /// <summary>
    /// Background position recorded in Start; it is restored after every background slide and when
    /// a PvP or dungeon battle begins.
    /// </summary>
    Vector3 orgBGPos = Vector3.zero;
    FadeInOut fade;
    /// <summary>
    /// Set once at the end of coInit; until then Update does nothing and IsPause reports true.
    /// </summary>
    public static bool inited;
    /// <summary>
    /// Set only at the end of coRunStartStage, after the first normal stage has been started.
    /// </summary>
    public static bool allInited;
    bool pause;
    /// <summary>
    /// Target frame rate for frame limiting; GetFrameRate turns it into seconds per frame, so 60
    /// gives about 0.0167 seconds.
    /// </summary>
    int fps = 60;
    int prevFps = -1;

    /// <summary>
    /// Real time gathered toward the next limited frame; only used while `limitFrame` is true.
    /// </summary>
    float sumTimeForFrame;
    /// <summary>
    /// When true, Update runs battle logic at most once per 1/fps seconds and GetDeltaTime returns
    /// a fixed step.
    /// </summary>
    bool limitFrame;
    float prevFrameRate;
    eGameType currentGameType;
    int currentStage;

    /// <summary>
    /// Speed multiplier, 1.5 by default. It scales battle time, GetDeltaTime, the GetTime delays
    /// and the background slide duration.
    /// </summary>
    float gameSpeed = 1.5f;

    /// <summary>
    /// When true, Update skips the manager BattleUpdate calls, but battle time keeps accumulating
    /// and DataManager still updates.
    /// </summary>
    bool stopBattle;
    /// <summary>
    /// Tells OnComplete whether a fade belongs to entering a battle mode (false) or leaving it
    /// (true).
    /// </summary>
    bool finishedBattle;

    /// <summary>
    /// Index 0..6 of the current stage background; sprite "bg{index+1}" and theme (eBGTheme)index
    /// are both derived from it.
    /// </summary>
    int curBgIndex;
    /// <summary>
    /// Every sprite under the BG resources folder, with `texturesNames` holding their names at the
    /// same indices for GetSprite.
    /// </summary>
    Sprite[] textures;
    string[] texturesNames;

    /// <summary>
    /// Number of stage backgrounds bg1..bg7; coChangeBG wraps its indices with the same bound
    /// written as the literals 7 and 6.
    /// </summary>
    const int TOTAL_STAGE_BG_COUNT = 7;
    eBattleResult battleResult;
    IEnumerator iePlayBGM;
    /// <summary>
    /// Battle time scaled by game speed; SetCurrentStage and the PvP and dungeon starts reset it to
    /// zero.
    /// </summary>
    float sumtimeForBattle;
    /// <summary>
    /// Shared list of rewards from the last dungeon finish; it is mailed and also passed to
    /// dungeonInfoUI.Show.
    /// </summary>
    List<AssetInfoClass> rewardItemlist = new List<AssetInfoClass>();

    /// <summary>
    /// Slots that StopStartCoroutine stops and clears; null entries are skipped.
    /// </summary>
    IEnumerator[] ieStartBattle = new IEnumerator[3];

    private void Awake()
    {
        // The UI camera draws above the battle camera while loading; coInit lowers its depth to -4
        // once loading ends.
        uiCamera.depth = 1f;
        initObject.SetActive(false);
        battleCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        uiCamera.transform.localPosition = new Vector3(0f, 0f, 0f);
        start.SetActive(true);
        // The loading screen starts with the prologue hidden and the world map shown.
        // StartPrologue hides the world map later if the prologue runs.
        SingletonMono_Destroyable<Prologue>.Instance.Show(false);
        SingletonMono_Destroyable<WorldMap>.Instance.SetShow(true);
        // Clears potion buff icons that may remain in the grid from the scene.
        Util.DestroyChild(potionBuffGrid.gameObject);
        fpsObject.SetActive(false);
        version.text = string.Format("Version: {0}", Global.CLIENT_VERSION.GetVersion());
        loadingProgress.fillAmount = 0f;
        loadingProgressPercentage.text = "0%";

        status.text = "Connecting..";
    }

    // Use this for initialization
    void Start()
    {
        // Recorded before any background slide, because coChangeBG and the mode starts snap back
        // to this position.
        orgBGPos = bg.transform.position;
        // The fade must be set before DoStart, because StartStage and the mode starts call
        // fade.Stop and its fade methods.
        fade = Util.GetFade();
        DoStart();
    }

    float deltaTime;
    // Update is called once per frame
    void Update()
    {
        // The early returns gate all per-frame work: nothing runs before coInit finishes, or while
        // this class or UIManager is paused.
        if (!inited)
            return;

        if (IsPause())
            return;

        // Data updates run even while `stopBattle` is set, but not while paused.
        Singleton<DataManager>.Instance.Update();

        // Battle time grows before the frame-limit check, so it counts every unpaused frame,
        // including skipped limited frames.
        sumtimeForBattle += GetGameSpeed() * Time.deltaTime;
        // Real time is gathered until it reaches one frame period; the extra carries over, clamped
        // to one period. At 60 fps with 0.010 s frames, the first frame returns with 0.010 stored.
        // The second reaches 0.020, runs battle logic and keeps 0.0033.
        if (limitFrame)
        {
            if((sumTimeForFrame + Time.deltaTime) < GetFrameRate())
            {
                sumTimeForFrame += Time.deltaTime;
                return;
            }
            sumTimeForFrame = Mathf.Clamp(sumTimeForFrame + Time.deltaTime - GetFrameRate(), 0, GetFrameRate());
        }
        // The managers update in a fixed order: units, then bullets, then UI, then combat text.
        if (!stopBattle)
        {
            SingletonMono_Destroyable<UnitManager>.Instance.BattleUpdate();
            SingletonMono_Destroyable<BulletManager>.Instance.BattleUpdate();
            SingletonMono_Destroyable<UIManager>.Instance.BattleUpdate();
            SingletonMono_Destroyable<CombatTextManager>.Instance.BattleUpdate();
        }
    }

    public void DoStart()
    {
        StartCoroutine(coInit());
    }

    IEnumerator ieLoadingText;
    /// <summary>
    /// Each stage of startup blocks on the previous subsystem's ready flag. The progress bar runs
    /// 0..1 for pooling, 0.8 and up for nodes, and 0.9 to 1.0 as a final one-second fill.
    /// </summary>
    IEnumerator coInit()
    {
        status.text = GetLoadingMessage();
        Singleton<Locale>.Instance.Init();
        Singleton<GPGSManager>.Instance.Init();
        SingletonMono<SeasonPvPBest>.Instance.SetShow(false);
        GameOption.Init();

        // The dots animation runs alongside coInit and is stopped near its end.
        ieLoadingText = coLoadingText();
        StartCoroutine(ieLoadingText);
        // Login must finish before the system popup check starts, and that check must finish
        // before sound, messages and devices initialize.
        while (!Singleton<GPGSManager>.Instance.finishLogin)
        {
            yield return null;
        }
        SingletonMono_Destroyable<SystemPopupManager>.Instance.Init();
        while (!SingletonMono_Destroyable<SystemPopupManager>.Instance.IsFinishCheck())
        {
            yield return null;
        }

        SingletonMono_Destroyable<SoundManager>.Instance.Init();
        SingletonMono<MsgManager>.Instance.Init();
        SingletonMono_Destroyable<DeviceManager>.Instance.Init();

        DataManager.CheckPrefabVersion();

        SingletonMono<PoolingManager>.Instance.Init();

        // Pooling progress goes straight to the bar, and the label rounds up; a progress of 0.456
        // shows 46%.
        while (!SingletonMono<PoolingManager>.Instance.finishedLoading)
        {
            loadingProgress.fillAmount = SingletonMono<PoolingManager>.Instance.GetProgress();
            loadingProgressPercentage.text = string.Format("{0}%", Mathf.CeilToInt(SingletonMono<PoolingManager>.Instance.GetProgress() * 100f));
            yield return null;
        }

        Singleton<ItemData>.Instance.Init();
        SingletonMono<PoolingManager>.Instance.SetUIPoolingContainer();

        SingletonMono_Destroyable<UIManager>.Instance.SetScreenOffsetSize();

        // Waits only until the ping result is no longer None, so startup goes on whatever that
        // result is.
        SingletonMono<TimeManager>.Instance.DoPing();
        while (SingletonMono<TimeManager>.Instance.result == eRequestResult.None)
        {
            yield return null;
        }

        Singleton<DataManager>.Instance.Init();
        
        // Any user data result other than InProgress lets startup continue.
        while (Singleton<DataManager>.Instance.userData.initLoadUserDataResult == eLoadingDataResult.InProgress)
        {
            yield return null;
        }

        battleField.transform.localPosition = Vector3.zero;

        currentGameType = eGameType.Stage;

        // Loads every background sprite once. GetSprite later finds each one by name, so "bg1" and
        // "bg2" must exist in this folder.
        textures = Resources.LoadAll<Sprite>("BG");
        texturesNames = new string[textures.Length];
        for (int i = 0; i < texturesNames.Length; i++)
        {
            texturesNames[i] = textures[i].name;
        }
        bgCurrent.sprite = GetSprite("bg1");
        bgRight.sprite = GetSprite("bg2");
        
        SingletonMono<WorldMapTool>.Instance.Init();
        SingletonMono_Destroyable<WorldMap>.Instance.Init();

        float waitTime = 3f;
        float sumTime = 0f;
        // The bar shows 0.8 plus NodeManager's progress while nodes initialize.
        while (!SingletonMono<NodeManager>.Instance.FinishInit())
        {
            float progress = 0.8f + SingletonMono<NodeManager>.Instance.GetProgress();
            loadingProgress.fillAmount = progress;
            loadingProgressPercentage.text = string.Format("{0}%", Mathf.CeilToInt(progress * 100f));

            yield return null;
        }

        SingletonMono_Destroyable<UnitManager>.Instance.Init();
        SingletonMono_Destroyable<BulletManager>.Instance.Init();
        SingletonMono_Destroyable<BuffManager>.Instance.Init();
        SingletonMono_Destroyable<UIManager>.Instance.Init();
        SingletonMono<IAPManager>.Instance.Init();
        SingletonMono_Destroyable<MissionManager>.Instance.Hide();

        // Clears both pause flags before the final fill, because IsPause checks UIManager as well
        // as this class.
        SetPause(false);
        SingletonMono_Destroyable<UIManager>.Instance.SetPause(false);

        waitTime = 1f;
        sumTime = 0f;
        // Fills the last 10% over one second. At sumTime 0.5 the bar reads 0.95, shown as 95%. The
        // clamp makes sumTime equal waitTime exactly, which ends the loop.
        while (true)
        {
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, waitTime);
            float progress = 0.9f + (0.1f * sumTime / waitTime);
            loadingProgress.fillAmount = progress;
            loadingProgressPercentage.text = string.Format("{0}%", Mathf.CeilToInt(progress * 100f));
            if (sumTime == waitTime)
                break;

            yield return null;
        }

        // initObject is activated, and one frame passes before the world-map army, storage and
        // world-map objects initialize.
        initObject.SetActive(true);
        yield return null;

        SingletonMono_Destroyable<WorldMap>.Instance.MyArmyInit();
        SingletonMono_Destroyable<StorageUI>.Instance.Init();
        SingletonMono_Destroyable<WorldMapObjectManaer>.Instance.Init();

        // From here Update starts driving battles.
        inited = true;

        // A player who has not finished the prologue starts it. Everyone else goes through
        // RunStartStage with its default 0.4 s delay.
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
        {
            // Stores the value 1 under this PlayerPrefs key before the prologue starts.
            PlayerPrefs.SetInt("InitShowProlouge10", 1);
            StartPrologue();
        }
        else
        {
            Singleton<DataManager>.Instance.userData.SetFinishedShowPrologue();
            
            RunStartStage();
        }

        // Stops the dots animation so it no longer overwrites the status label.
        StopCoroutine(ieLoadingText);

        uiCamera.depth = -4f;
    }

    /// <summary>
    /// Every 0.3 s, rewrites the status label with the current loading message followed by 0, 1 or
    /// 2 dots in turn: "Loading", then "Loading.", then "Loading..", then back to none.
    /// </summary>
    IEnumerator coLoadingText()
    {
        float aniTime = 0.3f;
        float sumTime = 0f;
        int cnt = 0;
        while (true)
        {
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, aniTime);
            yield return null;

            // The clamp makes sumTime equal aniTime exactly, so this equality test is reached.
            if(sumTime == aniTime)
            {
                string str = GetLoadingMessage();
                for (int i = 0; i < cnt; i++)
                {
                    str += ".";
                }
                status.text = str;

                cnt++;

                sumTime = 0f;

                if (cnt == 3)
                    cnt = 0;
            }
        }
    }

    /// <summary>
    /// Names the first startup step that has not finished, which lets the label follow coInit's
    /// progress.
    /// </summary>
    string GetLoadingMessage()
    {
        if(!Singleton<GPGSManager>.Instance.finishLogin)
        {
            return "Google Play Login";
        }
        if (!SingletonMono_Destroyable<SystemPopupManager>.Instance.IsFinishCheck())
        {
            return "Connecting";
        }
        return "Loading";
    }
    

    /// <summary>
    /// Hides the world map at once; the delay only applies inside coStartPrologue.
    /// </summary>
    public void StartPrologue(float delay = 0)
    {
        SingletonMono_Destroyable<WorldMap>.Instance.SetShow(false);
        StartCoroutine(coStartPrologue(delay));
    }

    /// <summary>
    /// Prologue phase, starting at 1; FinishBattle moves it to 2 when a step-1 prologue battle
    /// ends.
    /// </summary>
    int prolougeStep = 1;

    IEnumerator coStartPrologue(float delay)
    {
        // Pauses the game, raises the battle camera by 3.92 and copies that position into fxCamera
        // so its effects start from the new position.
        SetPause(true);
        battleCamera.transform.localPosition = new Vector3(0f, 3.92f, -10f);
        fxCamera.positionTemp = battleCamera.transform.localPosition;

        yield return null;

        // Moving the UI camera 1000 units up takes the normal UI out of its view during the
        // prologue.
        uiCamera.transform.localPosition = new Vector3(0f, 1000f, 0f);
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
        {
            for(int i=0; i < prologueHideObject.Length; i++)
            {
                GameObject go = prologueHideObject[i];
                go.SetActive(false);
            }
        }

        yield return new WaitForSeconds(delay);

        // The stage number comes from the step. Step 1 gives 28000 × 1 = 28000, and step 2 gives
        // 28000 × (1 + 15) = 448000.
        currentStage = 28000 * (1 + ((prolougeStep - 1) * 15));
        // While the prologue is unfinished, SetCurrentStage only shows "PROLOGUE" and does not
        // record a cleared level.
        SetCurrentStage(currentStage);
        bgCurrent.sprite = GetSprite("dungeonbg3");
        SingletonMono_Destroyable<Prologue>.Instance.ShowStep(prolougeStep);
        // Step 1 builds every unit. Later steps keep the heroes, revive them and replace only the
        // enemies.
        if (prolougeStep == 1)
            StartStage(true);
        else
            StartStage(false);

        start.SetActive(false);
        initObject.SetActive(false);

        yield return new WaitForSeconds(0.4f);
    }

    void RunStartStage(float delay = 0.4f)
    {
        StartCoroutine(coRunStartStage(delay));
    }

    /// <summary>
    /// Undoes the prologue setup: the cameras go back to their normal positions and the hidden
    /// objects are shown again.
    /// </summary>
    IEnumerator coRunStartStage(float delay)
    {
        initObject.SetActive(false);
        battleCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
        fxCamera.positionTemp = battleCamera.transform.localPosition;
        uiCamera.transform.localPosition = new Vector3(0f, 0f, 0f);
        SingletonMono_Destroyable<Prologue>.Instance.Show(false);
        SingletonMono_Destroyable<MainMenu>.Instance.ShowMenu(eMainManu.Hero, false);
        for (int i = 0; i < prologueHideObject.Length; i++)
        {
            GameObject go = prologueHideObject[i];
            go.SetActive(true);
        }

        // Of the callers here, only coFinishProlouge passes exactly 1. That path clears the
        // prologue units and waits one second before the usual setup.
        if (delay == 1f)
        {
            SetPause(true);
            SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
            yield return new WaitForSeconds(1f);
            SetPause(false);
        }

        SingletonMono_Destroyable<MainMenu>.Instance.SetEnable(true);
        // The game stays paused until coStartStage unpauses it, after the units are ready.
        SetPause(true);
        start.SetActive(false);
        yield return new WaitForSeconds(delay);

        SingletonMono_Destroyable<MissionManager>.Instance.Init();
        SingletonMono<SeasonPvPBest>.Instance.Init();

        SingletonMono_Destroyable<WorldMap>.Instance.InitOtherStageUserList();
        SingletonMono_Destroyable<ReviewUI>.Instance.Init();
        SingletonMono_Destroyable<WorldMap>.Instance.InitObject();

        // Play resumes four stages below the highest cleared one. A cleared level of 100 gives
        // stage 96, and 3 clamps to stage 1.
        currentStage = Mathf.Clamp(Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() - 4, 1, int.MaxValue);
        SetCurrentStage(currentStage);

        // The minutes since last login must be read before lastSaveTime is overwritten on the next
        // line.
        int diffMinRelogin = Singleton<DataManager>.Instance.userData.GetDiffMinRelogin();
        Singleton<DataManager>.Instance.userData.userSaveData.lastSaveTime = Util.Now().ToString();

        // The auto-battle result box appears only after at least 10 minutes away, and only when a
        // reward can be claimed.
        if (diffMinRelogin >= 10 && AutoBattleResult.CanGetRewardForAutoBattle())
        {
            SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(
                this,
                eMessageBoxType.AutoBattleResult,
                diffMinRelogin);
        }

        // If auto-battle advanced the player, the start stage moves with it. Cleared 100 plus 20
        // gives 120, and the player starts at 116.
        if(AutoBattleResult.GetIncreaseStageForAutoBattle(true) > 0)
        {
            int nextStage = Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() + AutoBattleResult.GetIncreaseStageForAutoBattle(true);
            currentStage = Mathf.Clamp(nextStage - 4, 1, int.MaxValue);
            SetCurrentStage(currentStage);
        }

        SingletonMono_Destroyable<MissionManager>.Instance.UpdateInfo();

        StartStage(true);
        allInited = true;
    }

    /// <summary>
    /// Returns seconds per frame rather than frames per second; 60 fps gives 1/60.
    /// </summary>
    float GetFrameRate()
    {
        //hard code
        int limitFrame = fps;

        return 1f / (float)limitFrame;
    }

    /// <summary>
    /// Gives the time step for game logic, or zero while paused. The unlimited path clamps to 0.5
    /// s, so a 0.5 s hitch at speed 1.5 (0.75) becomes 0.5. The limited path uses a fixed step,
    /// such as 1/60 × 1.5 = 0.025, except on frames longer than one period.
    /// </summary>
    public float GetDeltaTime(bool applyGameSpeed = true)
    {
        if (IsPause())
            return 0f;

        if (limitFrame)
        {
            if(Time.deltaTime > GetFrameRate())
            {
                return Mathf.Clamp(Time.deltaTime * GetGameSpeed(), 0f, 0.5f);
            }
            return GetFrameRate() * GetGameSpeed();
        }

        // Passing false returns real time without the speed multiplier, still clamped to 0.5 s.
        if (applyGameSpeed)
        {
            return Mathf.Clamp(Time.deltaTime * GetGameSpeed(), 0f, 0.5f);
        }
        else
        {
            return Mathf.Clamp(Time.deltaTime, 0f, 0.5f);
        }
    }

    public float GetGameSpeed()
    {
        return gameSpeed;
    }
    public void SetGameSpeed(float gameSpeed)
    {
        this.gameSpeed = gameSpeed;
    }

    /// <summary>
    /// Only stores the flag; IsPause also checks init state and UIManager.
    /// </summary>
    public void SetPause(bool pause, bool force = false)
    {
        this.pause = pause;
    }

    /// <summary>
    /// Reports paused before init finishes, or whenever UIManager is paused, whatever this class's
    /// own flag says.
    /// </summary>
    public bool IsPause()
    {
        if (!inited)
            return true;

        if (SingletonMono_Destroyable<UIManager>.Instance.IsPause())
            return true;

        return pause;
    }
    public static bool IsInited()
    {
        return inited;
    }

    public void SetCurrentGameType(eGameType gameType)
    {
        this.currentGameType = gameType;
    }
    public eGameType GetCurrentGameType()
    {
        return currentGameType;
    }

    /// <summary>
    /// Every stage change resets battle time and keeps the stage at 1 or more.
    /// </summary>
    public void SetCurrentStage(int stage)
    {
        sumtimeForBattle = 0f;

        currentStage = Mathf.Clamp(stage, 1, int.MaxValue);

        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
        {
            this.stage.text = string.Format("PROLOGUE");
        }
        else
        {
            // After the prologue, the cleared level is recorded as one below the requested stage,
            // clamped to 1. Stage 97 records 96, and stage 1 records 1.
            Singleton<DataManager>.Instance.userData.SetClearedStageLevel(Mathf.Clamp(stage - 1, 1, int.MaxValue));
            this.stage.text = string.Format("STAGE {0}", currentStage);
        }
            

        if (Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
        {
            // The player's army marker on the world map is moved only once the prologue is done.
            SingletonMono_Destroyable<WorldMap>.Instance.UpdateMyArmyPos();
        }
    }
    public int GetCurrentStage()
    {
        return currentStage;
    }

    /// <summary>
    /// Marking the battle finished first means a fade in progress is handled as an exit by
    /// OnComplete. The stage then becomes one below the highest cleared, so 100 gives 99.
    /// </summary>
    public void RestartStage()
    {
        finishedBattle = true;
        currentStage = Mathf.Clamp(Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() - 1, 1, int.MaxValue);
        SetCurrentStage(currentStage);

        StartStage(true);
    }

    /// <summary>
    /// Goes back prevStageLevel stages from the highest cleared, clamped to 1. The default of 1
    /// behaves like RestartStage, except that finishedBattle is left unchanged.
    /// </summary>
    public void StartPrevMaxStage(int prevStageLevel = 1)
    {
        currentStage = Mathf.Clamp(Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() - prevStageLevel, 1, int.MaxValue);
        SetCurrentStage(currentStage);

        StartStage(true);
    }

    /// <summary>
    /// CancelInvoke also drops pending SetNextStage, SetPrevStage and ShowPotionBuff calls.
    /// </summary>
    void StopStartCoroutine()
    {
        CancelInvoke();
        for (int i = 0; i < ieStartBattle.Length; i++)
        {
            if (ieStartBattle[i] != null)
            {
                StopCoroutine(ieStartBattle[i]);
                ieStartBattle[i] = null;
            }
        }
    }

    /// <summary>
    /// Every result marks the battle finished, then goes to the handler for the current mode.
    /// </summary>
    public void FinishBattle(eBattleResult battleResult)
    {
        finishedBattle = true;
        switch (GetCurrentGameType())
        {
            case eGameType.Stage:
                // During the prologue, only the end of a step-1 battle does anything here. It
                // moves to step 2 and restarts the prologue after a 1 s delay. A step-2 battle end
                // is ignored here.
                if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
                {
                    if (prolougeStep == 1)
                    {
                        prolougeStep = 2;
                        StartPrologue(1f);
                    }
                }
                else
                {
                    FinishStage(battleResult);
                }
                break;
            case eGameType.Dungeon:
                FinishDungeon(battleResult);
                break;
            case eGameType.PvP:
                FinishPvP(battleResult);
                break;
            case eGameType.WorldMapDungeon:
                FinishWorldMapDungeon(battleResult);
                break;
        }
    }

    public void FinishProlouge()
    {
        SetPause(true);
        StartCoroutine(coFinishProlouge());
    }

    /// <summary>
    /// Shows the closing prologue step and waits frame by frame until the prologue reports it is
    /// finished. Only then does it clear units, DPS and skill UI, mark the prologue as seen and run
    /// the normal stage start with its 1 s pause branch.
    /// </summary>
    IEnumerator coFinishProlouge()
    {
        SingletonMono_Destroyable<Prologue>.Instance.ShowStep(3);
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();
        while (true)
        {
            yield return null;
            if (SingletonMono_Destroyable<Prologue>.Instance.IsFinishedProlouge())
                break;
        }

        SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<DPSManager>.Instance.DoReset();
        SingletonMono_Destroyable<HeroUI>.Instance.skillUI.ResetUI();

        Singleton<DataManager>.Instance.userData.SetFinishedShowPrologue();
        // The background goes back to the first stage sprite.
        bgCurrent.sprite = GetSprite("bg1");

        SingletonMono_Destroyable<HeroUI>.Instance.UpdateHeroList();

        RunStartStage(1f);
    }

    /// <summary>
    /// Cancels pending invokes and tracked coroutines first, so that a SetNextStage or SetPrevStage
    /// already scheduled cannot fire after this new start.
    /// </summary>
    public void StartStage(bool createAllUnit = false)
    {
        this.CancelInvoke();
        StopStartCoroutine();

        SingletonMono_Destroyable<UnitManager>.Instance.StopProcess();
        fade.Stop();

        StartCoroutine(coStartStage(createAllUnit));
    }
    /// <summary>
    /// The next or previous stage is scheduled after 2 s divided by game speed, which is about 1.33
    /// s at speed 1.5.
    /// </summary>
    void FinishStage(eBattleResult battleResult)
    {
        this.battleResult = battleResult;

        if (battleResult == eBattleResult.Win)
        {
            DoRewardGold();

            this.Invoke("SetNextStage", GetTime(2f));
        }
        else
        {
            // A loss stops battle updates and removes all units at once, before the step back.
            stopBattle = true;
            SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
            this.Invoke("SetPrevStage", GetTime(2f));
        }
    }

    /// <summary>
    /// Gives no gold during the prologue. A stage above the real cleared maximum pays the
    /// first-clear formula; a replayed stage pays a smaller one.
    /// </summary>
    void DoRewardGold()
    {
        if (!Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
            return;

        long basePrice = 0;
        if (Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() < GetCurrentStage())
        {
            // First clear uses log base 1.2 of (stage × 20), times 10, plus 2. Stage 100 gives
            // log1.2(2000) ≈ 41.69, so about 419.
            basePrice = Util.ToLong(Mathf.Log((GetCurrentStage() * 20), 1.2f) * 10 + 2);
        }
        else
        {
            // Replays use log base 1.3 of (stage × 2) plus 2, with the log multiplied by 4 below
            // stage 2000, 3 below 8000 and 1 above. Stage 100 gives log1.3(200) ≈ 20.19, so 20.19
            // × 4 + 2 ≈ 83.
            if (GetCurrentStage() < 2000)
                basePrice = Util.ToLong(Mathf.Log((GetCurrentStage() * 2), 1.3f) * 4 + 2);
            else if(GetCurrentStage() < 8000)
                basePrice = Util.ToLong(Mathf.Log((GetCurrentStage() * 2), 1.3f) * 3 + 2);
            else
                basePrice = Util.ToLong(Mathf.Log((GetCurrentStage() * 2), 1.3f) * 1 + 2);
        }

        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.Gold, basePrice);
    }

    /// <summary>
    /// Adds the replay formula with multiplier 4 once per count in `stage`, and runs at least once
    /// even when `stage` is 0 or less. Every term uses the current stage, so with stage 100 and a
    /// count of 3 the result is about 3 × 83.
    /// </summary>
    public long GetRewardGoldAmount(int stage)
    {
        long basePrice = 0;        
        while (true)
        {
            basePrice += Util.ToLong(Mathf.Log((GetCurrentStage() * 2), 1.3f) * 4 + 2);
            stage--;
            if(stage <= 0)
            {
                break;
            }
        }
        return basePrice;
    }

    /// <summary>
    /// Adds one gold term for each stage from cleared + increaseStage down to cleared + 1, using
    /// log base 1.3 of (stage × 2), times 5, plus 2. With 100 cleared and an increase of 2, stages
    /// 102 and 101 are summed. The loop only stops when the count reaches exactly 0, so it must
    /// start positive.
    /// </summary>
    public long GetAutoBattleClearStageReward(int increaseStage)
    {
        long basePrice = 0;
        while (true)
        {
            int nextStage = Singleton<DataManager>.Instance.userData.GetClearedMaxStageLevel() + increaseStage;
            basePrice += Util.ToLong(Mathf.Log((nextStage * 2), 1.3f) * 5 + 2);
            increaseStage--;            
            if (increaseStage == 0)
            {
                break;
            }
        }

        return basePrice;
    }

    IEnumerator coStartStage(bool createAllUnit)
    {
        // Battle updates stay off while units are rebuilt and the short waits run.
        stopBattle = true;

        yield return new WaitForSeconds(0.2f);

        SetCurrentGameType(eGameType.Stage);
        
        // A full start clears combat text and creates every unit. Otherwise the enemies are
        // replaced and the heroes are revived where they stand.
        if (createAllUnit)
        {
            SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();
            SingletonMono_Destroyable<UnitManager>.Instance.CreateAllUnit();
        }
        else
        {
            SingletonMono_Destroyable<UnitManager>.Instance.DestroyTeam(eUnitTeam.Enemy);
            SingletonMono_Destroyable<UnitManager>.Instance.ReviveHero();
            SingletonMono_Destroyable<UnitManager>.Instance.CreateUnit(eUnitTeam.Enemy);
        }
        SingletonMono_Destroyable<UnitManager>.Instance.ResetAllUnitAttackSumTime();

        // Polls every frame until all units report they are ready to battle.
        while (true)
        {
            if (SingletonMono_Destroyable<UnitManager>.Instance.IsAllReadyToBattle())
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        stopBattle = false;
        finishedBattle = false;

        // During the prologue, the pause flag is left as the prologue coroutine set it.
        if (Singleton<DataManager>.Instance.userData.IsFinishedShowPrologue())
            SetPause(false);
    }

    SearchPvPResultClass pvp;
    ePvPType pvpType;
    /// <summary>
    /// Sets up the PvP switch and fades out over 0.4 s. With finishedBattle false, OnComplete then
    /// runs coStartPvP. Stopping all coroutines also ends any stage start or background slide in
    /// progress.
    /// </summary>
    public void StartPvP(ePvPType pvpType, SearchPvPResultClass pvp)
    {
        SetPause(true);

        this.pvp = pvp;
        this.pvpType = pvpType;

        StopAllCoroutines();
        CancelInvoke();
        SingletonMono_Destroyable<UnitManager>.Instance.StopProcess(false);
        SetCurrentGameType(eGameType.PvP);

        fade.Stop();
        stopBattle = true;
        finishedBattle = false;

        SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();

        fade.InitFade(eFadeType.FadeOut, eFadeEffectType.Mesh);
        fade.DoFadeOut(this, false, 0.4f);

        sumtimeForBattle = 0f;
    }
    /// <summary>
    /// Builds the arena behind the fade: hides the top-right menu, resets the background and
    /// creates one hero team on each side before fading in. One PvP ticket is spent and the data
    /// force-saved only after the battle has started.
    /// </summary>
    IEnumerator coStartPvP()
    {
        SingletonMono_Destroyable<UIManager>.Instance.ShowTopRightMenu(false);
        bg.transform.position = orgBGPos;
        SingletonMono_Destroyable<UIManager>.Instance.pvpInfoUI.Show();

        bgCurrent.sprite = GetSprite("pvpbg1");
        ActiveRandomEnv(eBGTheme.RockArea);
        stage.text = "PvP";
        yield return null;

        SingletonMono_Destroyable<UnitManager>.Instance.CreateHero(eUnitTeam.Ally);
        SingletonMono_Destroyable<UnitManager>.Instance.CreateHero(eUnitTeam.Enemy);

        fade.DoFadeIn(this, false, 1f);

        sumtimeForBattle = 0f;
        yield return null;
        SetPause(false);

        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.PvPTicket, -1);
        Singleton<DataManager>.Instance.ForceSaveData();
    }
    /// <summary>
    /// Stops and pauses the battle and shows the result. A win counts the achievement for its PvP
    /// type and reports the match number to the server; OnResult refreshes PvP info once the server
    /// replies. A loss refreshes PvP info right away.
    /// </summary>
    public void FinishPvP(eBattleResult battleResult)
    {
        stopBattle = true;
        finishedBattle = true;
        SetPause(true);

        SingletonMono_Destroyable<PvPUI>.Instance.pvp.SetButtonEnable(true);
        SingletonMono_Destroyable<UIManager>.Instance.pvpInfoUI.ShowResult(pvpType, battleResult);

        // A beginner daily PvP completes the BeginnerPvP mission if that mission is current,
        // whatever the result.
        if (pvpType == ePvPType.BeginnerDaily)
        {
            if(SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.BeginnerPvP)
            {
                SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
                SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission();
            }
        }
        if (battleResult == eBattleResult.Win)
        {
            switch (pvpType)
            {
                case ePvPType.Normal:
                    Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.NormalPvPWin, 1);
                    break;

                case ePvPType.Season:
                    Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.SeasonPvPWin, 1);
                    break;

                case ePvPType.BeginnerDaily:
                    Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.BeginnerPvPWin, 1);
                    break;

                case ePvPType.IntermediateDaily:
                    Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.IntermediatePvPWin, 1);
                    break;

                case ePvPType.ExpertDaily:
                    Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.ExpertPvPWin, 1);
                    break;
            }

            RequestSendPvPWinClass req = new RequestSendPvPWinClass();
            req.userID = Singleton<DataManager>.Instance.GetUserID();
            req.pvpNo = pvp.pvpNo;

            SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.SendPvPWin, req.ToJson());

            this.battleResult = battleResult;
        }
        else
        {
            Singleton<DataManager>.Instance.userData.userSaveData.UpdateMyPvPInfo();
        }
    }

    public float GameSumTimeForBattle()
    {
        return sumtimeForBattle;
    }

    /// <summary>
    /// finishedBattle is already true here, so this fade-out makes OnComplete run coFinishPvP.
    /// </summary>
    public void DoFinishPvP()
    {
        fade.DoFadeOut(this, false, 0.4f);
    }
    /// <summary>
    /// Puts the stage mode back behind the fade: clears battle objects, picks the background and
    /// theme from curBgIndex (index 2 gives "bg3" and theme 2) and restarts one stage below the
    /// highest cleared. It then reopens the PvP menu on tab 1.
    /// </summary>
    IEnumerator coFinishPvP()
    {
        SetPause(true);
        stopBattle = false;
        
        SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();
        SetCurrentGameType(eGameType.Stage);

        bgCurrent.sprite = GetSprite(string.Format("bg{0}", curBgIndex + 1));
        eBGTheme theme = (eBGTheme)curBgIndex;
        ActiveRandomEnv(theme);

        RestartStage();

        SingletonMono_Destroyable<MainMenu>.Instance.SetEnable(true);
        SingletonMono_Destroyable<MainMenu>.Instance.ShowMenu(eMainManu.PvP, false);
        SingletonMono_Destroyable<PvPUI>.Instance.ShowTab(1);
        
        fade.DoFadeIn(this, false, 1f);
        SingletonMono_Destroyable<UIManager>.Instance.pvpInfoUI.Hide();
        SingletonMono_Destroyable<UIManager>.Instance.ShowTopRightMenu(true);

        SetPause(false);
        yield return null;
    }

    DungeonInfo dungeon;
    int dungeonLevel;
    /// <summary>
    /// Follows the same fade-out handover as StartPvP, but stores the dungeon and level for
    /// coStartDungeon and the reward rolls.
    /// </summary>
    public void StartDungeon(DungeonInfo dungeon, int level)
    {
        SetPause(true);

        this.dungeon = dungeon;
        dungeonLevel = level;

        StopAllCoroutines();
        CancelInvoke();
        SingletonMono_Destroyable<UnitManager>.Instance.StopProcess(false);
        SetCurrentGameType(eGameType.Dungeon);

        fade.Stop();
        stopBattle = true;
        finishedBattle = false;

        SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();

        fade.InitFade(eFadeType.FadeOut, eFadeEffectType.Mesh);
        fade.DoFadeOut(this, false, 0.4f);
    }

    /// <summary>
    /// Sets up the dungeon arena: the DPS meter is cleared for Dungeon mode and the main menu is
    /// disabled. The background follows the dungeon type. A type not listed keeps the current
    /// sprite and environment.
    /// </summary>
    IEnumerator coStartDungeon()
    {
        SingletonMono_Destroyable<UIManager>.Instance.ShowTopRightMenu(false);

        bg.transform.position = orgBGPos;

        SingletonMono_Destroyable<DPSManager>.Instance.DoClear(eGameType.Dungeon);

        SingletonMono_Destroyable<MainMenu>.Instance.ShowMenu(eMainManu.Hero, false);
        SingletonMono_Destroyable<MainMenu>.Instance.SetEnable(false);

        SingletonMono_Destroyable<HeroUI>.Instance.ShowMenu(eHeroMenu.DPS, 2);

        switch (dungeon.dungeonType)
        {
            case eDungeonType.Swamp:
                bgCurrent.sprite = GetSprite("dungeonbg1");
                ActiveRandomEnv(eBGTheme.Swamp);
                break;
            case eDungeonType.DragonLair:
                bgCurrent.sprite = GetSprite("dungeonbg2");
                ActiveRandomEnv(eBGTheme.RockArea);
                break;
            case eDungeonType.Hell:
                bgCurrent.sprite = GetSprite("dungeonbg3");
                ActiveRandomEnv(eBGTheme.RockArea);
                break;
        }

        stage.text = "DUNGEON";
        yield return null;

        SingletonMono_Destroyable<UnitManager>.Instance.CreateHero(eUnitTeam.Ally);
        SingletonMono_Destroyable<UnitManager>.Instance.CreateBoss();

        fade.DoFadeIn(this, false, 1f);

        sumtimeForBattle = 0f;
        yield return null;
        SetPause(false);

        // One dungeon ticket is spent after the fade-in and unpause.
        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.DungeonTicket, -1);
    }

    /// <summary>
    /// Tears down the battle. On a win it raises the clear level, rolls the item rewards, mails
    /// them and completes the DungeonClear mission if that mission is current. The result panel is
    /// shown in every case.
    /// </summary>
    public void FinishDungeon(eBattleResult battleResult)
    {
        SingletonMono_Destroyable<PvPUI>.Instance.pvp.SetButtonEnable(true);
        this.battleResult = battleResult;

        finishedBattle = true;
        stopBattle = true;
        SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();

        if (battleResult == eBattleResult.Win)
        {
            Singleton<DataManager>.Instance.IncreaseArchivementCount(eArchivementID.ClearDungeon, 1);
            
            dungeon.IncreaseClearLevel(dungeonLevel);

            rewardItemlist.Clear();
            // The B-quality drop is always given; the A and S drops are each rolled.
            ItemInfo info = dungeon.GetDropItem(eItemQuality.B);
            int amount = dungeon.GetDropCount(eItemQuality.B, dungeonLevel);
            rewardItemlist.Add(new AssetInfoClass()
            {
                assetType = eAssetType.Item,
                itemID = info.itemID,
                itemQuility = info.itemQuality,
                amount = amount
            });

            // The drop rate becomes a value out of 1000, and a roll of 0..999 passes if it is at
            // or below it. A rate of 0.05 gives 50, so rolls 0 through 50 pass.
            int rate = Mathf.FloorToInt(dungeon.GetDropRate(eItemQuality.A, dungeonLevel) * 1000);
            if (UnityEngine.Random.Range(0, 1000) <= rate)
            {
                info = dungeon.GetDropItem(eItemQuality.A);
                amount = dungeon.GetDropCount(eItemQuality.A, dungeonLevel);
                rewardItemlist.Add(new AssetInfoClass()
                {
                    assetType = eAssetType.Item,
                    itemID = info.itemID,
                    itemQuility = info.itemQuality,
                    amount = amount
                });
            }

            rate = Mathf.FloorToInt(dungeon.GetDropRate(eItemQuality.S, dungeonLevel) * 1000);
            if (UnityEngine.Random.Range(0, 1000) <= rate)
            {
                info = dungeon.GetDropItem(eItemQuality.S);
                amount = dungeon.GetDropCount(eItemQuality.S, dungeonLevel);
                rewardItemlist.Add(new AssetInfoClass()
                {
                    assetType = eAssetType.Item,
                    itemID = info.itemID,
                    itemQuility = info.itemQuality,
                    amount = amount
                });
            }

            // Rewards arrive as mail with a localized title; 7 is passed to AddMail with it.
            MailInfo mailInfo = new MailInfo();
            mailInfo.title = Locale.Text("던전 클리어 보상");
            mailInfo.assetList.AddRange(rewardItemlist.ToArray());
            Singleton<DataManager>.Instance.userData.AddMail(mailInfo, 7);

            if (SingletonMono_Destroyable<MissionManager>.Instance.GetCurrentMissionID() == eMissionID.DungeonClear)
            {
                SingletonMono_Destroyable<SelectArrow>.Instance.DoHide();
                SingletonMono_Destroyable<MissionManager>.Instance.SetCompleteCurrentMission();
            }
        }

        SingletonMono_Destroyable<UIManager>.Instance.dungeonInfoUI.Show(battleResult, rewardItemlist);
    }

    public void DoFinishDungeon()
    {
        fade.DoFadeOut(this, false, 0.4f);
    }
    /// <summary>
    /// Returns to stage mode like coFinishPvP but reopens the main menu's PvP entry without
    /// choosing a PvP tab. It unpauses before the fade-in starts.
    /// </summary>
    IEnumerator coFinishDungeon()
    {
        stopBattle = false;
        SetCurrentGameType(eGameType.Stage);

        bgCurrent.sprite = GetSprite(string.Format("bg{0}", curBgIndex + 1));
        eBGTheme theme = (eBGTheme)curBgIndex;
        ActiveRandomEnv(theme);

        RestartStage();

        SingletonMono_Destroyable<MainMenu>.Instance.SetEnable(true);
        SingletonMono_Destroyable<MainMenu>.Instance.ShowMenu(eMainManu.PvP, false);

        SingletonMono_Destroyable<UIManager>.Instance.ShowTopRightMenu(true);

        SetPause(false);

        fade.DoFadeIn(this, false, 1f);
        yield return null;
    }

    WorldMapUnit worldMapDungeon;
    /// <summary>
    /// Follows the same fade-out handover as the other modes, and also clears leftover potion buff
    /// icons before the new dungeon.
    /// </summary>
    public void StartWorldMapDungeon(WorldMapUnit enemy)
    {
        SetPause(true);

        this.worldMapDungeon = enemy;

        StopAllCoroutines();
        CancelInvoke();
        SingletonMono_Destroyable<UnitManager>.Instance.StopProcess(false);
        SetCurrentGameType(eGameType.WorldMapDungeon);

        fade.Stop();
        stopBattle = true;
        finishedBattle = false;

        Util.DestroyChild(potionBuffGrid.gameObject);

        SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();

        fade.InitFade(eFadeType.FadeOut, eFadeEffectType.Mesh);
        fade.DoFadeOut(this, false, 0.4f);
    }

    /// <summary>
    /// Builds the world-map dungeon: switches the UI environment, clears DPS for Dungeon mode,
    /// disables the main menu, then creates the friend heroes and the boss. After the fade-in it
    /// spends a ticket and force-saves, then unpauses. Potion buffs appear 0.2 s later.
    /// </summary>
    IEnumerator coStartWorldMapDungeon()
    {
        SingletonMono_Destroyable<UIManager>.Instance.SetEnvironmentToWorldMapDungeon();

        SingletonMono_Destroyable<UIManager>.Instance.ShowTopRightMenu(false);

        bg.transform.position = orgBGPos;

        SingletonMono_Destroyable<DPSManager>.Instance.DoClear(eGameType.Dungeon);

        SingletonMono_Destroyable<MainMenu>.Instance.ShowMenu(eMainManu.Hero, false);
        SingletonMono_Destroyable<MainMenu>.Instance.SetEnable(false);
        SingletonMono_Destroyable<HeroUI>.Instance.ShowMenu(eHeroMenu.DPS, 2);

        int level = Mathf.Clamp(Mathf.CeilToInt((float)worldMapDungeon.GetDungeonInfo().level / 2f), 1, 6);
        level = 3;
        bgCurrent.sprite = GetSprite(string.Format("worldmapbg{0}", level));
        ActiveRandomEnv(eBGTheme.Swamp);

        stage.text = "WORLDMAP DUNGEON";
        yield return null;

        SingletonMono_Destroyable<UnitManager>.Instance.CreateWorldMapHero(worldMapDungeon.GetFriendUserDataList());
        SingletonMono_Destroyable<UnitManager>.Instance.CreateWorldMapDungeonBoss();

        fade.DoFadeIn(this, false, 1f);

        sumtimeForBattle = 0f;
        yield return null;

        Singleton<DataManager>.Instance.UpdateAsset(eAssetType.DungeonTicket, -1);

        Singleton<DataManager>.Instance.ForceSaveData();

        SetPause(false);

        Invoke("ShowPotionBuff", 0.2f);
    }

    /// <summary>
    /// Adds one buff icon under the grid for each selected potion slot that isn't empty, then has
    /// the grid lay them out.
    /// </summary>
    void ShowPotionBuff()
    {
        SelectPotionItem[] items = worldMapDungeonWindow.SelectPotionItems;
        for(int i=0; i < items.Length; i++)
        {
            if (items[i].IsEmpty())
                continue;
            GameObject go = Util.CreateGameObject(eGamePrefabType.UI, "PotionBuffItem");
            go.transform.SetParent(potionBuffGrid.transform);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.transform.localPosition = Vector3.zero;
            PotionBuffItem potion = go.GetComponent<PotionBuffItem>();
            potion.Init(items[i].GetItem());
        }
        potionBuffGrid.Reposition();
    }

    /// <summary>
    /// Tears down the battle and clears the reward list. On a win it marks the dungeon cleared,
    /// rolls up to three rewards, mails them, saves and reports the clear to the server. The result
    /// panel is shown in every case.
    /// </summary>
    public void FinishWorldMapDungeon(eBattleResult battleResult)
    {
        SingletonMono_Destroyable<PvPUI>.Instance.pvp.SetButtonEnable(true);
        this.battleResult = battleResult;

        finishedBattle = true;
        stopBattle = true;
        SingletonMono_Destroyable<UnitManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll();

        rewardItemlist.Clear();
        if (battleResult == eBattleResult.Win)
        {
            worldMapDungeon.GetDungeonInfo().SetCleared();

            List<WorldMapDungeonRewardInfo> rewardList = new List<WorldMapDungeonRewardInfo>();
            rewardList.AddRange(worldMapDungeon.GetDungeonInfo().worldMapDungeonRewardList);

            // The last configured reward is held out of the shuffle; the list must have at least
            // one entry.
            rewardList.RemoveAt(rewardList.Count - 1);

            // An in-place Fisher–Yates shuffle: slot i swaps with a random slot from i to the end.
            for (int i = 0; i < rewardList.Count; i++)
            {
                WorldMapDungeonRewardInfo reward = rewardList[i];
                int rate = UnityEngine.Random.Range(i, rewardList.Count);
                rewardList[i] = rewardList[rate];
                rewardList[rate] = reward;
            }

            // The held-out reward is put back at the end. Because the loop below runs backwards,
            // it is always tried first, and the shuffled rewards follow.
            rewardList.Add(worldMapDungeon.GetDungeonInfo().worldMapDungeonRewardList[worldMapDungeon.GetDungeonInfo().worldMapDungeonRewardList.Count - 1]);
            for (int i=rewardList.Count - 1; i >=0; i--)
            {
                WorldMapDungeonRewardInfo reward = rewardList[i];
                // Each reward passes when a roll of 0..100 is at or below ceil(dropRate × 100 +
                // bonus). A drop rate of 0.3 with a bonus of 5 gives 35, so rolls 0 through 35
                // pass. The amount is uniform from min to max, inclusive.
                if (UnityEngine.Random.Range(0, 101) <= Mathf.CeilToInt((reward.dropRate * 100f) + Singleton<DataManager>.Instance.userData.GetAddWorldDungeonDropRate()))
                {
                    rewardItemlist.Add(new AssetInfoClass()
                    {
                        assetType = reward.asset.assetType,
                        itemID = reward.asset.itemID,
                        itemQuility = reward.asset.itemQuility,
                        amount = UnityEngine.Random.Range(reward.minDropCount, reward.maxDropCount + 1)
                    });
                    // In dungeons of level 5 or more, the first item reward that isn't a
                    // BlessingJewel ends the rolls.
                    if (worldMapDungeon.GetDungeonInfo().level >= 5 &&
                        rewardItemlist[rewardItemlist.Count - 1].assetType == eAssetType.Item &&
                        rewardItemlist[rewardItemlist.Count - 1].itemID != eItemID.BlessingJewel)
                    {
                        break;
                    }
                    // At most three rewards are given.
                    if (rewardItemlist.Count >= 3)
                    {
                        break;
                    }
                }
            }
            
            MailInfo mailInfo = new MailInfo();
            mailInfo.title = Locale.Text("던전 클리어 보상");
            mailInfo.assetList.AddRange(rewardItemlist.ToArray());
            Singleton<DataManager>.Instance.userData.AddMail(mailInfo, 7);

            Singleton<DataManager>.Instance.ForceSaveData();

            // Reports the clear with the dungeon level and team nicknames. OnResult acts only on
            // SendPvPWin, so this reply is ignored.
            RequestSendEventInfo health = new RequestSendEventInfo();
            health.userID = Singleton<DataManager>.Instance.GetUserID();
            health.eventType = eEventType.WorldMapDungeon;
            health.eventValue = worldMapDungeon.GetDungeonInfo().level;
            health.addData = worldMapDungeon.GetTeamMemberNickname();
            SingletonMono<WWWManager>.Instance.CallServerAPI(this, eServerAPIType.SendEventInfo, health.ToJson());
        }

        SingletonMono_Destroyable<UIManager>.Instance.dungeonInfoUI.Show(battleResult, rewardItemlist);
    }

    /// <summary>
    /// finishedBattle is already true, so this fade-out makes OnComplete run
    /// coFinishWorldMapDungeon. The potion icons and the dungeon UI environment are removed at
    /// once.
    /// </summary>
    public void DoFinishWorldMapDungeon()
    {
        fade.DoFadeOut(this, false, 0.4f);

        Util.DestroyChild(potionBuffGrid.gameObject);
        SingletonMono_Destroyable<UIManager>.Instance.ResetEnvironment();
    }
    /// <summary>
    /// Returns to stage mode like the other exits, but reopens the world map menu.
    /// </summary>
    IEnumerator coFinishWorldMapDungeon()
    {
        stopBattle = false;
        SetCurrentGameType(eGameType.Stage);

        bgCurrent.sprite = GetSprite(string.Format("bg{0}", curBgIndex + 1));
        eBGTheme theme = (eBGTheme)curBgIndex;
        ActiveRandomEnv(theme);

        RestartStage();

        SingletonMono_Destroyable<MainMenu>.Instance.SetEnable(true);
        SingletonMono_Destroyable<MainMenu>.Instance.ShowMenu(eMainManu.WorldMap, false);

        SingletonMono_Destroyable<UIManager>.Instance.ShowTopRightMenu(true);

        SetPause(false);

        fade.DoFadeIn(this, false, 1f);
        yield return null;
    }

    /// <summary>
    /// Runs after a win delay. It heals the surviving heroes, stops battle and slides the
    /// background forward; coChangeBG clears stopBattle when the slide ends.
    /// </summary>
    void SetNextStage()
    {
        SingletonMono_Destroyable<UnitManager>.Instance.DoHealAliveHero();
        stopBattle = true;

        SingletonMono_Destroyable<BulletManager>.Instance.DestroyGroundEffect();

        ChangeBG(curBgIndex + 1);
        // A StageJump artifact value adds its value × 100 stages to the default step of 1. A value
        // of 0.03 gives 1 + 3 = 4.
        float increaseStage = Singleton<DataManager>.Instance.userData.userArtifactData.GetAbilityValue(eArtifactAbilityType.StageJump);

        int increaseValue = 1;
        if (increaseStage > 0f)
        {
            increaseValue += Convert.ToInt32(increaseStage * 100f);
        }
        // A jump may not pass one above the real cleared maximum, or it falls back to 1. At stage
        // 50 with a real maximum of 52, a jump of 4 would reach 54 > 53, so the next stage is 51.
        if ((currentStage + increaseValue) > Singleton<DataManager>.Instance.userData.GetClearedRealMaxStageLevel() + 1)
        {
            increaseValue = 1;
        }
        SetCurrentStage(currentStage + increaseValue);
        // Uses no full rebuild, so the heroes carry over and only the enemies are replaced.
        StartStage();
    }

    /// <summary>
    /// After a loss, slides the background backwards, drops four stages (SetCurrentStage clamps to
    /// 1) and rebuilds every unit.
    /// </summary>
    void SetPrevStage()
    {
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll();

        ChangeBG(curBgIndex - 1, false);

        SetCurrentStage(currentStage - 4);
        StartStage(true);
    }

    public bool IsFinishedBattle()
    {
        return finishedBattle;
    }

    public void OnClick_ChangeBG()
    {
        ChangeBG(curBgIndex + 1);
    }

    public void ChangeBG(int curBgIndex, bool next = true)
    {
        StartCoroutine(coChangeBG(curBgIndex, next));
    }

    /// <summary>
    /// Slides the background to x = -7.55 (forward) or +7.55 (backward) along `curve`, over 1/speed
    /// seconds (about 0.67 s at speed 1.5). It then swaps in the new sprites and snaps back to the
    /// original position.
    /// </summary>
    IEnumerator coChangeBG(int curBgIndex, bool next)
    {
        float goalXPos = -7.55f;
        if (!next)
            goalXPos = 7.55f;

        float aniTime = 1f / GetGameSpeed();
        float sumTime = 0f;
        while (true)
        {
            sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, aniTime);

            float v = curve.Evaluate(sumTime / aniTime);
            Vector3 pos = bg.transform.position;
            pos.x = goalXPos * v;
            bg.transform.position = pos;
            yield return null;

            if (sumTime == aniTime)
                break;
        }

        // Wraps the index into 0..6: 7 becomes 0, and any negative becomes 6. So moving forward
        // from 6 gives 0, and moving back from 0 gives 6.
        if(curBgIndex == 7)
        {
            curBgIndex = 0;
        }
        else if(curBgIndex < 0)
        {
            curBgIndex = 6;
        }

        // The right and left neighbours wrap the same way. Moving forward to index 6 gives
        // neighbours 0 and 5.
        int nextBgIndex = curBgIndex + 1;
        if (nextBgIndex == 7)
        {
            nextBgIndex = 0;
        }
        else if (nextBgIndex < 0)
        {
            nextBgIndex = 6;
        }

        int prevBgIndex = curBgIndex - 1;
        if (prevBgIndex == 7)
        {
            prevBgIndex = 0;
        }
        else if (prevBgIndex < 0)
        {
            prevBgIndex = 6;
        }

        // The wrapped value is stored only after the slide, so the field keeps the old index while
        // the slide runs.
        this.curBgIndex = curBgIndex;
        bgCurrent.sprite = GetSprite(string.Format("bg{0}", curBgIndex + 1));
        bgRight.sprite = GetSprite(string.Format("bg{0}", nextBgIndex + 1));
        bgLeft.sprite = GetSprite(string.Format("bg{0}", prevBgIndex + 1));
        
        bg.transform.position = orgBGPos;

        eBGTheme theme = (eBGTheme)curBgIndex;
        ActiveRandomEnv(theme);
        // Waits another 1/speed seconds with the new scene before battle updates resume.
        yield return new WaitForSeconds(1f / GetGameSpeed());
        stopBattle = false;
    }

    /// <summary>
    /// A linear search by name; the name must be one of the sprites loaded in coInit, because index
    /// -1 cannot be read from the array.
    /// </summary>
    Sprite GetSprite(string name)
    {
        Sprite sprite = textures[Array.IndexOf(texturesNames, name)];
        return sprite;
    }

    void AllEnvDeactive()
    {
        for(int i=0; i < envForestList.Length; i++)
        {
            GameObject go = envForestList[i];
            go.SetActive(false);
        }
        for (int i = 0; i < envDesertList.Length; i++)
        {
            GameObject go = envDesertList[i];
            go.SetActive(false);
        }
        for (int i = 0; i < envSwampList.Length; i++)
        {
            GameObject go = envSwampList[i];
            go.SetActive(false);
        }
        for (int i = 0; i < envWinterList.Length; i++)
        {
            GameObject go = envWinterList[i];
            go.SetActive(false);
        }
        for (int i = 0; i < envRockAreaList.Length; i++)
        {
            GameObject go = envRockAreaList[i];
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Turns off every environment object, then, unless the performance option is Off, turns on one
    /// random object of the theme's list. That list must not be empty. A theme not in the switch
    /// leaves every environment object off.
    /// </summary>
    void ActiveRandomEnv(eBGTheme theme)
    {
        AllEnvDeactive();

        if (GameOption.GetOptionValue(eOptionType.GamePerformance) == (int)eGamePerformanceEffect.Off)
            return;

        switch (theme)
        {
            case eBGTheme.Forest1:
            case eBGTheme.Forest2:
                envForestList[UnityEngine.Random.Range(0, envForestList.Length)].SetActive(true);
                break;

            case eBGTheme.Desert:
                envDesertList[UnityEngine.Random.Range(0, envDesertList.Length)].SetActive(true);
                break;

            case eBGTheme.Swamp:
                envSwampList[UnityEngine.Random.Range(0, envSwampList.Length)].SetActive(true);
                break;

            case eBGTheme.Winter1:
            case eBGTheme.Winter2:
                envWinterList[UnityEngine.Random.Range(0, envWinterList.Length)].SetActive(true);
                break;

            case eBGTheme.RockArea:
                envRockAreaList[UnityEngine.Random.Range(0, envRockAreaList.Length)].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Converts a delay into one scaled by game speed; 2 s at speed 1.5 gives about 1.33 s.
    /// </summary>
    public float GetTime(float time)
    {
        return time / gameSpeed;
    }

    public int GetDungeonLevel()
    {
        return dungeonLevel;
    }
    public DungeonInfo GetDungeon()
    {
        return dungeon;
    }
    
    /// <summary>
    /// Picks the next step from the fade kind and `finishedBattle`. After a fade-out it starts the
    /// current mode's battle coroutine if the battle isn't finished, or its exit coroutine if it
    /// is. A fade-in with the battle not finished resumes battle updates. Stage mode has no case
    /// here.
    /// </summary>
    public void OnComplete(eFadeType fadeType, eFadeEffectType fadeEffectType)
    {
        if (!finishedBattle)
        {
            if (fadeType == eFadeType.FadeOut)
            {
                switch (GetCurrentGameType())
                {
                    case eGameType.PvP:
                        StartCoroutine(coStartPvP());
                        break;

                    case eGameType.Dungeon:
                        StartCoroutine(coStartDungeon());
                        break;

                    case eGameType.WorldMapDungeon:
                        StartCoroutine(coStartWorldMapDungeon());
                        break;
                }
            }
            else
            {
                stopBattle = false;
            }

        }
        else
        {
            if (fadeType == eFadeType.FadeOut)
            {
                switch (GetCurrentGameType())
                {
                    case eGameType.PvP:
                        StartCoroutine(coFinishPvP());
                        break;

                    case eGameType.Dungeon:
                        StartCoroutine(coFinishDungeon());
                        break;

                    case eGameType.WorldMapDungeon:
                        StartCoroutine(coFinishWorldMapDungeon());
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The splash stays active until the prologue or the normal stage start turns it off.
    /// </summary>
    public bool IsShowStartSplash()
    {
        return start.activeSelf;
    }

    /// <summary>
    /// On success, refreshes local PvP info after a reported PvP win. On failure, shows the
    /// retry-connection popup. Other API replies are ignored.
    /// </summary>
    public void OnResult(eServerAPIType apiType, eServerResult result, object data)
    {
        if (apiType == eServerAPIType.SendPvPWin)
        {
            if (result == eServerResult.Success)
            {
                Singleton<DataManager>.Instance.userData.userSaveData.UpdateMyPvPInfo();
            }
            else
            {
                SingletonMono_Destroyable<SystemPopupManager>.Instance.Show(eSystemPopupType.RetryConnectToServer);
            }
        }
    }

    /// <summary>
    /// Forces a save when the application exits by any route.
    /// </summary>
    void OnApplicationQuit()
    {
        Singleton<DataManager>.Instance.ForceSaveData();
    }

    /// <summary>
    /// Pauses, then quits only after the save completes.
    /// </summary>
    public void Quit()
    {
        Debug.Log("Quit");
        SetPause(true);
        StartCoroutine(coQuit());
    }
    /// <summary>
    /// Updates the world-map clear counts a frame before saving, then polls every frame until the
    /// save reports done before quitting.
    /// </summary>
    IEnumerator coQuit()
    {
        SingletonMono_Destroyable<WorldMap>.Instance.UpdateOtherUserStageClearCount();
        yield return null;

        Singleton<DataManager>.Instance.ForceSaveData();

        yield return null;

        while (true)
        {
            if (Singleton<DataManager>.Instance.userData.IsFinishedSave())
                break;

            yield return null;
        }
        Application.Quit();
    }

    public int GetProlougeStep()
    {
        return prolougeStep;
    }

    public WorldMapUnit GetWorldMapDungeonUnit()
    {
        return worldMapDungeon;
    }
    public void SetWorldMapDungeonUnit(WorldMapUnit unit)
    {
        this.worldMapDungeon = unit;
    }

    /// <summary>
    /// World-map dungeons allow 36 members; every other mode allows 9.
    /// </summary>
    public int GetTotalMemberCount()
    {
        switch (currentGameType)
        {
            case eGameType.WorldMapDungeon: return 36;
        }

        return 9;
    }

    /// <summary>
    /// Receives the auto-battle result box's answer from coRunStartStage but takes no action.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
        
    }
}
