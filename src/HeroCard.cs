/*
 * Card that shows a hero's art, name, level and upgrade progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroCard : CardBase
{
    public Image heroImage;
    public Text nameText;
    public Text countText;
    
    public Text lvText;
    public CardProcessBar bar;

    private HeroItem _item;
    
    public void InitWithItem(HeroItem item)
    {
        _item = item;
        
        heroImage.sprite = item.displaySprite;
        heroImage.SetNativeSize();
        nameText.text = item.displayName;
        lvText.text = item.Lv.ToString();
        
        // At max level the bar gets a max of 0, which CardProcessBar shows as full without the
        // upgrade tag.
        bar.SetProcess(_item.Lv, _item.Amount, _item.IsMax ? 0 : _item.UpgradeCards);
    }
    
    public override void Init(ChestContentDetail detail)
    {
        var item = ItemManager.Instance.GetHeroItem(detail.itemId);

        InitWithItem(item);
        // The count label shows only when the count is positive.
        countText.gameObject.SetActive(detail.count > 0);
        countText.text = "x" + detail.count;
    }
}
