/*
 * Board slot plate whose lock and new flags come from UTurretSlotData in stage mode. Start loads
 * that data, recreates the saved turret and unlocks the slot if the best stage has passed the
 * stage that unlocks it. CheckStatus runs every frame and keeps the lock tag and the empty-slot
 * arrow in step with the flags. While a turret is dragged over an unlocked slot, a circle scaled
 * to the turret's detect range is shown.
 */
using System;
using UnityEngine;

public class TurretSlot : TurretPlate
{
    /// <summary>
    /// Subscribers receive the slot when it goes from locked to unlocked.
    /// </summary>
    public static Action<TurretSlot> UnlockSlotEvent = (a) => { };

    public Transform detectCircle;
    public GameObject lockedTag;
    public GameObject arrow;
    private UTurretSlotData Data { get; set; }

    public override bool IsLocked
    {
        // Outside stage mode slots are never locked, and writes to the lock are ignored.
        get => GameManager.mode == GameMode.STAGE ? Data.isLocked : false;
        set
        {
            if (GameManager.mode == GameMode.STAGE)
            {
                // Checked before storing, so IsLocked still reads the old state and the event
                // fires only on a real unlock.
                if (!value && IsLocked)
                    UnlockSlotEvent?.Invoke(this);
                Data.isLocked = value;
            }
        }
    }

    public override bool IsSlot => true;

    public bool IsNew
    {
        get => GameManager.mode == GameMode.STAGE ? Data.isNew : false;
        set
        {
            if (GameManager.mode == GameMode.STAGE)
                Data.isNew = value;
        }
    }

    private void Start()
    {
        // The base Start runs first so id and SaveData exist before GetSlotData and the turret
        // restore.
        base.Start();
        Data = GetSlotData();

        if (GameManager.mode == GameMode.STAGE)
        {
            GameManager.CreateTurretOnPlate(this, SaveData.type, SaveData.lv);
            // int.MaxValue stands for "no stage unlocks this slot", so the check below cannot
            // pass.
            int unlockStage = int.MaxValue;
            foreach (var data in StageManager.Instance.stageDatas)
            {
                if (data.unlockNewSlot && data.unlockSlotIndex == this.id)
                {
                    unlockStage = data.levelId;
                    break;
                }
            }
            // Strict comparison: with unlock stage 4, a best stage of 5 unlocks the slot, while a
            // best stage of 4 leaves it locked here.
            if (IsLocked && unlockStage < UserDataManager.BestStage)
            {
                IsLocked = false;
            }
        }
        detectCircle.gameObject.SetActive(false);
        CheckStatus();
    }

    void Update()
    {
        CheckStatus();
    }

    public void CheckStatus()
    {
        if (lockedTag != null)
        {
            lockedTag.SetActive(IsLocked);
        }
        if (arrow != null)
        {
            arrow.SetActive(!IsLocked && Target == null);
        }
    }

    public override void OnTurretDragIn(Turret t)
    {
        if (IsLocked)
            return;

        detectCircle.gameObject.SetActive(true);
        // Scales x and z to the detect range and keeps the circle's height.
        detectCircle.localScale = new Vector3(t.DetectRange, detectCircle.localScale.y, t.DetectRange);
    }

    public override void OnTurretDragOut(Turret t)
    {
        detectCircle.gameObject.SetActive(false);
    }

    public override void OnTargetChange()
    {
        if (Target)
        {
            // Placing any turret clears the new flag; removing one leaves it unchanged.
            IsNew = false;
        }
    }

    UTurretSlotData GetSlotData()
    {
        var data = UserDataManager.GameData.stage.slotDatas.Find(x => x.id == id);
        if (data == null)
        {
            data = new UTurretSlotData();
            data.id = id;
            // A freshly created record leaves slot 0 unlocked and locks every other slot.
            data.isLocked = id != 0;
            UserDataManager.GameData.stage.slotDatas.Add(data);
        }
        return data;
    }

    protected override UTurretPlateData GetSaveData()
    {
        // Created and appended on first lookup, so each id ends up with one save entry.
        var data = UserDataManager.GameData.stage.slotSaves.Find(x => x.id == id);
        if (data == null)
        {
            data = new UTurretPlateData();
            data.id = id;
            UserDataManager.GameData.stage.slotSaves.Add(data);
        }
        return data;
    }
}
