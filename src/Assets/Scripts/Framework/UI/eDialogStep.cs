// order: Prologue steps forward with currentStep + 1
public enum eDialogStep
{
    STEP1_LEFT = 0,
    STEP1_RIGHT,
    STEP2_RIGHT,
    STEP2_LEFT,
    STEP3_LEFT,
}
