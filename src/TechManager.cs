/*
 * Holds the central state of the tech page system: the inspector lists of page and slot settings,
 * the current page's saved slot data, and EquippedTechs. EquippedTechs is a total of property
 * values per tech id over that page. Changes to slot contents or unlocks go through
 * PageDataUpdate, which rebuilds the totals and then fires PageDataUpdateEvent so TechBag and
 * TechBagSlot redraw. The other queries combine the settings with ItemManager's owned counts to
 * decide what can be equipped, upgraded or bought early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class TechManager : SerializedMonoBehaviour {
    public static TechManager inst;
    public List<TechPageSetting> pageSettings = new List<TechPageSetting>();
    public List<TechSlotSetting> slotSettings = new List<TechSlotSetting>();
    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscribers does nothing.
    /// </summary>
    public static Action PageDataUpdateEvent = () => { };
    public Dictionary<TechGroup, Dictionary<int, Sprite>> techLvIcons = new Dictionary<TechGroup, Dictionary<int, Sprite>>();
    private UTechPageData _currentPageData;

    /// <summary>
    /// True once the best stage reaches techStage; false until this manager has woken.
    /// </summary>
    public static bool IsOpened => inst != null && !(GameConfig.Instance.techStage > UserDataManager.BestStage);

    public UTechPageData CurrentPageData {
        // Loaded lazily, so callers that run before Start still get a page.
        get => _currentPageData ?? (_currentPageData = GetPageData(UserDataManager.CurrentTechPage));
        set {
            // Selecting the page that is already current does nothing and fires no broadcast.
            if (_currentPageData != null && _currentPageData.id == value.id)
                return;
            _currentPageData = value;
            // The new page id is saved so it is loaded again next time.
            UserDataManager.CurrentTechPage = value.id;
            PageDataUpdate();
        }
    }

    public Dictionary<string, float> EquippedTechs { get; private set; }

    void Awake() {
        inst = this;
    }

    void Start() {
        _currentPageData = GetPageData(UserDataManager.CurrentTechPage);
        EquippedTechs = GetEquippedTechs();
    }

    public UTechPageData GetPageData(int id) {
        if (_currentPageData != null && id == _currentPageData.id)
            return _currentPageData;
        var data = UserDataManager.GameData.techPage.datas.Find(x => x.id == id);
        if (data == null) {
            data = new UTechPageData();
            data.id = id;
            // Page names count from 1, so page id 0 gets the number 1.
            data.name = $"符文页{id + 1}";
            data.unlocked = id == 0;
            // A new page gets one empty slot record for every slot setting of every group; only
            // page 0 starts unlocked.
            foreach (TechGroup group in Enum.GetValues(typeof(TechGroup))) {
                foreach (var setting in GetTechSlotSettingList(group)) {
                    var slotData = new UTechSlotData() {group = group,index = setting.index};
                    data.techSlotDatas.Add(slotData);
                }
            }
            UserDataManager.GameData.techPage.datas.Add(data);
        }

        return data;
    }

    public TechSlotSetting GetTechSlotSetting(TechGroup group, int idx) {
        foreach (var setting in slotSettings) {
            if (setting.group == group && setting.index == idx)
                return setting;
        }

        return null;
    }

    public List<TechSlotSetting> GetTechSlotSettingList(TechGroup group) {
        var list = slotSettings.Where(x => x.group == group).ToList();
        // Sorts ascending by index, so slots are created in index order.
        list.Sort((x, y) => x.index - y.index);
        return list;
    }
    
    public bool CanUnlockInAdvance(TechGroup group,int idx) {
        var slotSetting = GetTechSlotSetting(group, idx);
        var unlockStage = slotSetting.unlockStage;
        foreach (var setting in slotSettings) {
            // Any locked slot with a lower unlock stage, in any group, blocks an early purchase.
            // With locked slots at stages 10 and 20, only the stage-10 slot can be bought. A
            // slot's own stage never blocks itself.
            if (!setting.Unlocked && setting.unlockStage < unlockStage) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The totals are rebuilt before the listeners run, so a listener reads the new ones.
    /// </summary>
    public void PageDataUpdate() {
        EquippedTechs = GetEquippedTechs();
        PageDataUpdateEvent?.Invoke();
    }

    Dictionary<string, float> GetEquippedTechs() {
        Dictionary<string, float> techValues = new Dictionary<string, float>();
        foreach (var data in CurrentPageData.techSlotDatas) {
            if (!string.IsNullOrEmpty(data.techId)) {
                var lvData = ItemManager.Instance.GetTechItem(data.techId).GetLvData(data.techLv);
                // Levels with no data add nothing.
                if (lvData != null) {
                    // Copies of one tech in several slots add up: 0.05 and 0.08 give 0.13.
                    if (!techValues.ContainsKey(data.techId))
                        techValues.Add(data.techId, lvData.propertyValue);
                    else
                        techValues[data.techId] += lvData.propertyValue;
                }
            }
        }

        return techValues;
    }

    public float GetPropertyValue(TechPropertyType property) {
        if (GameManager.mode == GameMode.PVE) {
            // Equipped techs have no effect in PVE mode.
            return 0;
        }
        // Returns the total of the first equipped tech id whose property matches, in dictionary
        // enumeration order.
        foreach (var pair in EquippedTechs) {
            var tech = ItemManager.Instance.GetTechItem(pair.Key);
            if (tech) {
                if (property == tech.property) {
                    return pair.Value;
                }
            }
        }

        return 0;
    }

    public bool HasEmpty() {
        foreach (var data in CurrentPageData.techSlotDatas) {
            // True if any slot on the page can take a spare tech or be upgraded.
            if (CanEquipTech(data.group,data.index) || CanUpgradeTech(data.group, data.index)) {
                return true;
            }
        }

        return false;
    }

    public int GetEquippedTechNum(string techId, int lv) {
        var sum = 0;
        // Counts across all groups, unlike TechBag.GetEquippedTechNum.
        foreach (var data in CurrentPageData.techSlotDatas) {
            if (data.techId == techId && data.techLv == lv)
                sum++;
        }

        return sum;
    }

    public bool HasAvailableTech(TechGroup group) {
        var techs = ItemManager.Instance.Techs[group];
        foreach (var item in techs) {
            if (item.Amount > 0) {
                for (int lv = 1; lv <= 5; lv++) {
                    // A spare copy exists when the number owned at a level is greater than the
                    // number of copies equipped at that level on this page.
                    if (item[lv] - GetEquippedTechNum(item.id, lv) > 0) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public bool CanEquipTech(TechGroup group, int index) {
        var slotData = CurrentPageData.GetSlotData(group, index);
        var setting = GetTechSlotSetting(group, index);
        return setting.Unlocked && 
               string.IsNullOrEmpty(slotData.techId) && HasAvailableTech(setting.group);
    }

    public bool CanUpgradeTech(TechGroup group, int index) {
        var slotData = CurrentPageData.GetSlotData(group, index);
        var item = ItemManager.Instance.GetTechItem(group, slotData.techId);
        // lvDatas is zero-based, so lvDatas[techLv] is the next level; a slot at the top level
        // cannot upgrade.
        if (item && slotData.techLv < item.lvDatas.Count) {
            return ItemManager.TechFragments >= item.lvDatas[slotData.techLv].upgradeFrag;
        }

        return false;
    }

    public int GetUnlockPageCosts(int id) {
        // Indexed by page id, so pageSettings has to cover every page id in use.
        return pageSettings[id].unlockGems;
    }
}

[Serializable]
public class TechPageSetting {
    public int index;
    public bool locked;
    /// <summary>
    /// Odin shows unlockGems in the inspector only when locked is set.
    /// </summary>
    [ShowIf("@this.locked",true)]
    public int unlockGems;
}
