/*
 * A non-slot plate where turrets wait and are merged. In STAGE mode it creates its saved turret at
 * start, locks plates whose id is past the Location level plus 7, and offers an ad unlock for the
 * next locked plate. It also lights a merge highlight when the turret being dragged matches the
 * one it holds.
 */
using UnityEngine;

public class TurretMergePlate : TurretPlate
{
    public GameObject plate;
    public GameObject lockedPlate;
    public GameObject openText;
    public GameObject enableMergeEffect;
    public Animator maxWarningAnimator;
    
    private float _timer = 1;
    
    /// <summary>
    /// With Location level 2, plates 0 to 8 are open and ids 9 and up are locked; outside STAGE
    /// mode no plate is locked.
    /// </summary>
    public override bool IsLocked => GameManager.mode == GameMode.STAGE && id >= ItemManager.Location.Lv + 7;
    public override bool IsSlot => false;

    private void Start()
    {
        base.Start();
        
        if (GameManager.mode == GameMode.STAGE)
        {
            GameManager.CreateTurretOnPlate(this, SaveData.type, SaveData.lv);
            var targetPos = Camera.main.WorldToScreenPoint(openText.transform.position);
            targetPos.z = 0;
            targetPos = Camera.main.ScreenToWorldPoint(targetPos);
            // Projects openText to the screen at depth 0 and back, then turns its forward axis
            // away from that point, so the text faces the camera.
            openText.transform.rotation = Quaternion.LookRotation(openText.transform.position - targetPos);
        }
    }

    private void Update()
    {
        // Lit when the plate holds a turret equal to the one being dragged from a different plate.
        // With no drag, Equal gets null and returns false, so ParentPlate is never read.
        enableMergeEffect.SetActive(
            Target && Target.Equal(Turret.currentDragging) && this != Turret.currentDragging.ParentPlate);

        _timer += Time.unscaledDeltaTime;
        if (_timer < 1) return;
        
        if (plate != null) plate.SetActive(!IsLocked);
        if (lockedPlate != null) lockedPlate.SetActive(IsLocked);
        openText.SetActive(CanAdUnlock());
    }

    private void OnMouseDown()
    {
        // The unlock dialog opens only when an ad unlock is possible and no dialog or guide is
        // showing.
        if (CanAdUnlock() && !DialogManager.Inst.Showing && !GuideManager.inst.Guiding)
        {
            DialogManager.Inst.ShowUnlockLocationDialog();
        }
    }
    
    public bool CanAdUnlock()
    {
        // Only locked plates qualify, and only after adUnlockLocationStage. While ad unlocks used
        // are below the maximum, only the first locked plate passes (with Location level 2, id 9).
        // Once the maximum is reached, none do.
        if (!IsLocked || UserDataManager.BestStage < GameConfig.Instance.adUnlockLocationStage) return false;
        var warningOffset = GameConfig.Instance.adUnlockLocationMax > UserDataManager.AdUnlockLocationCnt ? 1 : 0;
        return id < ItemManager.Location.Lv + 7 + warningOffset;
    }

    public void MaxWarning()
    {
        maxWarningAnimator.transform.gameObject.SetActive(true);
        maxWarningAnimator.SetTrigger("Play");
    }

    protected override UTurretPlateData GetSaveData()
    {
        // Looks up this plate's record by id in the stage saves, creating and adding one when none
        // exists, so a plate always gets a record.
        var data = UserDataManager.GameData.stage.plateSaves.Find(x => x.id == id);
        if (data == null)
        {
            data = new UTurretPlateData();
            data.id = id;
            UserDataManager.GameData.stage.plateSaves.Add(data);
        }

        return data;
    }
}
