/*
 * Renders one fire-support bonus row for a turret type. It compares the type's star total with the
 * bonus's star threshold and switches sprites and text colours between an inactive and an active
 * look.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireSupportPropertyCell : MonoBehaviour
{
    public Image bg;
    public Sprite[] bgSprites;
    public Image okImage;
    public Sprite[] okSprites;
    public Text conditionText;
    public Text propertyText;
    
    public void InitWithData(TurretType t, TurretFireSupport support)
    {
        // Reaching the threshold exactly counts as active, e.g. 3 stars against a threshold of 3;
        // sprite index 1 is the active look and 0 the inactive one.
        var active = TurretManager.GetStarCount(t) >= support.star;
        bg.sprite = bgSprites[active ? 1 : 0];
        okImage.sprite = okSprites[active ? 1 : 0];
        conditionText.color = active ? Color.green : Color.white;
        propertyText.color = active ? Color.green : Color.white;
        conditionText.text = $"总阶数达到{support.star}";
        // The percent format scales by 100 and keeps up to two decimals, so a value of 0.125
        // prints as 12.5%.
        propertyText.text = $"{TurretItem.GetPropertyName(support.property)}+{support.value:0.##%}";
    }
}
