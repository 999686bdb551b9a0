/*
 * Shows the techs of one TechGroup that are owned but not equipped on the current page, plus the
 * ones not yet owned, and holds that group's equip slots. Init builds the slots and marks the bag
 * ready. RefreshBag then rebuilds both lists whenever TechManager broadcasts a page data change.
 * Dropping an equipped tech from a slot onto the bag unequips it. FilterTech hides entries by
 * level and keeps the chosen level across rebuilds.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

public class TechBag : SerializedMonoBehaviour {
    public Dictionary<TechGroup, GameObject> slotPrefabs = new Dictionary<TechGroup, GameObject>();
    public TechGroup group;
    public GameObject techPrefab, highlight;
    public Transform slotParent, unlockedParent, lockedParent;

    private List<Technology> _unlockedTechs = new List<Technology>();
    private List<Technology> _lockedTechs = new List<Technology>();
    private int _lv;
    /// <summary>
    /// RefreshBag does nothing until Init has set the group, because OnEnable can run first, for
    /// example when the bag prefab is instantiated active.
    /// </summary>
    private bool _init = false;

    private void OnEnable() {
        TechManager.PageDataUpdateEvent += OnPageDataUpdate;
        RefreshBag();
    }

    private void OnDisable() {
        TechManager.PageDataUpdateEvent -= OnPageDataUpdate;
    }

    void OnPageDataUpdate() {
        RefreshBag();
    }

    void Start() {
        // A zero sizeDelta makes the RectTransform exactly fill its anchor area.
        GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    public void Init(TechGroup techGroup) {
        _init = true;
        group = techGroup;
        var settings = TechManager.inst.GetTechSlotSettingList(techGroup);
        foreach (var setting in settings) {
            var slotObject = Instantiate(slotPrefabs[group], slotParent.transform);
            slotObject.transform.localScale = Vector3.one;
            slotObject.transform.localPosition = Vector3.zero;
            slotObject.transform.localRotation = Quaternion.identity;
            var slot = slotObject.GetComponent<TechBagSlot>();
            slot.Init(group, setting);
            // The first slot of Group_4 is exposed to TechPanel through firstBagSlot.
            if (group == TechGroup.Group_4 && setting.index == 0) {
                TechPanel.inst.firstBagSlot = slot;
            }
        }

        RefreshBag();
    }

    void RefreshBag() {
        if (!_init) {
            return;
        }
        foreach (var t in _unlockedTechs) {
            Destroy(t.gameObject);
        }

        _unlockedTechs.Clear();
        var groupTechs = ItemManager.Instance.Techs[group];
        // Looping over levels on the outside orders the entries by level first, then by the
        // group's tech order.
        for (int lv = 1; lv <= 5; lv++) {
            foreach (var item in groupTechs) {
                var amount = item[lv];
                var equippedNum = GetEquippedTechNum(item.id, lv);
                // Only spare copies are listed: owning 3 at level 2 with 1 equipped in this group
                // gives one entry that holds 2.
                var remainNum = amount - equippedNum;
                if (remainNum > 0) {
                    var techObject = Instantiate(techPrefab, unlockedParent);
                    techObject.transform.localScale = Vector3.one;
                    techObject.transform.localPosition = Vector3.zero;
                    techObject.transform.localRotation = Quaternion.identity;
                    var tech = techObject.GetComponent<Technology>();
                    tech.Init(item, lv, remainNum);
                    _unlockedTechs.Add(tech);
                }
            }
        }

        foreach (var t in _lockedTechs) {
            Destroy(t.gameObject);
        }

        _lockedTechs.Clear();
        foreach (var item in groupTechs) {
            // A tech with no copies at any level goes into the locked list instead.
            if (item.Amount == 0) {
                var techObject = Instantiate(techPrefab, lockedParent);
                techObject.transform.localScale = Vector3.one;
                techObject.transform.localPosition = Vector3.zero;
                techObject.transform.localRotation = Quaternion.identity;
                var tech = techObject.GetComponent<Technology>();
                tech.Init(item);
                _lockedTechs.Add(tech);
            }
        }

        // The locked area is hidden when every tech of the group is owned.
        lockedParent.gameObject.SetActive(_lockedTechs.Count > 0);

        // Applies the last level filter again to the new entries.
        FilterTech(_lv);
    }

    int GetEquippedTechNum(string techId, int lv) {
        var sum = 0;
        // Counts only the slots of this bag's group, unlike TechManager.GetEquippedTechNum, which
        // counts every group.
        foreach (var data in TechManager.inst.CurrentPageData.techSlotDatas.Where(x => x.group == group)) {
            if (data.techId == techId && data.techLv == lv)
                sum++;
        }

        return sum;
    }

    /// <summary>
    /// Level 0 shows all entries. The first visible entry, or null if there is none, is handed to
    /// TechPanel as firstTech.
    /// </summary>
    public void FilterTech(int lv = 0) {
        _lv = lv;
        Technology firstTech = null;
        foreach (var t in _unlockedTechs) {
            t.gameObject.SetActive(lv == 0 || t.Lv == lv);
            if (firstTech == null && t.gameObject.activeSelf)
                firstTech = t;
        }

        TechPanel.inst.firstTech = firstTech;
    }

    public void OnDrop(BaseEventData data) {
        var slot = GetDrop(data as PointerEventData);
        // Acts only when the dragged object sits under a slot holding a tech. The slot is emptied,
        // and the recount in RefreshBag puts the copy back into the list.
        if (slot != null && slot.ItemData) {
            slot.RemoveTech();
            SoundManager.PlayAudioClip("Tech_Down");
        }

        highlight.SetActive(false);
    }

    public void OnPointerEnter(BaseEventData data) {
        var slot = GetDrop(data as PointerEventData);
        if (slot == null || slot.ItemData == null)
            return;
        highlight.SetActive(true);
    }

    public void OnPointerExit(BaseEventData data) {
        highlight.SetActive(false);
    }

    /// <summary>
    /// GetComponentInParent checks the dragged object itself first, then its parents.
    /// </summary>
    TechBagSlot GetDrop(PointerEventData data) {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        return originalObj.GetComponentInParent<TechBagSlot>();
    }

    public void GoTechShop() {
        SoundManager.PlayButton();
        UIController.share.OpenStore(StoreType.Tech);
    }
}
