/*
 * Shows one turret item as a card. InitWithProfile sets the fixed visuals (rarity background,
 * icon, name), then Refresh derives the level bar, lock masks, tags and button state from the
 * item. While enabled, the card listens for item updates and turret selection changes. Init reuses
 * the card for chest rewards by looking the item up by id. Click opens the turret info dialog, and
 * Upgrade plays a level-up effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TurretCard : CardBase
{
    public Image bg;
    public Sprite[] bgSprites;
    public Image icon;
    public Text nameText;
    public Text countText;
    public Text lvText;
    public CardProcessBar bar;
    public GameObject lockMask;
    public GameObject halfLock;
    public GameObject selectedTag;
    public Button button;
    public GameObject maxLvTag;
    public Text fusionTip;
    public GameObject fusionRedTag;
    public SkeletonGraphicAutoPlay anim1;
    public SkeletonGraphicAutoPlay anim2;

    private TurretItem _item;

    private void OnEnable()
    {
        GameItem.UpdateEvent += OnItemUpdate;
        SelectedTurrets.SelectTurretEvent += OnSelectTurretEvent;
        Refresh();
    }

    private void OnDisable()
    {
        GameItem.UpdateEvent -= OnItemUpdate;
        SelectedTurrets.SelectTurretEvent -= OnSelectTurretEvent;
    }

    private void OnItemUpdate(GameItem item)
    {
        // Reference comparison, so updates for any other item are ignored.
        if (_item != item) return;
        Refresh();
    }

    private void OnSelectTurretEvent(TurretType t)
    {
        if (selectedTag != null) selectedTag.SetActive(_item.Selected);
    }

    public void InitWithProfile(TurretItem item)
    {
        _item = item;
        // The rarity enum value is the index, so bgSprites needs one entry per rarity in enum
        // order.
        bg.sprite = bgSprites[(int)_item.rarity];
        icon.sprite = _item.displaySprite;
        icon.SetNativeSize();
        nameText.text = _item.name;
        Refresh();
    }

    public override void Init(ChestContentDetail detail)
    {
        // A count of zero hides the "x0" label, though its text is still set.
        countText.gameObject.SetActive(detail.count > 0);
        countText.text = "x" + detail.count;
        button.enabled = false;
        // Nulling these makes Refresh and the selection handler skip both tags for reward cards.
        selectedTag = null;
        fusionRedTag = null;
        var item = ItemManager.Instance.GetTurretItem(detail.itemId);
        InitWithProfile(item);
    }

    private void Refresh()
    {
        if (_item == null) return;
        fusionTip.text = $"{_item.fusionData.openStage}关开启合成";
        if (bar != null)
        {
            bar.gameObject.SetActive(_item.Unlocked);
            // At max level, zero is passed as the card requirement.
            bar.SetProcess(_item.Lv, _item.Amount, _item.IsMax ? 0 : _item.UpgradeConsume.cards);
        }

        // Legendary turrets stay masked until fusion is open; other rarities stay masked until
        // unlocked. The button below and Click follow the same split.
        if (lockMask != null) lockMask.SetActive(_item.rarity == TurretRarity.Legendary ? !_item.IsOpenFusion : !_item.Unlocked);
        // Shown for a card that is still locked while fusion is already open.
        if (halfLock != null) halfLock.SetActive(!_item.Unlocked && _item.IsOpenFusion);
        if (selectedTag != null) selectedTag.SetActive(_item.Selected);
        if (button != null) button.interactable = _item.rarity == TurretRarity.Legendary ? _item.IsOpenFusion : _item.Unlocked;
        if (maxLvTag != null) maxLvTag.SetActive(_item.IsMax);
        if (lvText != null) lvText.text = _item.Lv.ToString();
        if (fusionTip != null) fusionTip.gameObject.SetActive(_item.rarity == TurretRarity.Legendary && !_item.IsOpenFusion);
        if (fusionRedTag != null) fusionRedTag.SetActive(_item.IsCanFusion());
    }

    public void Click()
    {
        // Locked non-legendary cards ignore clicks. Legendary cards open the dialog regardless of
        // Unlocked.
        if (!_item.Unlocked && _item.rarity != TurretRarity.Legendary) return;
        DialogManager.Inst.ShowTurretInfoDialog(_item);
        GuideManager.inst.Guide();
    }

    public void Upgrade()
    {
        anim1.SetActive(true);
        // Timeline: wait 0.6 s, scale the level badge to 1.5 over 0.2 s, start anim2, then scale
        // back to 1 over 0.2 s. That is 1.0 s in total, running on unscaled time.
        DOTween.Sequence().AppendInterval(0.6f)
            .Append(lvText.transform.parent.DOScale(1.5f, 0.2f)
                    .OnComplete(() =>
                    {
                        anim2.SetActive(true);
                    }))
            .Append(lvText.transform.parent.DOScale(1f, 0.2f))
            .SetUpdate(true)
            .SetAutoKill(true);
    }
}
