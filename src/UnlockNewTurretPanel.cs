/*
 * Shows the spine animation of a newly obtained turret. On confirm, it shrinks the animation
 * toward the turret button, then hides itself and tells ChestManager to move on to the next new
 * turret.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UnlockNewTurretPanel : PanelBase
{
    public CanvasGroup group;
    public SkeletonGraphic turretImage;
    public Button confirmButton;
    public Text descriptionText;

    private void OnEnable()
    {
        base.OnEnable();
        group.alpha = 1;
        turretImage.transform.localScale = Vector3.one;
        // Start pose that Click's tween moves away from, restored on every enable.
        turretImage.transform.localPosition = new Vector3(0, 32);
        confirmButton.interactable = true;
    }

    private void Start()
    {
        confirmButton.onClick.AddListener(Click);
    }

    public void Init(string turretId)
    {
        var turretData = ItemManager.Instance.GetTurretItem(turretId);
        // The old skeleton is cleared before a new asset is assigned. Initialize then rebuilds it
        // so the animation can be set.
        turretImage.Clear();
        turretImage.skeletonDataAsset = turretData.displayAnim;
        turretImage.Initialize(false);
        // Plays once on track 0, without looping.
        turretImage.AnimationState.SetAnimation(0, "animation", false);
    }

    public void Click()
    {
        SoundManager.PlayButton();
        group.alpha = 0;
        confirmButton.interactable = false;
        var pos = UIController.share.turretBtn.transform.position;
        var screenPos = Camera.main.WorldToScreenPoint(pos);
        Vector2 localPos;
        // The target is converted into this panel's own rect, unlike the slot panel, which uses
        // its parent.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos, DialogManager.Inst.dialogCamera, out localPos);
        turretImage.transform.DOScale(0.1f, 0.5f).SetUpdate(true).SetAutoKill(true);
        turretImage.transform.DOLocalMove(localPos, 0.5f).SetUpdate(true).SetAutoKill(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            ChestManager.inst.NextNewTurret();
        });
    }
}
