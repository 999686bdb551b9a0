/*
 * Handles one equip slot on the current tech page, addressed by group and index. Its setting,
 * saved slot data and equipped item are read through properties on every access, and Refresh
 * redraws the slot on each page data broadcast. Dropping a Technology on an unlocked slot equips
 * it. Dragging the slot's own icon creates a floating copy that TechBag accepts to unequip it. A
 * locked slot can be bought early with gems.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TechBagSlot : MonoBehaviour {
    public TechGroup group;
    public int index;
    public GameObject highlightIcon, addTag, unlockGemImage, redTag, labels;  
    public Image techIcon, lvIcon;
    public Text unlockStageText, techNameText, propertyNameText, propertyValueText;
    public SkeletonGraphicAutoPlay dropDownEffect;
    
    private GameObject _dragIcon;

    /// <summary>
    /// True only when the slot is still locked and no locked slot anywhere has a lower unlock
    /// stage.
    /// </summary>
    public bool CanUnlockByGem => !SlotSetting.Unlocked && TechManager.inst.CanUnlockInAdvance(group,index);

    public TechItem ItemData => ItemManager.Instance.GetTechItem(group, SlotData.techId);
    
    private TechSlotSetting SlotSetting => TechManager.inst.GetTechSlotSetting(group, index);

    private UTechPageData PageData => TechManager.inst.CurrentPageData;

    private UTechSlotData SlotData => PageData.GetSlotData(group, index);

    private void OnEnable() {
        TechManager.PageDataUpdateEvent += Refresh;
        Refresh();
    }

    private void OnDisable() {
        TechManager.PageDataUpdateEvent -= Refresh;
    }

    public void Init(TechGroup techGroup, TechSlotSetting setting) {
        group = techGroup;
        index = setting.index;
        Refresh();
    }

    public void Refresh() {
        highlightIcon.SetActive(false);

        labels.SetActive(ItemData!=null);
        if (ItemData != null) {
            techIcon.sprite = ItemData.icon;
            techIcon.SetNativeSize();
            lvIcon.sprite = TechManager.inst.techLvIcons[group][SlotData.techLv];
            lvIcon.SetNativeSize();
            techNameText.text = ItemData.displayName;
            propertyNameText.text = ItemData.description;
            var inSeconds = ItemData.property == TechPropertyType.AutoBuyTime ||
                           ItemData.property == TechPropertyType.AutoMergeTime;
            // Levels start at 1, so level n reads lvDatas[n - 1]. Time properties show as raw
            // seconds; other values are fractions shown as percent, so 0.05 reads as 5.
            var value = ItemData.lvDatas[SlotData.techLv - 1].propertyValue * (inSeconds ? 1 : 100);
            propertyValueText.text = $"{value}" + (inSeconds ? "秒" : "%");
        }

        addTag.SetActive(SlotSetting.Unlocked && ItemData==null);
        techIcon.gameObject.SetActive(SlotSetting.Unlocked && ItemData!=null);
        
        // The stage text shows only for locked slots that cannot be bought yet; buyable slots show
        // the gem image instead.
        unlockStageText.transform.parent.gameObject.SetActive(!SlotSetting.Unlocked && !CanUnlockByGem);
        unlockStageText.text = $"{SlotSetting.unlockStage}关解锁";
        unlockGemImage.SetActive(CanUnlockByGem);
        
        // The red marker shows when the slot can be bought, filled from spare copies, or upgraded.
        redTag.SetActive(CanUnlockByGem || TechManager.inst.CanEquipTech(group,index) || TechManager.inst.CanUpgradeTech(group,index));
    }

    public void Click() {
        if (ItemData) {
            TechPanel.inst.OpenUpgradeDialog(ItemData, SlotData.techLv,SlotData);
            GuideManager.inst.FinishGuide(GuideType.Tech);
        }
        else if (CanUnlockByGem) {
            // Each stage short of the unlock stage costs 12 gems: an unlock stage of 30 with a
            // best stage of 25 costs 60.
            int unlockCost = (SlotSetting.unlockStage - UserDataManager.BestStage) * 12;
            DialogManager.Inst.ShowConfirmDialog(
                $"确认花费<color=#ffff00>{unlockCost}钻石</color>解锁这个符文槽？", () => {
                    // Gems are checked when the player confirms, not when the dialog opens.
                    if (ItemManager.Gems < unlockCost) {
                        TipManager.GetInst().ShowTip("钻石不足！");
                        return;
                    }
                    ItemManager.Gems -= unlockCost;
                    SlotSetting.Unlocked = true;
                    // The broadcast redraws every slot, because buying this one can make the next
                    // locked slot buyable.
                    TechManager.inst.PageDataUpdate();
                });
        }
    }

    public void RemoveTech() {
        SlotData.techId = "";
        SlotData.techLv = 0;
        // Clearing the slot returns the copy to the bag, whose counts come from slot data.
        TechManager.inst.PageDataUpdate();
    }

    public void OnDrop(BaseEventData data) {
        if (!SlotSetting.Unlocked) return;
        var tech = GetDropTech(data as PointerEventData);
        if (tech != null) {
            GuideManager.inst.Guide(GuideType.Tech, 3);
            // Ends the tech's drag before the broadcast rebuilds the bag entries.
            tech.OnDragEnd(data);
            // Any tech already in the slot is overwritten, and it reappears in the bag after the
            // recount.
            SlotData.techId = tech.ItemData.id;
            SlotData.techLv = tech.Lv;
            TechManager.inst.PageDataUpdate();
            if (dropDownEffect != null) {
                dropDownEffect.SetActive(true);
            }
            SoundManager.PlayAudioClip("Tech_Up");
        }

        highlightIcon.SetActive(false);
    }

    public void OnPointerEnter(BaseEventData data) {
        if (!SlotSetting.Unlocked || GetDropTech(data as PointerEventData) == null)
            return;
        highlightIcon.SetActive(true);
    }

    public void OnPointerExit(BaseEventData data) {
        highlightIcon.SetActive(false);
    }

    Technology GetDropTech(PointerEventData data) {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        return originalObj.GetComponentInParent<Technology>();
    }

    public void OnBeginDrag(BaseEventData eventData) {
        if (!SlotSetting.Unlocked || ItemData == null)
            return;
        var canvas = Utils.FindInParents<Canvas>(gameObject);
        if (canvas == null)
            return;

        _dragIcon = new GameObject("DraggingIcon");
        _dragIcon.transform.SetParent(canvas.transform, false);
        // Making the icon the last sibling draws it above the rest of the canvas.
        _dragIcon.transform.SetAsLastSibling();
        var image = _dragIcon.AddComponent<Image>();
        image.sprite = techIcon.sprite;
        image.SetNativeSize();

        var canvasGroup = _dragIcon.AddComponent<CanvasGroup>();
        // Raycasts pass through the floating icon, so the drop lands on whatever is under the
        // pointer.
        canvasGroup.blocksRaycasts = false;

        SetDraggedPosition(eventData as PointerEventData);
    }

    public void OnDrag(BaseEventData data) {
        if (_dragIcon != null) {
            SetDraggedPosition(data as PointerEventData);
        }
    }

    public void OnDragEnd(BaseEventData data) {
        if (_dragIcon != null) {
            Destroy(_dragIcon);
            _dragIcon = null;
        }
    }

    void SetDraggedPosition(PointerEventData eventData) {
        var rt = _dragIcon.GetComponent<RectTransform>();
        // Maps the screen point onto the plane of the icon's rect; if that fails, the icon stays
        // where it is.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera,
            out var globalMousePos)) {
            rt.position = globalMousePos;
        }
    }
}
