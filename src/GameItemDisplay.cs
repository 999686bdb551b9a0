/*
 * Fills a UI slot with an item's icon, count and name, plus a level badge for Technology items.
 * The GameItemCount overload passes its fields to the main Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameItemDisplay : MonoBehaviour
{
    public Image itemImage;
    public Image lvImage;
    public Text countText;
    public Text nameText;

    public void Init(GameItem item, int count, int lv = 0)
    {
        itemImage.sprite = item.icon;
        itemImage.SetNativeSize();
        countText.text = "X" + Utils.ConvertToSymbol(count, 2);
        nameText.text = item.displayName;
        // lvImage is optional; without it the level argument is ignored.
        if (lvImage != null)
        {
            if (item.itemType == ItemType.Technology)
            {
                lvImage.gameObject.SetActive(true);
                // A Technology item is assumed to be a TechItem; a mismatch makes techItem null and
                // the next line throws.
                TechItem techItem = item as TechItem;
                // lv indexes the icon array for the item's group, so it must lie within that
                // array's length.
                lvImage.sprite = TechManager.inst.techLvIcons[techItem.group][lv];
                lvImage.SetNativeSize();
            }
            else
            {
                lvImage.gameObject.SetActive(false);
            }
        }
    }

    public void Init(GameItemCount ic)
    {
        Init(ic.item, ic.count, ic.lv);
    }
}
