/*
 * Base class for places that hold one turret. Start takes id from the sibling index and asks the
 * subclass for its save record. In stage mode, the Target setter links the turret back to this
 * plate and mirrors its type and level into that record. Merge and level-up particle effects are
 * created on first use and replayed afterwards.
 */
using UnityEngine;

public abstract class TurretPlate : MonoBehaviour
{
    public int id;

    private ParticleSystem _mergeEffect;
    private ParticleSystem _levelUpEffect;
    private Turret _turret;

    public UTurretPlateData SaveData { get; protected set; }

    public Turret Target
    {
        get => _turret;
        // SaveData is only written in stage mode, and it is assigned in Start, so setting Target
        // before Start in that mode would fail.
        set
        {
            _turret = value;
            // The hook runs before ParentPlate and SaveData are updated, so overrides see the new
            // Target but the old save values.
            OnTargetChange();
            if (_turret)
            {
                _turret.ParentPlate = this;
                if (GameManager.mode == GameMode.STAGE)
                {
                    // Stores the turret's current type and level; later level changes reach the
                    // save only when Target is assigned again.
                    SaveData.type = _turret.Type;
                    SaveData.lv = _turret.Lv;
                }
            }
            else
            {
                if (GameManager.mode == GameMode.STAGE)
                {
                    SaveData.type = TurretType.None;
                    SaveData.lv = 0;
                }
            }
        }
    }

    public virtual bool IsLocked { get; set; }

    public virtual bool IsSlot => false;

    protected void Start()
    {
        // id must be set before GetSaveData, because subclasses look up their save entries by id.
        id = transform.GetSiblingIndex();
        SaveData = GetSaveData();
    }

    public virtual void OnTurretDragIn(Turret t)
    {

    }

    public virtual void OnTurretDragOut(Turret t)
    {

    }

    public virtual void OnTargetChange()
    {

    }

    public void ShowMergeEffect()
    {
        if (_mergeEffect == null)
        {
            // Instantiated as a child and cached, so repeated calls replay one effect instead of
            // spawning more.
            _mergeEffect = Object.Instantiate(Resources.Load<ParticleSystem>("Effect/TurretMerge"), transform);
            _mergeEffect.transform.localPosition = Vector3.zero;
        }
        _mergeEffect.Play();
    }

    public void ShowLevelUpEffect()
    {
        if (_levelUpEffect == null)
        {
            _levelUpEffect = Object.Instantiate(Resources.Load<ParticleSystem>("Effect/TurretLevelUp"), transform);
            _levelUpEffect.transform.localPosition = Vector3.zero;
        }
        _levelUpEffect.Play();
    }

    /// <summary>
    /// Subclasses return the persistent record that the Target setter writes into.
    /// </summary>
    protected abstract UTurretPlateData GetSaveData();
}
