/*
 * Drives one world-map object: a worker base, a flower box or a lumber box. Boxes fill in stacks
 * of up to four as BattleUpdate adds up frame time, and the stack count picks the box sprite until
 * SetEmpty clears it; requestedCollecting records that a collection has already been asked for.
 * The worker base instead checks every 60 frames whether the storage inventory is full and toggles
 * its marker. Clicking a box shows an info message, while clicking the base opens the storage
 * menu.
 */
using UnityEngine;

using Server20;

public class WorldMapObjectItem : MonoBehaviour, iMessageBox
{
    public UISprite sprite;
    public UIButton button;
    public GameObject full;

    private eWorldMapObjectType objectType;
    private int mapIndex;
    private int level;

    /// <summary>
    /// Runs from 0 to MAX_STACK_COUNT and is also the digit in the box sprite name.
    /// </summary>
    private int stackAmount;
    /// <summary>
    /// Seconds gathered toward the next stack.
    /// </summary>
    private float sumTimeForStack;
    private const int MAX_STACK_COUNT = 4;
    private bool requestedCollecting;

    public void Init(eWorldMapObjectType objectType, int mapIndex, int level)
    {
        this.objectType = objectType;
        this.mapIndex = mapIndex;
        this.level = level;

        this.full.SetActive(false);

        // Types without a case here leave the sprite as it was.
        switch (objectType)
        {
            case eWorldMapObjectType.WorkerBase:
                this.sprite.spriteName = "worker_base";
                this.sprite.width = 97;
                this.sprite.height = 62;
                break;

            case eWorldMapObjectType.FlowerBox:
                this.sprite.spriteName = "flower_00";
                this.sprite.width = 30;
                this.sprite.height = 30;
                break;

            case eWorldMapObjectType.LumberBox:
                this.sprite.spriteName = "lumber_00";
                this.sprite.width = 30;
                this.sprite.height = 30;
                break;
        }

        // The button's normal sprite follows the sprite, so the button shows the same image in its
        // normal state.
        this.button.normalSprite = this.sprite.spriteName;
    }

    void Update()
    {
        if (!GameManager.inited) return;

        // Only the worker base does work here; boxes advance through BattleUpdate.
        if (this.objectType != eWorldMapObjectType.WorkerBase) return;

        if (Time.frameCount % 60 == 0)
        {
            this.UpdateFull();
        }
    }

    public void UpdateFull()
    {
        this.full.SetActive(SingletonMono_Destroyable<StorageManager>.Instance.IsFullInventory());
    }

    public void BattleUpdate()
    {
        this.UpdateProductionItem();
    }

    private void UpdateProductionItem()
    {
        if (!this.IsProductionObject())
            return;

        if (this.IsMaxStack()) return;

        // Frame time is added until the product time is reached; the following call then adds a
        // stack and starts again from zero, dropping any time past the threshold. Example: a
        // flower box at 100 seconds needs a little over 400 seconds of calls to reach four stacks.
        if (this.sumTimeForStack < this.GetProductTime())
        {
            // Adds Time.deltaTime per call, so the timing is in seconds only when this runs once
            // per frame.
            this.sumTimeForStack += Time.deltaTime;
        }
        else
        {
            this.sumTimeForStack = 0;
            this.stackAmount = Mathf.Clamp(this.stackAmount + 1, 0, MAX_STACK_COUNT);
            this.UpdateSprite();
        }
    }

    private bool IsProductionObject()
    {
        return this.objectType == eWorldMapObjectType.FlowerBox 
            || this.objectType == eWorldMapObjectType.LumberBox;
    }

    /// <summary>
    /// Clears progress, stack and the collection flag, and shows the empty sprite.
    /// </summary>
    public void SetEmpty()
    {
        this.sumTimeForStack = 0;
        this.stackAmount = 0;
        this.requestedCollecting = false;
        this.UpdateSprite();
    }

    private void UpdateSprite()
    {
        switch (this.objectType)
        {
            case eWorldMapObjectType.FlowerBox:
                // Stack 0 to 4 gives flower_00 to flower_04.
                this.sprite.spriteName = string.Format("flower_0{0}", this.stackAmount);
                break;
            case eWorldMapObjectType.LumberBox:
                this.sprite.spriteName = string.Format("lumber_0{0}", this.stackAmount);
                break;
        }

        this.button.normalSprite = this.sprite.spriteName;
    }

    public bool IsMaxStack()
    {
        // Objects that don't produce never count as full.
        if (!this.IsProductionObject())
            return false;

        return this.stackAmount == MAX_STACK_COUNT;
    }

    public void RequestMove()
    {
        SingletonMono_Destroyable<WorldMap>.Instance.RequestMoveNPCToObject(eNPCID.Worker, this.GetObjectType(), this.mapIndex);
    }

    public int GetMapIndex()
    {
        return this.mapIndex;
    }

    public eWorldMapObjectType GetObjectType()
    {
        return this.objectType;
    }

    public bool IsRequestedCollecting()
    {
        return this.requestedCollecting;
    }

    public void SetRequestCollecting(bool requested)
    {
        this.requestedCollecting = requested;
    }

    public int GetLevel()
    {
        return this.level;
    }

    /// <summary>
    /// Seconds per stack; 0 for other types, which UpdateProductionItem returns early for.
    /// </summary>
    private float GetProductTime()
    {
        switch(this.objectType)
        {
            case eWorldMapObjectType.LumberBox:
                return 120;
            case eWorldMapObjectType.FlowerBox:
                return 100;
            default:
                return 0;
        }
    }

    public Vector3 GetPos()
    {
        return this.transform.position;
    }

    public void OnClick_Object()
    {
        SoundManager.PlayButtonClick();

        switch (this.objectType)
        {
            case eWorldMapObjectType.LumberBox:
                SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("목재\r\n\r\n목재가 가득차면 일꾼이 수거합니다."));
                break;
            case eWorldMapObjectType.FlowerBox:
                SingletonMono_Destroyable<MessageBoxManager>.Instance.Show(this, eMessageBoxType.SimpleOK, Locale.Text("화초 바구니\r\n\r\n화초가 가득차면 일꾼이 수거합니다."));
                break;
            case eWorldMapObjectType.WorkerBase:
                // The worker base opens the storage menu directly instead of showing a message.
                SingletonMono_Destroyable<WorldMap>.Instance.worldMapUI.ShowWorldMapMenu(eWorldMapMenu.Storage);
                break;
        }
    }

    /// <summary>
    /// No follow-up is needed after the info boxes close.
    /// </summary>
    public void OnResult(eMessageBoxType messageBoxType, eMessageBoxResult result, GameObject go)
    {
    }
}
