/*
 * Holds the scene's turret plates, slots, recycle plate, hero plate and enemy paths behind a
 * static instance. On Awake it creates the GameManager object that carries the
 * StageModeController. Each frame it shows the recycle plate only once the best stage reaches the
 * configured stage, updates slot turrets, and silently raises any turret below the builder's level
 * to that level.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;


public class Map : MonoBehaviour
{
    public static Map inst;
    public TurretContainer platesContainer; 
    public TurretContainer slotsContainer;
    public RecyclePlate recyclePlate;
    public GameObject heroPlate;
    public DOTweenPath flyPath;
    public Way[] ways;

    

    private void Awake()
    {
        inst = this;

        GameObject gameManager=new GameObject("GameManager");
        
        gameManager.AddComponent<StageModeController>();
     
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (recyclePlate != null)
            recyclePlate.gameObject.SetActive(UserDataManager.BestStage >= GameConfig.Instance.recyclePlateStage);
        foreach (var slot in slotsContainer.plates)
        {   
            if (slot.Target)
            {
                slot.Target.TurretUpdate();
                if (slot.Target.Lv < ItemManager.Builder.Lv)
                {
                    slot.Target.Lv = ItemManager.Builder.Lv;
                }
            }
        }
        foreach (var plate in platesContainer.plates)
        {
            if (plate.Target && plate.Target.Lv < ItemManager.Builder.Lv)
            {
                plate.Target.Lv = ItemManager.Builder.Lv;
            }
        }
    }

    /// <summary>
    /// Raises turrets the same way as Update, but also plays a level-up effect. If Update has
    /// already run since the builder level rose, no turret is still below it, so no effect shows.
    /// </summary>
    public void TurretLevelUp()
    {
        foreach (var slot in slotsContainer.plates)
        {   
            if (slot.Target)
            {
                slot.Target.TurretUpdate();
                if (slot.Target.Lv < ItemManager.Builder.Lv)
                {
                    slot.Target.Lv = ItemManager.Builder.Lv;
                    slot.ShowLevelUpEffect();
                }
            }
        }
        foreach (var plate in platesContainer.plates)
        {
            if (plate.Target && plate.Target.Lv < ItemManager.Builder.Lv)
            {
                plate.Target.Lv = ItemManager.Builder.Lv;
                plate.ShowLevelUpEffect();
            }
        }
    }

    /// <summary>
    /// Shows a star on every turret, on plates or in slots, whose data id matches the upgraded
    /// item's id.
    /// </summary>
    public void TurretUpgrade(TurretItem item)
    {
        var plateTurrets = GetTurretOnPlates();
        var slotsTurrets = slotsContainer.plates.Where(plate => plate.Target).Select(plate => plate.Target).ToList();
        plateTurrets.AddRange(slotsTurrets);
        
        foreach (var turret in plateTurrets)
        {
            if (turret.TurretData.id == item.id)
            {
                MainCanvas.share.ShowTurretStar(turret);
            }
        }
    }

    public void SaveTurrets()
    {
    }

    public List<Turret> GetTurretOnPlates()
    {
        return platesContainer.plates.Where(plate => plate.Target).Select(plate => plate.Target).ToList();
    }

    /// <summary>
    /// Returns true as soon as an unlocked plate or slot is empty, or when two unlocked non-slot
    /// plates hold turrets that Equal each other. Locked plates are ignored, and slots never take
    /// part in a pair. Example: filled plates A(lv2), B(lv3), C(lv2) with all slots filled gives
    /// true through A and C.
    /// </summary>
    public bool IsCanMerge()
    {
        var plates=platesContainer.plates.ToList();
        plates.AddRange(slotsContainer.plates.ToList());
        for (var index = 0; index < plates.Count; index++)
        {
            var plate = plates[index];
            if (plate.IsLocked)
                continue;
            if (plate.Target == null)
                return true;
            if (plate.IsSlot)
                continue;
            for (var next = index + 1; next < plates.Count; next++)
            {
                var nextPlate = plates[next];
                if(nextPlate.IsSlot || nextPlate.IsLocked)
                    continue;
                if (plate.Target.Equal(nextPlate.Target))
                    return true;
            }
        }
        return false;
    }
}
