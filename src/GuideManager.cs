/*
 * Runs a tutorial dialog that pauses the game, shows one localized line per step with a typewriter
 * effect, then reveals a pulsing hand. Show sets up a step and schedules SetBeginTypeEffect 0.2
 * seconds later. The typewriter's finish callback, OnFinishTypeEffect, reveals the hand only once
 * that flag is set. OnClick_Guide first completes the text; on the next tap it closes the dialog
 * and either shows the next enum step or, at the last step of a group, restores UI input and ends
 * the chain. Update scales the hand back and forth while it is visible.
 */
using UnityEngine;

public enum eGuideStep
{
	Welcome1,
	Welcome2,
	Welcome3,
	Welcome4,
	Welcome5,
	Welcome6,
	
	QuestOpen1,
	QuestOpen2,
	QuestOpenComplete1,
	QuestOpenComplete2,
	QuestOpenComplete3,
	
	AutoQuest1,
	AutoQuest2,
	AutoQuestComplete1,
	
	HeroLevelUp1,
	HeroLevelUp2,
	HeroLevelUp3,
	HeroLevelUpComplete1,
	HeroLevelUpComplete2,
	HeroLevelUpComplete3,
	
	StageClear1,
	StageClear2
}

public class GuideManager : SingletonMono_Destroyable<GuideManager>
{
	public GameObject main;
	public GameObject shadow;
	public UILabel text;
	public GameObject hand;
	/// <summary>
	/// OnClick_Guide advances this by enum order, so the order of eGuideStep defines the sequence
	/// of dialogs.
	/// </summary>
	eGuideStep currentStep;
	public AnimationCurve curve;
	/// <summary>
	/// Chooses whether the curve is sampled forward or backward, so the hand alternates between
	/// growing and shrinking.
	/// </summary>
	bool inverseEffect = false;
	float sumTime = 0;
	const float ANI_TIME = 0.4f;
	float v;
	public TypewriterEffect typeEffect;
	/// <summary>
	/// Set 0.2 s after Show, so a typewriter finish callback that arrives before then is ignored.
	/// </summary>
	bool readyToEffect = false;
	/// <summary>
	/// When true, the next click closes the dialog instead of completing the text.
	/// </summary>
	bool finishedTypEffect = false;

	public void Init()
	{
	}
	
	void Update()
	{
		if (main == null)
			return;
		if (!main.activeSelf)
			return;
		if (!hand.activeSelf)
			return;
		if (!GameManager.inited)
			return;
		if (GameManager.Instance.IsShowStartSplash())
			return;
		
		if (!inverseEffect) {
			// Time is clamped at ANI_TIME, so the normalized curve input never passes 1; the
			// backward branch feeds 1 down to 0.
			sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, ANI_TIME);
			v = curve.Evaluate(sumTime / ANI_TIME);
		}
		else {
			sumTime = Mathf.Clamp(sumTime + Time.deltaTime, 0, ANI_TIME);
			v = curve.Evaluate((ANI_TIME - sumTime) / ANI_TIME);
		}

		// The 0.1 factor sets how far the hand grows; with v = 0.5 the scale is 1.05.
		float scale = 1f + v * 0.1f;
		hand.transform.localScale = new Vector3(scale, scale, scale);
		// Flipping direction and resetting time starts the next half-cycle; with ANI_TIME at 0.4 a
		// full grow-and-shrink takes 0.8 s.
		if (sumTime >= ANI_TIME) {
			inverseEffect = !inverseEffect;
			sumTime = 0;
		}
	}

	public void SetFocus()
	{
		// Puts the guide on the MessageBox layer and limits UI camera events to it, so only the
		// guide takes clicks until the chain ends and the UI layer is restored.
		Util.SetLayer(transform, eLayerType.MessageBox);
		UIManager.Instance.SetUICameraEventMask(eLayerType.MessageBox);
	}

	public void Show(eGuideStep step)
	{
		if (!GameManager.inited)
			return;
		if (GameManager.Instance.IsShowStartSplash())
			return;

		finishedTypEffect = false;
		readyToEffect = false;
		main.SetActive(true);
		// The hand stays hidden until the typewriter reports it has finished after the delay.
		hand.SetActive(false);
		SetFocus();
		// The game stays paused while the guide is up; OnClick_Guide unpauses it when the dialog
		// closes.
		GameManager.Instance.SetPause(true, false);
		shadow.SetActive(true);
		currentStep = step;
		inverseEffect = false;
		sumTime = 0;
		// Each text carries color markup tags that the label renders around the highlighted words.
		switch (step) {
			case eGuideStep.Welcome1:
				text.text = Locale.Text("[5D3429FF]안녕~ 게임에 접속한걸 환영해. 이제부터 게임을 쉽게 진행할 수 있도록 알려줄께.[-]");
				break;
			case eGuideStep.Welcome2:
				text.text = Locale.Text("[5D3429FF]처음 시작하는 초보자라면 [E17643FF]초보자 미션[-]을 단계별로 완료하는게 좋아.[-]");
				break;
			case eGuideStep.Welcome3:
				text.text = Locale.Text("[5D3429FF][E17643FF]초보자 미션[-]중 [E17643FF]느낌표[-]는 미션을 진행중인 상태, [E17643FF]물음표[-]는 미션을 완료한 상태를 나타내.[-]");
				break;
			case eGuideStep.Welcome4:
				text.text =  Locale.Text("[5D3429FF][E17643FF]초보자 미션[-]을 완료하면 [E17643FF]물음표[-]를 터치해서 보상을 받고 다음 미션을 수행할 수 있어.[-]");
				break;
			case eGuideStep.Welcome5:
				text.text = Locale.Text("[5D3429FF][E17643FF]초보자 미션[-]은 게임 화면에서 [E17643FF]화살표[-]만 잘보고 진행하면 편하게 완료할 수 있을거야.[-]");
				break;
			case eGuideStep.Welcome6:
				text.text =  Locale.Text("[5D3429FF]자 그럼 첫 [E17643FF]초보자 미션[-]을 진행해 볼까?[-]");
				break;
			case eGuideStep.QuestOpen1:
				text.text = Locale.Text("[5D3429FF]먼저 영웅 레벨업에 사용하는 [E17643FF]실버[-]는 퀘스트를 통해 얻을 수 있어. 우선 퀘스트 오픈을 해볼까?");
				break;
			case eGuideStep.QuestOpen2:
				text.text =  Locale.Text("[5D3429FF]게임 화면 하단의 [E17643FF]화살표[-]를 따라 퀘스트 메뉴를 선택하고 퀘스트를 오픈해볼래.[-]");
				break;
			case eGuideStep.QuestOpenComplete1:
				text.text = Locale.Text("[5D3429FF]좋았어~! 첫 [E17643FF]초보자 미션[-]을 완료했네. 축하해~[-]");
				break;
			case eGuideStep.QuestOpenComplete2:
				text.text = Locale.Text("[5D3429FF]보상은 게임 화면 우측 상단의 [E17643FF]초보자 미션[-] 항목 중 [E17643FF]물음표[-]를 선택하면 받을 수 있어.[-]");
				break;
			case eGuideStep.QuestOpenComplete3:
				text.text =  Locale.Text("[5D3429FF]그럼 보상을 받고 다음 [E17643FF]초보자 미션[-]을 진행해 볼까?[-]");
				break;
			case eGuideStep.AutoQuest1:
				text.text = Locale.Text("[5D3429FF]이번 [E17643FF]초보자 미션[-]은 퀘스트 완료를 자동화하는거야. 자동화하면 퀘스트가 완료될때마다 [E17643FF]실버[-]를 자동으로 받을 수 있어.");
				break;
			case eGuideStep.AutoQuest2:
				text.text =  Locale.Text("[5D3429FF]이번에도 화살표를 따라서 미션을 완료해 볼래?[-]");
				break;
			case eGuideStep.AutoQuestComplete1:
				text.text = Locale.Text("[5D3429FF]좋아~ 어때? 어렵지 않지? 그럼 보상을 받고 다음 [E17643FF]초보자 미션[-]도 마져해볼까?[-]");
				break;
			case eGuideStep.HeroLevelUp1:
				text.text = Locale.Text("[5D3429FF]이번 미션은 [E17643FF]영웅 레벨업[-]이야. 자동 퀘스트를 해놓고 획득하는 [E17643FF]실버[-]로 영웅들을 레벨업 시키는거야.[-]");
				break;
			case eGuideStep.HeroLevelUp2:
				text.text = Locale.Text("[5D3429FF]숙련자가 되기까지는 [E17643FF]퀘스트 레벨업[-]과 [E17643FF]영웅들 레벨업[-]만 잘해도 빨리 성장할 수 있어.[-]");
				break;
			case eGuideStep.HeroLevelUp3:
				text.text =  Locale.Text("[5D3429FF]이번에도 화살표를 잘보고 이번 미션을 완료해 볼래?[-]");
				break;
			case eGuideStep.HeroLevelUpComplete1:
				text.text = Locale.Text("[5D3429FF]잘했어~ 이번에도 깔끔하게 미션을 완료했네. 이제 조금은 적응 할 수 있겠지?[-]");
				break;
			case eGuideStep.HeroLevelUpComplete2:
				text.text = Locale.Text("[5D3429FF]혹시라도 설명이 더 필요하면 언제든지 [E17643FF]초보자 미션[-]의 [E17643FF]느낌표[-] 아이콘을 눌러봐. 그럼 내가 자세히 설명해줄께.[-]");
				break;
			case eGuideStep.HeroLevelUpComplete3:
				text.text = Locale.Text("[5D3429FF]그럼 즐거운 시간 되길 바래~ 화이팅![-]");
				break;			
			case eGuideStep.StageClear1:
				text.text = Locale.Text("[5D3429FF]30스테이지까지 클리어해야돼. [E17643FF]퀘스트 레벨[-]을 올려서 [E17643FF]실버[-] 획득량을 올리고 획득한 [E17643FF]실버[-]로 [E17643FF]영웅 레벨[-]도 올리는게 좋을거야.[-]");
				break;
			case eGuideStep.StageClear2:
				text.text = Locale.Text("[5D3429FF]그리고 새로운 장비를 획득하면 [E17643FF]인벤토리 메뉴[-]를 통해서 영웅들에게 새 장비를 장착해주는것도 중요해.[-]");
				break;
		}

		// The typewriter restarts from the beginning; the hand can be revealed only once the
		// delayed call has set readyToEffect.
		Invoke("SetBeginTypeEffect", 0.2f);
		typeEffect.ResetToBeginning();
	}

	void SetBeginTypeEffect()
	{
		readyToEffect = true;
	}

	public void OnClick_Guide()
	{
		SoundManager.PlayButtonClick();

		// The first tap skips to the full text, and the second closes the dialog.
		if (!finishedTypEffect) {
			typeEffect.Finish();
			finishedTypEffect = true;
		}
		else {
			main.SetActive(false);
			readyToEffect = false;
			GameManager.Instance.SetPause(false, false);
			// These steps end a group; any other step moves on to the next enum value, for example
			// Welcome1 to Welcome2 and Welcome6 to QuestOpen1. Show re-enables main at once, so
			// the dialog stays up.
			if (currentStep != eGuideStep.QuestOpen2 &&
				currentStep != eGuideStep.QuestOpenComplete3 && 
				currentStep != eGuideStep.AutoQuest2 && 
				currentStep != eGuideStep.AutoQuestComplete1 && 
				currentStep != eGuideStep.HeroLevelUp3 && 
				currentStep != eGuideStep.HeroLevelUpComplete3 &&
				currentStep != eGuideStep.StageClear2) {
				eGuideStep nextStep = currentStep + 1;
				Show(nextStep);
			}
			else {
				// Ending a chain gives input back to the UI layer; the guide's own layer set in
				// SetFocus is left as it is.
				UIManager.Instance.SetUICameraEventMask(eLayerType.UI);
			}
		}
	}

	public void OnFinishTypeEffect()
	{
		// Ignores finish callbacks that arrive before SetBeginTypeEffect has run for the current
		// step.
		if (!readyToEffect)
			return;

		hand.SetActive(true);
		finishedTypEffect = true;
	}

	public bool IsShow()
	{
		// With no main object assigned, the guide counts as not shown.
		if (main == null)
			return false;
		return main.activeSelf;
	}
}
