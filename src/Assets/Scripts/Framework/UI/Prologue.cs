/*
 * Runs the short boss dialogue scenes. ShowStep picks the opening line of stage 1, 2 or 3. coShow
 * pauses the game, places the speech bubble and restarts the typewriter. OnClick_Dialog handles
 * each click: the first completes the typing, and the second closes the bubble, unpauses the game
 * and either ends the stage or shows the next line. The flags finishedTypEffect and readyToEffect
 * are shared by the coroutine, the delayed SetBeginTypeEffect and OnFinishTypeEffect.
 * finishedProlouge reports that the stage 3 line has been dismissed.
 */
using UnityEngine;
using System.Collections;

public class Prologue : SingletonMono_Destroyable<Prologue>
{
    public GameObject main;
    public GameObject dialog;
    public UISprite frame;
    public UILabel text;
    public AnimationCurve curve;
    public TypewriterEffect typeEffect;

    private eDialogDirection currentDirection;
	private int prolougeStep;

    private eDialogStep currentStep;
    private bool inverseEffect = false;
    private float sumTime = 0f;
    private const float ANI_TIME = 0.4f;
    private float v;
    private bool readyToEffect;

    private bool finishedTypEffect;
    private bool finishedProlouge;

    public void Show(bool show)
    {
        this.main.SetActive(show);
        if (show == true)
            SingletonMono_Destroyable<HeroUI>.Instance.UpdateAll(); // 욕심쟁이를 활성화 안해주니까 버튼들이 너무 이쁘지 않아서 이렇게 잠시추가했습니다!
    }

    public void ShowStep(int step)
    {
        // Clears any bubble left from a previous line, then removes floating combat numbers and
        // bullets before the scene starts.
        this.Show(true);
        HideDialog();
        SingletonMono_Destroyable<CombatTextManager>.Instance.DestroyAll(); // 숫자가 있으면 연출에 방해가 될 것 같아서 이것도 임시로 추가했습니다!
        SingletonMono_Destroyable<BulletManager>.Instance.DestroyAll(); // 전투중에 총알 쏘고 있는거 있으면 연출에 방해가 될 것 같아서 이것도 임시로 추가했습니다!
		
        this.prolougeStep = step;
        // Typing speed is set per language: English and Japanese type 22 characters per second,
        // and every other language types 9.
        if(Singleton<Locale>.Instance.GetCurrentSupportLanguage()==Server20.eSupportLanguage.English || Singleton<Locale>.Instance.GetCurrentSupportLanguage()==Server20.eSupportLanguage.Japanese) {
            this.text.GetComponent<TypewriterEffect>().charsPerSecond = 22;
        }
        else {
            this.text.GetComponent<TypewriterEffect>().charsPerSecond = 9;
        }

        // Step 2 opens after a longer 0.3 s delay instead of the default 0.1 s; any step other
        // than 1 or 2 is treated as step 3.
        if (step == 1)
        {
            this.currentStep = eDialogStep.STEP1_LEFT;
            this.currentDirection = eDialogDirection.LEFT;
            Show(this.currentStep);
        }
        else if (step == 2)
        {
            this.currentStep = eDialogStep.STEP2_RIGHT;
            this.currentDirection = eDialogDirection.RIGHT;
            Show(this.currentStep, 0.3f);
        }
        else
        {
            this.currentStep = eDialogStep.STEP3_LEFT;
            this.currentDirection = eDialogDirection.LEFT;
            Show(this.currentStep);
        }
    }

    void HideDialog()
    {
        this.dialog.SetActive(false);
    }

    void Update()
    {
    }

    private void Show(eDialogStep step, float delay = 0.1f)
    {
        StartCoroutine(coShow(step, delay));
    }

    private IEnumerator coShow(eDialogStep step, float delay)
    {
        // The game stays paused from here until the last click of the stage. StartCoroutine runs
        // up to the first yield at once, so moving to the next line re-pauses within the same call
        // that unpaused.
        SingletonMono_Destroyable<GameManager>.Instance.SetPause(true);

        this.finishedTypEffect = false;
        this.readyToEffect = false;
        // The text is cleared before the delay so the previous line is not visible when the bubble
        // reappears.
        this.text.text = string.Empty;

        yield return new WaitForSeconds(delay);

        this.main.SetActive(true);
        this.dialog.SetActive(true);
        // The label stays disabled while its text and position change, and is enabled again once
        // both are set.
        this.text.enabled = false;

        this.currentStep = step;
        this.inverseEffect = false;
        this.sumTime = 0f;

        switch (this.currentStep)
        {
            case eDialogStep.STEP1_LEFT:
                this.text.text = Locale.Text("이제 마지막인건가..");
		        this.dialog.transform.localPosition = new Vector3(-187.91f, 1011.3f);
                break;

            case eDialogStep.STEP1_RIGHT:
		        this.dialog.transform.localPosition = new Vector3(107.7f, 1041.9f);
                this.text.text = Locale.Text("절망을 보여주겠다.");
                break;

            case eDialogStep.STEP2_RIGHT:
		        this.dialog.transform.localPosition = new Vector3(154.4f, 1081.74f);
                this.text.text = Locale.Text("먹이감들이 찾아왔군.");
                break;

            case eDialogStep.STEP2_LEFT:
		        this.dialog.transform.localPosition = new Vector3(-187.91f, 1115.3f);
                this.text.text = Locale.Text("처치해 주마!");
                break;

            case eDialogStep.STEP3_LEFT:
		        this.dialog.transform.localPosition = new Vector3(-189.21f, 1011.3f);
                this.text.text = Locale.Text("이렇게 강할 줄이야..\r\n다시 환생을..");
                break;
        }

        this.text.enabled = true;

        // readyToEffect turns true 0.2 s after the typewriter restarts; until then
        // OnFinishTypeEffect ignores finish reports, so the reset itself cannot count as a
        // completed line.
        Invoke("SetBeginTypeEffect", 0.2f);
        this.typeEffect.ResetToBeginning();
    }

    private void SetBeginTypeEffect()
    {
        this.readyToEffect = true;
    }

    
    public void OnClick_Dialog()
    {
		SoundManager.PlayButtonClick();
		// 아직 이펙트 연출 됬니?
		if(this.finishedTypEffect==false) {
			// 그럼 연출 됬다고 처리해
			this.typeEffect.Finish();
			this.finishedTypEffect = true;
		}

		// 연출 끝났니?
		else {
			// 그럼, 다 끝낸거니까 다이얼로그 끄고
			HideDialog();
			// Clearing readyToEffect stops a late finish report from marking the next line as done
			// before its own delay has passed.
			this.readyToEffect = false;
            SingletonMono_Destroyable<GameManager>.Instance.SetPause(false);

            //1스테이지 1연출에서 전체연출이 끝나지 않았다면 
			if(this.prolougeStep == 1 && this.currentStep == eDialogStep.STEP1_RIGHT)
			{
				// Stage 1 ends after the STEP1_RIGHT line, and stage 2 ends at STEP2_LEFT below;
				// both leave finishedProlouge false.
				return;
			}

            
            //2스테이지 1연출에서 전체연출이 끝나지 않았다면 
			if(this.prolougeStep == 2 && this.currentStep == eDialogStep.STEP2_LEFT)
			{
				return;
			}

            //검지막에서는 한번 클릭했으면 끝임
			if(this.prolougeStep == 3)
            {
                // Only stage 3 sets finishedProlouge, which IsFinishedProlouge exposes; it also
                // hides the whole prologue object.
                this.finishedProlouge = true;
                this.main.SetActive(false);
                return;
            }

            // 연출 중이면 다음 스텝으로 진행.
            eDialogStep targetStep = (eDialogStep)this.currentStep + 1;

			// 2스텝 1연출에서 오른쪽 연출이 끝나고 왼쪽 연출로 바뀔때 방향을 바꿔준다.
			if(this.prolougeStep == 1)
			{
	            if(targetStep == eDialogStep.STEP1_RIGHT)
	            {
	                currentDirection = eDialogDirection.RIGHT;
	            }
			}

            if(this.prolougeStep == 2)
			{
	            if(targetStep == eDialogStep.STEP2_LEFT)
	            {
	                currentDirection = eDialogDirection.LEFT;
	            }
			}



            // targetStep is the enum value one past currentStep; in stage 1 the check above
            // expects it to be STEP1_RIGHT, and in stage 2 STEP2_LEFT.
            Show(targetStep);
		}
    }



    public void OnFinishTypeEffect()
    {
        // A finish report that arrives before SetBeginTypeEffect has run is dropped; only a report
        // after typing has started lets the next click close the bubble.
        if(this.readyToEffect == false) {
            // 프레임 맞추려고 이렇게 조치받는거지 이거는 처리해주면 안됨
            return;
        }

        this.finishedTypEffect = true;
    }

    /// <summary>
    /// Becomes true once the stage 3 line is dismissed and is never reset in this class.
    /// </summary>
    public bool IsFinishedProlouge() {
        return this.finishedProlouge;
    }
}
