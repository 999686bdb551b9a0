/*
 * Announces a newly unlocked turret slot. On confirm, it hides the backdrop and flies the slot
 * image toward that slot's on-screen position, then hides itself and has the slot recheck its
 * status.
 */
using DG.Tweening;
using UnityEngine;

public class UnlockNewSlotPanel : PanelBase
{
    public CanvasGroup group;
    public Transform slotImage;
    public UnityEngine.UI.Button confirmButton;

    private TurretSlot _slot;

    private void OnEnable()
    {
        // Click leaves the panel faded, shrunk and moved, so enabling it again restores the
        // starting visuals.
        base.OnEnable();
        group.alpha = 1;
        slotImage.localScale = Vector3.one;
        slotImage.localPosition = Vector3.zero;
        confirmButton.interactable = true;
    }

    private void Start()
    {
        confirmButton.onClick.AddListener(Click);
    }

    public void Init(TurretSlot slot)
    {
        _slot = slot;
    }

    public void Click()
    {
        SoundManager.PlayButton();
        group.alpha = 0;
        confirmButton.interactable = false;
        // Unity's object test is false for both a missing slot and a destroyed one, and in that
        // case the panel just closes.
        if (_slot)
        {
            var screenPos = Camera.main.WorldToScreenPoint(_slot.transform.position);
            Vector2 localPos;
            // The slot is in the world seen by the main camera, while the panel is in the dialog
            // canvas, so the position goes world to screen and then screen to the parent's local
            // space.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenPos, DialogManager.Inst.dialogCamera, out localPos);
            // SetUpdate(true) runs both half-second tweens on unscaled time, so they finish even
            // when the game is paused through timeScale.
            slotImage.DOScale(0.1f, 0.5f).SetUpdate(true).SetAutoKill(true);
            slotImage.DOLocalMove(localPos, 0.5f).SetUpdate(true).SetAutoKill(true).OnComplete(() =>
            {
                gameObject.SetActive(false);
                _slot.CheckStatus();
            });
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
