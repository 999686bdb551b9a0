/*
 * Shows a set of buff choices from PVEModeController and lets the player pick one, or take all of
 * them after a rewarded video. Each chosen buff's icon then flies to the buff list button. Show
 * rebuilds the item list, and OnBuffItemSelected records the pick and updates the highlight. The
 * get buttons pass buffs to the controller through SelectBuff and then hide the panel. The change
 * button plays a video and calls Show again to draw a new set.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PVEBuffSelectPanel : PanelBase
{
    public Transform buffParent;
    public GameObject getAllBtn;
    public Button getBtn;
    public GameObject buffItemPrefab;
    public Transform buffListBtn;
    public GameObject anim;

    private PVEBuffItem _currentSelected;

    private List<PVEBuffItem> _items = new List<PVEBuffItem>();

    private void OnEnable()
    {
        base.OnEnable();

        // Clearing the pick on each enable means the get button stays disabled until the player
        // chooses an item again.
        _currentSelected = null;
    }

    private void Update()
    {
        // This is polled every frame rather than set on selection, so it also reflects the reset
        // done in OnEnable.
        getBtn.interactable = _currentSelected != null;
    }

    public void Show()
    {
        gameObject.SetActive(true);

        var buffs = PVEModeController.inst.GetAvailableBuffs();

        // Items from an earlier Show are destroyed first, so a reroll replaces the cards instead
        // of adding to them.
        foreach (var buffItem in _items)
        {
            Destroy(buffItem.gameObject);
        }

        _items.Clear();

        foreach (var buff in buffs)
        {
            var go = Instantiate(buffItemPrefab, buffParent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
             var buffItem = go.GetComponent<PVEBuffItem>();
            buffItem.Init(buff);
            buffItem.SetListener(OnBuffItemSelected);
            _items.Add(buffItem);
        }
    }

    public void OnBuffItemSelected(PVEBuffItem item)
    {
        _currentSelected = item;
        foreach (var buffItem in _items)
        {
            // At most one item shows as selected, and passing an item that is not in the list
            // deselects them all.
            buffItem.SetSelected(buffItem == item);
        }
    }

    public void ChangeBtnClick()
    {
        SoundManager.PlayButton();
        // Show is passed as the video callback, so a reroll rebuilds the items with a fresh call
        // to GetAvailableBuffs.
        AdManager.GetInstance().ShowVideo($"pve_{PVEModeController.inst.CurrentStage}_换一批", Show);
    }

    public void GetBtnClick()
    {
        SoundManager.PlayAudioClip("PVP_buff_choice");

        // Update keeps getBtn non-interactable while nothing is picked, so a click normally
        // arrives with a selection.
        SelectBuff(_currentSelected);

        gameObject.SetActive(false);
    }

    public void GetAllBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo($"pve_{PVEModeController.inst.CurrentStage}_全都要", () =>
        {
            foreach (var buffItem in _items)
            {
                SelectBuff(buffItem);
            }

            gameObject.SetActive(false);
        });
    }

    private void SelectBuff(PVEBuffItem item)
    {
        TrackingManager.GetInstance().PveSelectBuff(item.Buff);

        PVEModeController.inst.SelectBuff(item.Buff);

        var canvas = Utils.FindInParents<Canvas>(gameObject);
        // A copy of the icon is moved under the enclosing canvas with world position kept, so it
        // can fly above other UI after the panel hides.
        var icon = Instantiate(item.iconImage);
        icon.transform.SetParent(canvas.transform, true);
        icon.transform.SetAsLastSibling();
        icon.transform.position = item.iconImage.transform.position;
        icon.transform.localRotation = Quaternion.identity;
        icon.transform.localScale = Vector3.one;

        // SetUpdate(true) runs both tweens on unscaled time, so they play even while timeScale is
        // zero. The icon shrinks to 0.2 and reaches buffListBtn in 1 second.
        icon.transform.DOScale(0.2f, 1f).SetUpdate(true).SetAutoKill();
        icon.transform.DOMove(buffListBtn.position, 1f).SetUpdate(true).SetAutoKill().OnComplete(() =>
        {
            // When each flight ends, anim is shown and the copy is destroyed, so in GetAllBtnClick
            // every buff's copy does this.
            anim.SetActive(true);

            Destroy(icon.gameObject);
        });
    }
}
