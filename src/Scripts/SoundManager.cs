/*
 * Plays background music on one assigned AudioSource and short named effects, each backed by a
 * small pool of AudioSources on the same GameObject. Init reads volumes from GameOption, registers
 * every effect through SetSoundList and starts a six-track playlist, so it must run before other
 * calls. PlaySound and StopSound only queue names in dictionaries, and Update applies the queue
 * once per frame, so repeated requests for one name in a frame give one playback. Each play uses
 * the next source in that name's pool in turn, at effectVolume times the sound's own factor. The
 * music playlist advances through a timed Invoke, not looping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Server20;

/// <summary>
/// Derives from SingletonMono_Destroyable and is reached through SoundManager.Instance, as
/// PlayButtonClick does.
/// </summary>
public class SoundManager : SingletonMono_Destroyable<SoundManager>
{
	
	/// <summary>
	/// Maps each registered effect name to its pool of AudioSources and volume factor; a name
	/// absent here is ignored by PlaySound and fails the lookups in the Update processing.
	/// </summary>
	Dictionary<string, AudioSourceInfo> 			audioSourceDict = new Dictionary<string, AudioSourceInfo>();					// 현재 사운드목록
	/// <summary>
	/// Next pool slot to use for each name; ProcessPlaySound advances it and wraps at the pool
	/// size, so with a pool of 2 the sequence is 0, 1, 0, 1.
	/// </summary>
	Dictionary<string, int> 						audioSourceIndexDict = new Dictionary<string, int>();							// 사운드별 재생목록
	/// <summary>
	/// Play requests waiting for the next Update; a true value means the name was requested since
	/// the last processed frame.
	/// </summary>
	Dictionary<string, bool>						playSoundDict = new Dictionary<string, bool>();									// 재생 또는 중지중인 사운드
	/// <summary>
	/// Names queued by StopSound; only the keys matter, and Update stops and clears them on the
	/// next frame.
	/// </summary>
	Dictionary<string, bool>						stopSoundDict = new Dictionary<string, bool>();									// 중지중인 사운드
	/// <summary>
	/// Per name: when true, ProcessPlaySound plays on the current slot even if that source is still
	/// sounding, restarting it; when false it skips the request while that source plays.
	/// </summary>
	Dictionary<string, bool>						compulsionPlayDict = new Dictionary<string, bool>();							// 한방에 지정한 소스모두 플레이 되는는지 여부

	List<AudioSource>								pauseList = new List<AudioSource>();											// 일시중지중인 사운드 목록
	List<float>										pauseTimeList = new List<float>();												// 일시중지중인 사운드 재생 시간 저장

	/// <summary>
	/// Overwritten by SetEffectVolume in Init; multiplied by each sound's volumeFactor at play
	/// time.
	/// </summary>
	float					effectVolume = 0.05f;
	float					bgmVolume = 0.5f;
	/// <summary>
	/// Pool size given to every sound in SetSoundList, so at most two overlapping plays of one
	/// effect.
	/// </summary>
	int						maxPlaySound = 2;
	
	/// <summary>
	/// Music source; Init, the BGM methods and SetBGMVolume dereference it, so it must be assigned
	/// before Init.
	/// </summary>
	public AudioSource 	bgm;

	string playingBGM = string.Empty;

	bool	isInited = false;

	float	pauseBGMVolume = 0.0f;

	/// <summary>
	/// Holds a bare track name after playlist playback but the full resource path after an explicit
	/// file; IsPlayingBGM matches by substring, so both forms still match a track name.
	/// </summary>
	string bgmPath = string.Empty;

	bool	USE_ASSET_BUNDLE = false;

	/// <summary>
	/// Playlist position, 0 to 5, of the track PlayBGM picks next when called with no file.
	/// </summary>
	int		currentPlayBGMIndex = 0;

	/// <summary>
	/// Runs once; later calls return at the flag. Volumes are read from the options before sounds
	/// are registered and music starts, so the first track plays at the configured level.
	/// </summary>
	public void Init()
    {
        if (isInited)
            return;
		isInited = true;

        // Music never loops on the source itself; the playlist moves on through the Invoke
        // scheduled in PlayBGM instead.
        bgm.loop = false;

		SetBGMVolume ();
		SetEffectVolume ();

		SetSoundList ();

		PlayBGM();
	}

	/// <summary>
	/// Applies queued requests once per frame: every name flagged true is played once, however many
	/// PlaySound calls set it, and then every queued stop runs. Stops run after plays, so a name
	/// both played and stopped in the same frame ends silent.
	/// </summary>
	void Update()
	{
		if (playSoundDict == null)
			return;

		bool play = false;
		bool stop = false;
		// ProcessPlaySound writes only audioSourceIndexDict, so playSoundDict is not changed while
		// it is enumerated here.
		foreach (var item in playSoundDict)
		{
			if (item.Value)
			{
				ProcessPlaySound(item.Key);
				play = true;
			}
		}

		foreach (var item in stopSoundDict)
		{
			ProcessStopSound(item.Key);
			stop = true;
		}

		// Clear runs only when something played, so idle frames keep the false entries added by
		// AddEffectSound; after a clear, PlaySound re-adds keys through the indexer.
		if (play)
			playSoundDict.Clear();

		if (stop)
			stopSoundDict.Clear();
	}

	/// <summary>
	/// Registers each effect with a pool of maxPlaySound sources; folder and name are joined into
	/// the Resources path, e.g. "Sound/Unit/" + "bow" loads Sound/Unit/bow. The UI and music
	/// stingers use factor 1.0, unit sounds 0.5, and all keep the default compulsion of true. A
	/// clip that fails to load leaves its name unregistered.
	/// </summary>
	public void SetSoundList()
	{
		AddEffectSound("Button Click"																,	"Sound/UI/"			, maxPlaySound, 1.0f);				// 버튼클릭

		AddEffectSound("MUSIC_EFFECT_Orchestral_Battle_Negative_stereo"								,	"Sound/MusicEffect/", maxPlaySound, 1.0f);				// 스테이지 클리어시 
		AddEffectSound("MUSIC_EFFECT_Orchestral_Battle_Neutral_stereo"								,	"Sound/MusicEffect/", maxPlaySound, 1.0f);				// 스테이지 실패시

		AddEffectSound("gold"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 영웅소환시
		AddEffectSound("dragonfire"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 전장에 배치하는 모션사운드
		AddEffectSound("sword-ring"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);				    // 영웅 일반공격
		AddEffectSound("frozen"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				    // 극딜유닛 1번 스킬
		AddEffectSound("ShieldHit"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 100콤보 이상시 들어가는 피격사운드
		AddEffectSound("Lazer3"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 공격 1타 HIT
		AddEffectSound("laser1"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 공격 1타 MISS
		AddEffectSound("laser"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				    // 극딜유닛 1번 스킬 + 버퍼유닛스킬
		AddEffectSound("lightning_impact"														,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 공격 2타 HIT
		AddEffectSound("electric-zap"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 타워 스킬 3
		AddEffectSound("electric shock"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 타워 스킬 2
		AddEffectSound("axe"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 평타
		AddEffectSound("bite-small"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 큐어스탠덤 스킬
		AddEffectSound("bite"																		,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 깨무는 공격
		AddEffectSound("bow-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 활에 맞는사
		AddEffectSound("bow-puny-fire-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("bow-puny-fire"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 바람같은 사운드
		AddEffectSound("bow-puny-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("bow-puny"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 활의 플라이
		AddEffectSound("bow"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 활의 공격
		AddEffectSound("cave-in"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 신성마법
		AddEffectSound("claws"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 발로 치는거
		AddEffectSound("club"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 클럽
		AddEffectSound("crossbow-fire-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("crossbow-fire"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("crossbow-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("crossbow"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 크로스바우
		AddEffectSound("dagger-swish"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 단공 스킬
		AddEffectSound("dart"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 다트
		AddEffectSound("dragonstick-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("dragonstick"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 드래곤 스틱
		AddEffectSound("entangle"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 타워 스킬 시전
		AddEffectSound("explosion"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 타워 폭발
		AddEffectSound("fanfare-short"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 바후 폭발
		AddEffectSound("fire"																		,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 불 공격 
		AddEffectSound("fist"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 주먹질
		AddEffectSound("flail-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("flail"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 몽둥이
		AddEffectSound("flame-big-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("flame-big"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 드래곤의 불공격
		AddEffectSound("fuse"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// fuse
		AddEffectSound("groan"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 극딜 스팟 힐
		AddEffectSound("gunshot"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// gunshot
		AddEffectSound("hatchet-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("hatchet"																 ,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 해처트
		AddEffectSound("heal"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 힐 받을 경우
		AddEffectSound("hiss-big"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 사파이 효과음
		AddEffectSound("hiss-die"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 사파이 죽는사운드
		AddEffectSound("hiss-hit"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 사파이 때릴때
		AddEffectSound("hiss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 꺄악 소리
		AddEffectSound("knife"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 칼질
		AddEffectSound("lightning-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("lightning"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 라이트닝공격
		AddEffectSound("mace"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 창
		AddEffectSound("magic-dark-big-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("magic-dark-big"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 다스 매지큰 공격
		AddEffectSound("magic-dark-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("magic-dark"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 다스 매지 첫공격
		AddEffectSound("magic-faeriefire-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("magic-faeriefire"														,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 페어리 팡생기는소리
		AddEffectSound("magic-holy-1"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-holy-2"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-holy-3"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-holy-4"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-holy-miss-1"														,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-holy-miss-2"														,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-holy-miss-3"														,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-holy-miss-4"														,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 신성
		AddEffectSound("magic-missile-1-miss"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 매직캐스팅소리 마나용
		AddEffectSound("magic-missile-1"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);				                // 매직캐스팅소리 마나용
		AddEffectSound("magic-missile-2-miss"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 매직캐스팅소리 마나용
		AddEffectSound("magic-missile-2"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);                         // 매직캐스팅소리 마나용
		AddEffectSound("magic-missile-3-miss"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 매직캐스팅소리 마나용
		AddEffectSound("magic-missile-3"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 매직캐스팅소리 마나용
		AddEffectSound("magic-thorns-1"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 매직캐스팅소리 마나용
		AddEffectSound("magic-thorns-2"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 매직캐스팅소리 마나용
		AddEffectSound("magic-thorns-miss-1"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);				     // 매직캐스팅소리 마나용
		AddEffectSound("magic-thorns-miss-2"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 매직캐스팅소리 마나용
		AddEffectSound("magicmissile"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);				                    // 매직캐스팅소리 공격기본
		AddEffectSound("melee-fire"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 브레스의 화염소리
		AddEffectSound("miss-1"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 미스 1
		AddEffectSound("miss-2"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 미스 2
		AddEffectSound("miss-3"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 미스 3
		AddEffectSound("net"																		,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// net
		AddEffectSound("petrified"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 메두사 걸때
		AddEffectSound("pincers"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("poison"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 데스위치
		AddEffectSound("potion"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 의약학
		AddEffectSound("rumble"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 순찰타워 스킬 2
		AddEffectSound("sling-big-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("sling-big"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);                          // 고블린 슬링거
		AddEffectSound("sling-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("sling"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);                             // 고블린 슬링거
		AddEffectSound("slowed"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 슬로우
		AddEffectSound("spear-skill"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 카흐치 스킬
		AddEffectSound("spear"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);				// 기본 창공격
		AddEffectSound("staff"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("sword-1"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 다스매지 평타
		AddEffectSound("tail"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 평타
		AddEffectSound("throw-1"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 평타
		AddEffectSound("throw-2"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 평타
		AddEffectSound("throw-3"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 평타
		AddEffectSound("throw-4"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 평타
		AddEffectSound("throwing-knife-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("throwing-knife"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);                 // 평타 공격
		AddEffectSound("thunderstick-miss"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("thunderstick"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);		                        // thunderstick
		AddEffectSound("torch-miss"																		,	"Sound/Unit/",		 maxPlaySound, 0.5f);
		AddEffectSound("torch"																			,	"Sound/Unit/",		 maxPlaySound, 0.5f);                                 // torch
		AddEffectSound("ugg"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						 // 비홀더 공격
		AddEffectSound("wail-long"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);					// 반시 파동
		AddEffectSound("wail-sml"																,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 반시 공격
		AddEffectSound("wail"																	,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 반시 공격
		AddEffectSound("water-blast"															,	"Sound/Unit/",		 maxPlaySound, 0.5f);						// 시레나 공격
	}

    /// <summary>
    /// Static helper for buttons: queues the click effect and, once GameManager reports it is
    /// initialized, hides the tooltip.
    /// </summary>
    public static void PlayButtonClick()
	{
        SoundManager.Instance.PlaySound("Button Click");
		if( GameManager.IsInited() )
			ToolTip.Instance.Hide();
	}

	/// <summary>
	/// Only queues the request; the sound starts in the next Update. Unregistered names return
	/// early without queuing, so they never reach ProcessPlaySound.
	/// </summary>
	public void PlaySound(string name)
	{
		if (audioSourceDict == null)
			return;

		AudioSourceInfo info;
		if (audioSourceDict.TryGetValue(name, out info) == false)
			return;

		playSoundDict[name] = true;
	}
	#region 볼륨관련
	/// <summary>
	/// A volume of -1 means read the slider option. When the on/off option is 0 the result is 0
	/// whatever is passed: on with 0.7 gives 0.7, off with 0.7 gives 0. The value is applied to bgm
	/// at once.
	/// </summary>
	public void SetBGMVolume(float volume = -1f)
	{
		bgmVolume = (GameOption.GetOptionValue(eOptionType.BackgroundSoundOnOff) != 0) ? ((volume == -1f) ? GameOption.GetOptionSliderValue(eOptionType.BackgroundSoundVolume) : volume) : 0f;

		bgm.volume = bgmVolume;
	}

	/// <summary>
	/// Same rule as SetBGMVolume, but only stored; it takes effect on each effect's next play in
	/// ProcessPlaySound, so sounds already playing keep their volume.
	/// </summary>
	public void SetEffectVolume(float volume = -1f)
	{
		effectVolume = (GameOption.GetOptionValue(eOptionType.EffectSoundOnOff) != 0) ? ((volume == -1f) ? GameOption.GetOptionSliderValue(eOptionType.EffectSoundVolume) : volume) : 0f;
	}

    #endregion 볼륨관련

    #region BGM플레이
	/// <summary>
	/// Target of the Invoke by string name in PlayBGM; renaming it stops the playlist from
	/// advancing without any compile error.
	/// </summary>
	private void PlayBGMusic()
	{
		PlayBGM ();
	}

	/// <summary>
	/// With no file, plays the next playlist track and schedules the following one for when the
	/// clip ends; with a file, plays that clip once from startTime and schedules nothing after it.
	/// </summary>
	public void PlayBGM(string bgmFile = "", float startTime = 0f, bool loop = true, float volumnFactor = 0.3f)
	{
		if( bgmFile == string.Empty )
		{
			// Drops any pending advance so an earlier schedule cannot fire during this track; it
			// runs before the on/off check, so turning music off also ends the playlist chain.
			CancelInvoke();

			if (GameOption.GetOptionValue(eOptionType.BackgroundSoundOnOff) == 0)
				return;

            // The index picks the track, then moves on and wraps after 5, so calls starting at 0
            // play tracks 0, 1, 2, 3, 4, 5, 0.
            switch (currentPlayBGMIndex)
            {
                case 0:
                    bgmPath = "gwendolyn";
                    break;
                case 1:
                    bgmPath = "ruins";
					break;
                case 2:
                    bgmPath = "the_longest_night";
                    break;
                case 3:
                    bgmPath = "new_thingy_edit";
                    break;
                case 4:
                    bgmPath = "6_East_Meets_West";
                    break;
                case 5:
                    bgmPath = "Merry_Monsters";
                    break;
            }

            currentPlayBGMIndex++;
            if (currentPlayBGMIndex >= 6)
            {
                currentPlayBGMIndex = 0;
            }

            // If the clip fails to load, SetBGM keeps the previous clip, which then replays and
            // its length sets the next delay.
            SetBGM("Sound/Music/" + bgmPath);

			// Uses the slider value directly, since the on/off option was already checked above.
			bgm.volume = GameOption.GetOptionSliderValue(eOptionType.BackgroundSoundVolume);
			bgm.loop = false;

			CancelInvoke();
			
			bgm.Play();
            // The delay is the clip's full length in seconds, after which PlayBGMusic calls
            // PlayBGM with no file again.
            Invoke("PlayBGMusic", GetCurrentBGMPlayTime());
        }
		else
		{
			// Stored with the folder prefix, unlike the playlist branch.
			bgmPath = "Sound/Music/" + bgmFile;
			SetBGM(bgmPath);
			// Here the on/off option gives volume 0 instead of returning, so the clip still plays,
			// silently.
			bgm.volume = (GameOption.GetOptionValue(eOptionType.BackgroundSoundOnOff) != 0) ? GameOption.GetOptionSliderValue(eOptionType.BackgroundSoundVolume) : 0f;
			bgm.loop = false;
			// Set before Play so playback begins startTime seconds into the clip.
			bgm.time = startTime;

			// Cancels any pending playlist advance so it cannot replace this explicit track when
			// it fires.
			CancelInvoke();
			
			bgm.Play();
		}
	}

	/// <summary>
	/// Full length of the current clip in seconds, not the time remaining.
	/// </summary>
	public float GetCurrentBGMPlayTime()
	{
		return bgm.clip.length;
	}

	/// <summary>
	/// True only while bgm plays and bgmPath contains bgmName as a substring, so a partial name
	/// such as "ruins" matches either path form.
	/// </summary>
	public bool IsPlayingBGM(string bgmName)
	{
		if (bgm.isPlaying)
		{
			if (bgmPath.Contains (bgmName))
				return true;
			else
				return false;
		} else
		{
			return false;
		}
			
	}

	/// <summary>
	/// Returns false only when music is playing and its path contains "defeat"; when nothing is
	/// playing it returns true.
	/// </summary>
	public bool IsPlayingBGM()
	{
		if (bgm.isPlaying)
		{
			if (bgmPath.Contains("defeat") )
				return false;
			else
				return true;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Cancelling the pending Invoke keeps the playlist from starting the next track after the
	/// stop.
	/// </summary>
	public void StopBGM()
	{
		if( bgm != null )
		{
			bgm.Stop();
			CancelInvoke();
		}
		

		// GetComponent returns the first AudioSource on this GameObject, and only that one's time
		// is reset to 0.
		if( GetComponent<AudioSource>() != null )  
         	 GetComponent<AudioSource>().time = 0;

    
	}
    #endregion BGM플레이

    #region BGMUSIC
	/// <summary>
	/// Records the requested path even when loading fails; a null clip leaves bgm.clip unchanged.
	/// </summary>
	public void SetBGM(string respath)
	{
		playingBGM = respath;		

		AudioClip clip = Resources.Load (respath, typeof (AudioClip)) as AudioClip;
        if (clip == null)
            return;
		bgm.clip = clip;
	}
	#endregion BGMUSIC

	#region Effect

	/// <summary>
	/// Registers a pool of maxsound AudioSource components on this GameObject that share one clip.
	/// A name already present returns at once, so the first registration wins. Each source starts
	/// playing at volume 0, so for its first clip length it counts as playing; with _compulsion
	/// false, ProcessPlaySound skips that slot until then.
	/// </summary>
	public void AddEffectSound(string name, string respath, int maxsound, float volumeFactor = 0.5f, bool _compulsion = true, bool _loop = false)
	{
		AudioSourceInfo info = null;
		if (audioSourceDict.TryGetValue(name, out info))
			return;

		info = new AudioSourceInfo();

		// Resources paths are folder plus name, with no file extension.
		respath = respath + name;

		AudioClip clip = Resources.Load(respath, typeof (AudioClip)) as AudioClip;

		// Returns before any component is added or any dictionary changes, so a missing clip
		// leaves the name wholly unregistered.
		if (clip == null)
			return;

		info.volumeFactor = volumeFactor;
		
		List<AudioSource> sourceList = new List<AudioSource>();
		
		for (int i = 0; i < maxsound; i++) {
			AudioSource audio = gameObject.AddComponent<AudioSource>();
			audio.clip = clip;
			audio.volume = 0;
			audio.loop = _loop;
            audio.Play();
            audio.time = 0f;
			sourceList.Add(audio);
		}
		info.sourceList = sourceList;

		// All four dictionaries get the key together; ProcessPlaySound and ProcessStopSound go on
		// only when all three of their lookups succeed.
		audioSourceDict.Add(name, info);
		audioSourceIndexDict.Add(name, 0);
		playSoundDict.Add(name, false);
		compulsionPlayDict.Add(name, _compulsion);
	}
	
	/// <summary>
	/// Queues the stop for the next Update; a name already queued is ignored, and an unregistered
	/// name is queued but then fails the lookups in ProcessStopSound.
	/// </summary>
	public void StopSound(string name)
	{
		if (stopSoundDict.ContainsKey(name))
			return;

		stopSoundDict.Add(name, false);
	}
	 
	/// <summary>
	/// Plays the source at the stored index and advances the index by one, wrapping at the pool
	/// size: with a pool of 2 at index 1 it plays source 1 and stores 0. A skipped non-compulsion
	/// request leaves the index as it is, so the next request checks the same slot.
	/// </summary>
	void ProcessPlaySound(string name)
	{
		AudioSourceInfo info;
		int index = 0;
		bool compulsion = false;
		if (audioSourceDict.TryGetValue(name, out info)
			&& audioSourceIndexDict.TryGetValue(name, out index)
			&& compulsionPlayDict.TryGetValue(name, out compulsion))
		{
			bool canPlay = false;

			if (compulsion)
				canPlay = true;
			else if (!compulsion && !info.sourceList[index].isPlaying)
				canPlay = true;

			if (canPlay)
			{
				// Volume is set on every play: effectVolume 0.8 with factor 0.5 gives 0.4.
				info.sourceList[index].volume = effectVolume * info.volumeFactor;
                info.sourceList[index].Play();
                // Time is reset after Play so a restarted source begins from the start of the
                // clip.
                info.sourceList[index].time = 0f;
                index++;
				if (info.sourceList.Count <= index)
					index = 0;
			}
		}
		// Written back even when a lookup fails; index is then 0 and the key is created if it was
		// absent.
		audioSourceIndexDict[name] = index;
	}

	/// <summary>
	/// Stops every source in the pool, not only the current slot; the stored index is written back
	/// unchanged.
	/// </summary>
	void ProcessStopSound(string name)
	{
		AudioSourceInfo info;
		int index = 0;
		bool compulsion = false;
		if (audioSourceDict.TryGetValue(name, out info)
			&& audioSourceIndexDict.TryGetValue(name, out index)
			&& compulsionPlayDict.TryGetValue(name, out compulsion))
		{
			for (int i = 0; i < info.sourceList.Count; i++)
			{
				info.sourceList[i].Stop();
			}
		}
		audioSourceIndexDict[name] = index;
	}
	#endregion
	/// <summary>
	/// Picks an effect by the unit's job first; only the default job branch looks at the unit ID,
	/// and IDs not listed there play nothing. Every name goes through PlaySound, which drops any
	/// name SetSoundList did not register.
	/// </summary>
	public void PlayAttackSound(Unit unit, int skillNum = 0)
	{
		switch( Util.GetUnitJob(unit.unitID) )
		{
		case eUnitJob.Assassin:		PlaySound("throw-1");		break;
		case eUnitJob.Range:		PlaySound("bow");		break;
		case eUnitJob.Mage:			
			// Random.Range with int bounds excludes the upper bound, so it picks one of the six
			// cases 0 to 5 with equal chance.
			switch(Random.Range(0, 6))
			{
			case 0:		PlaySound("magic-missile-1");		break;
			case 1:		PlaySound("magic-missile-1-miss");		break;
			case 2:		PlaySound("magic-missile-2");		break;
			case 3:		PlaySound("magic-missile-2-miss");		break;
			case 4:		PlaySound("magic-missile-3");		break;
			case 5:		PlaySound("magic-missile-3-miss");		break;
			}
			break;
		case eUnitJob.DarkMage:		PlaySound("magic-missile-2-miss");		break;
		case eUnitJob.Healer:		PlaySound("magic-holy-miss-4");		break;
		case eUnitJob.Buffer:
			PlaySound("poison");
			break;

		default:
			switch( unit.unitID )
			{
			case eUnitID.Ancientdragon:
			case eUnitID.Youngdragon:
			case eUnitID.Golddragon:		PlaySound("flame-big");		break;
			case eUnitID.Celestial:			PlaySound("staff");		break;// 사제
			case eUnitID.Cotinga:			PlaySound("spear");		break;
			case eUnitID.Efraim:			PlaySound("sword");		break;
			case eUnitID.Elvishbladedancer:	PlaySound("sword");		break;
			case eUnitID.Rogueknightdefend:	PlaySound("club");		break;
			case eUnitID.Blackknight:		PlaySound("fist");		break;
			case eUnitID.Hknight:			PlaySound("spear");		break;
			case eUnitID.Goldenwarrior:		PlaySound("sword");		break;
			case eUnitID.Heavycamelrider:	PlaySound("sword");		break;
			case eUnitID.Horseman:			PlaySound("spear");		break;
			case eUnitID.GrandKnight:		PlaySound("spear");		break;
			case eUnitID.SeaserpentBoss:	PlaySound("hiss");		break;
			case eUnitID.Glider:			PlaySound("flame-big");		break;
			case eUnitID.Clasher:			PlaySound("fist");		break;
			case eUnitID.Knight:			PlaySound("sword-1");		break;
			case eUnitID.Armageddon:		PlaySound("fist");		break;
			case eUnitID.Blademaster:		PlaySound("fist");		break;
			case eUnitID.Burner:			PlaySound("fist");		break;
			case eUnitID.Enforcer:			PlaySound("fist");		break;
			case eUnitID.Fighter:			PlaySound("fist");		break;
			case eUnitID.Fire:				PlaySound("fist");		break;
			case eUnitID.Flameheart:		PlaySound("fist");		break;
			case eUnitID.Flare:				PlaySound("fist");		break;
			case eUnitID.Hurricane:			PlaySound("fist");		break;
			case eUnitID.Inferno:			PlaySound("fist");		break;
			case eUnitID.Sky:				PlaySound("fist");		break;
			case eUnitID.Warrior:			PlaySound("spear");		break;
			case eUnitID.Peasant:			PlaySound("sword-1");		break;
			case eUnitID.Sergeant:			PlaySound("sword-1");		break;
			case eUnitID.Berserker:			PlaySound("axe");		break;
			case eUnitID.Dragonguard:		PlaySound("sword-1");		break;
			case eUnitID.Dwarvesfighter:	PlaySound("axe");		break;
			case eUnitID.Guard:				PlaySound("spear");		break;
			case eUnitID.Pathfinder:		PlaySound("axe");		break;
			case eUnitID.Runesmith:			PlaySound("axe");		break;
			case eUnitID.Scout:				PlaySound("axe");		break;
			case eUnitID.Sentinel:			PlaySound("axe");		break;
			case eUnitID.Stalwart:			PlaySound("axe");		break;
			case eUnitID.Ulfserker:			PlaySound("axe");		break;
			case eUnitID.Steelclad:			PlaySound("axe");		break;
			case eUnitID.Thunderer:			PlaySound("sword-1");		break;
			case eUnitID.Thunderguard:		PlaySound("sword-1");		break;
			case eUnitID.Avenger:			PlaySound("sword-1");		break;
			case eUnitID.Captain:			PlaySound("sword-1");		break;
			case eUnitID.Champion:			PlaySound("sword-1");		break;
			case eUnitID.Elflord:			PlaySound("sword-1");		break;
			case eUnitID.Hero:				PlaySound("sword-1");		break;
			case eUnitID.Fencer:			PlaySound("sword-1");		break;
			case eUnitID.Duelist:			PlaySound("sword-1");		break;
			case eUnitID.General:			PlaySound("sword-1");		break;
			case eUnitID.Shocktrooper:		PlaySound("sword-1");		break;
			case eUnitID.Swordsman:			PlaySound("sword-1");		break;
			case eUnitID.Assassin:			PlaySound("sword-1");		break;
			case eUnitID.Bandit:			PlaySound("sword-1");		break;
			case eUnitID.Footpad:			PlaySound("club");		break;
			case eUnitID.Fugitive:			PlaySound("mace");		break;
			case eUnitID.Highwayman:		PlaySound("axe");		break;
			case eUnitID.Siegetrooper:		PlaySound("mace");		break;
			case eUnitID.Royalwarrior:		PlaySound("mace");		break;
			case eUnitID.Outlaw:			PlaySound("mace");		break;
			case eUnitID.Rogue:				PlaySound("sword-1");		break;
			case eUnitID.Thief:				PlaySound("sword-1");		break;
			case eUnitID.Thug:				PlaySound("club");		break;
			case eUnitID.Mfighter:			PlaySound("claws");		break;
			case eUnitID.Mwarrior:			PlaySound("claws");		break;
			case eUnitID.Ghast:				PlaySound("fist");		break;
			case eUnitID.Ghost:				PlaySound("fist");		break;
			case eUnitID.Ghoul:				PlaySound("zombie-attack");		break;
			case eUnitID.Nightgaunt:		PlaySound("fist");		break;
			case eUnitID.Soulless:			PlaySound("zombie-attack");		break;
			case eUnitID.Soullessdrake:		PlaySound("fist");		break;
			case eUnitID.Soullessdwarf:		PlaySound("fist");		break;
			case eUnitID.Soullessgoblin:	PlaySound("fist");		break;
			case eUnitID.Soullessmounted:	PlaySound("fist");		break;
			case eUnitID.Soullesssaurian:	PlaySound("fist");		break;
			case eUnitID.Soullessswimmer:	PlaySound("fist");		break;
			case eUnitID.Soullesstroll:		PlaySound("fist");		break;
			case eUnitID.Soullesswose:		PlaySound("fist");		break;
			case eUnitID.Spectre:			PlaySound("fist");		break;
			case eUnitID.Wraith:			PlaySound("fist");		break;
			case eUnitID.Zombie:			PlaySound("zombie-attack");		break;
			case eUnitID.Zombiewose:		PlaySound("zombie-attack");		break;
			case eUnitID.Woseancient:		PlaySound("fist");		break;
			case eUnitID.Wose:				PlaySound("fist");		break;
			case eUnitID.Nfighter:			PlaySound("sword-1");		break;
			case eUnitID.Myrmidon:			PlaySound("sword-1");		break;
			case eUnitID.Nwarrior:			PlaySound("sword-1");		break;
			case eUnitID.Master:			PlaySound("sword-1");		break;
			}
			break;
		}
	}
}
