/*
 * Lists the chaser kill-count tasks as ChaserTaskItem rows and lets the player open the task track
 * by watching a video. Each Refresh destroys the old rows and builds new ones from TaskManager.
 * After a reward, a row calls Refresh through its listener, so the list keeps up with the saved
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChaserDialog : DialogBase {
    public GameObject chaserItem;
    public Transform itemParent;
    public GameObject itemPrefab, tip1, tip2;
    public Text bonusText;
    public int bonus = 30;

    private List<ChaserTaskItem> _items = new List<ChaserTaskItem>();

    private void OnEnable() {
        base.OnEnable();
        Refresh();
    }

    public void Refresh() {
        // Until the track is opened, the activation entry and the first tip are shown; after that,
        // only the second tip is shown.
        chaserItem.SetActive(!TaskManager.inst.IsOpenChaserTask);
        tip1.SetActive(!TaskManager.inst.IsOpenChaserTask);
        tip2.SetActive(TaskManager.inst.IsOpenChaserTask);
        bonusText.text = string.Format("X{0}", bonus);
        foreach (var item in _items) {
            Destroy(item.gameObject);
        }

        _items.Clear();

        // Walks ids upward from 1 and skips claimed tasks until there are enough unclaimed rows: 5
        // when open, 4 otherwise. GetChaserTask makes a task for any id, so higher ids keep
        // supplying rows.
        var count = TaskManager.inst.IsOpenChaserTask ? 5 : 4;
        var i = 1;
        while (_items.Count < count) {
            var task = TaskManager.inst.GetChaserTask(i);
            if (!task.IsGetBonus) {
                var item = Instantiate(itemPrefab, itemParent);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                item.transform.localRotation = Quaternion.identity;
                var component = item.GetComponent<ChaserTaskItem>();
                component.Init(i);
                component.listener = Refresh;
                _items.Add(component);
            }

            i++;
        }
    }

    public void CloseClick() {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void ActiveBtnClick() {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("激活追击者任务",
            () => {
                // The flag is set before Refresh so the rebuilt list uses the open count and tips.
                TaskManager.inst.IsOpenChaserTask = true;
                Refresh();
                ItemManager.Gems += bonus;
                DialogManager.Inst.ShowGetItemDialog(ItemManager.GemItem, bonus);
            });
    }
}
