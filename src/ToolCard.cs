/*
 * Card for a tool item that stays in sync with it: while enabled it listens to
 * GameItem.UpdateEvent and redraws when its own item changes. One of the Init overloads fills it,
 * or Start fills it from the inspector type if no Init ran first. Click opens the tool dialog for
 * the type, and Upgrade plays a short level-up animation.
 */
using DG.Tweening;
using Spine;
using UnityEngine;
using UnityEngine.UI;

public class ToolCard : CardBase
{
    public ToolItemType type;
    public Image icon;
    public Text nameText;
    public Text countText;

    public Text lvText;
    public GameObject maxLvTag;
    public CardProcessBar bar;

    public SkeletonGraphicAutoPlay anim1;

    private ToolItem _item;

    private void OnEnable()
    {
        GameItem.UpdateEvent += OnItemUpdate;
        // OnEnable runs before Start, so on a fresh card this Refresh does nothing until an item
        // is set.
        Refresh();
    }

    private void OnDisable()
    {
        GameItem.UpdateEvent -= OnItemUpdate;
    }

    private void OnItemUpdate(GameItem item)
    {
        if (_item != item) return;
        Refresh();
    }

    private void Start()
    {
        // A card placed in the inspector with no Init call loads its item from the type field.
        if (_item == null) Init(type);
    }

    public void Init(ToolItemType t, int count = 0)
    {
        type = t;
        Init(ItemManager.Instance.Tools[t], count);
    }
    
    public void Init(ToolItem item, int count)
    {
        _item = item;
        icon.sprite = _item.icon;
        icon.SetNativeSize();
        nameText.text = _item.displayName;
        
        // The count label shows only when the count is positive.
        countText.gameObject.SetActive(count > 0);
        countText.text = "x" + count;
        
        Refresh();
    }
    
    public override void Init(ChestContentDetail detail)
    {
        foreach (var item in ItemManager.Instance.Tools)
        {
            if (item.Value.id == detail.itemId)
            {
                Init(item.Value, detail.count);
                break;
            }
        }
    }

    private void Refresh()
    {
        if (_item)
        {
            // At max level the bar gets a max of 0, which shows as full with no upgrade tag.
            bar.SetProcess(_item.Lv, _item.Amount, _item.IsMax ? 0 : _item.upgradeCards);
            if (lvText != null) 
                lvText.text = _item.Lv.ToString();
            
            if (maxLvTag != null)
                maxLvTag.SetActive(_item.IsMax);
        }
    }

    public void Click()
    {
        DialogManager.Inst.ShowToolDialog(type);
        GuideManager.inst.Guide();
    }

    public void Upgrade()
    {
        anim1.SetActive(true);
        // Waits 0.6 seconds, grows the level label's parent to 1.5 in 0.2 seconds, calls the
        // item's Refresh at that peak, then shrinks back in 0.2 seconds. SetUpdate(true) runs this
        // on unscaled time, so it plays even while timeScale is 0.
        DOTween.Sequence().AppendInterval(0.6f)
            .Append(lvText.transform.parent.DOScale(1.5f, 0.2f).OnComplete(_item.Refresh))
            .Append(lvText.transform.parent.DOScale(1, 0.2f))
            .SetAutoKill()
            .SetUpdate(true);
    }
}
