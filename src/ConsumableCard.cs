/*
 * Card that shows a consumable item's icon, name and count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumableCard : CardBase
{
    public Image icon;
    public Text displayName;
    public Text countText;

    public void Init(ConsumableItem item, int count = 0)
    {
        icon.sprite = item.icon;
        icon.SetNativeSize();
        displayName.text = item.displayName;
        // The count defaults to 0, which still shows as x0.
        countText.text = "x" + count;
    }
    
    public override void Init(ChestContentDetail detail)
    {
        // A linear scan for the matching id; when nothing matches, the card keeps its previous
        // contents.
        foreach (var item in ItemManager.Instance.Consumables)
        {
            if (item.Value.id == detail.itemId)
            {
                Init(item.Value, detail.count);
                break;
            }
        }
    }
}
