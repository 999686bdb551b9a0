/*
 * One line of the property overview: it looks up the tech by id and shows its description with the
 * given value, in seconds for the two auto-time properties and as a percentage for all others.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechPropertyOverviewBar : MonoBehaviour
{
    public Text propertyNameText;
    public Text propertyValueText;
    public void Init(string techId,float val)
    {
        TechItem item = ItemManager.Instance.GetTechItem(techId);
        // {0:0.##} trims the value to at most two decimals, so 0.125 shows as "12.5%".
        bool isPercent = item.property != TechPropertyType.AutoBuyTime && item.property != TechPropertyType.AutoMergeTime;
        propertyNameText.text = item.description;
        var realValue = val * (isPercent ? 100f : 1f);
        propertyValueText.text = string.Format("{0:0.##}", realValue) + (isPercent ? "%" : "秒");
    }
}
