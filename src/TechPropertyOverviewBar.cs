using UnityEngine;
using UnityEngine.UI;

public class TechPropertyOverviewBar : MonoBehaviour
{
    public Text propertyNameText;
    public Text propertyValueText;
    public void Init(string techId,float val)
    {
        TechItem item = ItemManager.Instance.GetTechItem(techId);
        // Here kv means "percent", which is the inverse of its meaning in Technology. {0:0.##}
        // trims the value to at most two decimals, so 0.125 shows as "12.5%".
        bool kv = item.property != TechPropertyType.AutoBuyTime && item.property != TechPropertyType.AutoMergeTime;
        propertyNameText.text = item.description;
        var realValue = val * (kv ? 100f : 1f);
        propertyValueText.text = string.Format("{0:0.##}", realValue) + (kv ? "%" : "秒");
    }
}
