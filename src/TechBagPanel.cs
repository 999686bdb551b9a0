/*
 * Switches between per-group tech bags. Each TechBag is instantiated and initialised the first
 * time its group is chosen, then cached and shown or hidden as the group toggles change. Level
 * toggles narrow the current bag by level, and choosing a group clears them so the bag opens
 * unfiltered.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class TechBagPanel : SerializedMonoBehaviour {
    public Dictionary<TechGroup, Toggle> groupToggles = new Dictionary<TechGroup, Toggle>();
    public ToggleGroup techGroupToggleGroup, lvToggleGroup;
    public GameObject techBagPrefab;
    public Transform bagParent;

    private TechBag _currentBag;
    private Dictionary<TechGroup, TechBag> _bags = new Dictionary<TechGroup, TechBag>();

    private void FilterGroup(TechGroup group) {
        if (!_bags.ContainsKey(group)) {
            var bagObject = Instantiate(techBagPrefab, bagParent);
            bagObject.transform.localPosition = Vector3.zero;
            bagObject.transform.localScale = Vector3.one;
            bagObject.transform.localRotation = Quaternion.identity;
            var bag = bagObject.GetComponent<TechBag>();
            bag.Init(group);
            _bags.Add(group, bag);
        }

        _bags[group].gameObject.SetActive(true);
        _currentBag = _bags[group];
        _currentBag.FilterTech();
        // Clearing the level toggles matches the unfiltered view set on the line above.
        lvToggleGroup.SetAllTogglesOff();
    }

    public void ShowBag(TechGroup group) {
        gameObject.SetActive(true);
        techGroupToggleGroup.SetAllTogglesOff();
        groupToggles[group].isOn = true;
        // Called directly rather than relying on the toggle event, whose listener TechGroupToggle
        // only adds in its Start.
        FilterGroup(group);
    }

    public void OnGroupToggleValueChanged(bool isOn, TechGroup group) {
        if (isOn) {
            SoundManager.PlayButton();
            FilterGroup(group);
        }
        else {
            // Hiding happens here, so only the group whose toggle is on stays visible.
            _bags[group].gameObject.SetActive(false);
        }
    }

    public void OnTechLvValueChanged(bool isOn, int lv) {
        if (_currentBag == null)
            return;
        if (isOn) {
            SoundManager.PlayButton();
            _currentBag.FilterTech(lv);
        }
        else {
            // Turning a level toggle off falls back to showing every level.
            _currentBag.FilterTech();
        }
    }
}
