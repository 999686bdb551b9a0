/*
 * Shows one extra turret property as an icon with its unlock level. The icon is grey until the
 * given level reaches it. A click shows a description toast that hides again after one second.
 */
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a property type with its normal and grey icons.
/// </summary>
[System.Serializable]
public class TurretPropertyIcon
{
    [HorizontalGroup]
    [HideLabel]
    public TurretPropertyType type;
    [HorizontalGroup]
    [HideLabel]
    public Sprite icon;
    [HorizontalGroup]
    [HideLabel]
    public Sprite grayIcon;
}

public class TurretExtraPropertyBar : MonoBehaviour
{
    [InlineProperty]
    public List<TurretPropertyIcon> iconList;
    public Image propertyIcon;
    public Text lvText;
    public GameObject descToast;
    public Text descText;

    /// <summary>
    /// Hiding the toast here also clears it when the bar is disabled mid-display.
    /// </summary>
    private void OnDisable()
    {
        if (descToast != null)
        {
            descToast.SetActive(false);
        }
    }

    public void Init(TurretExtraProperty property, int lv)
    {
        // If no icon is listed for the type, the sprite is left unchanged.
        var icon = iconList.Find(x => x.type == property.type);
        if (icon != null)
        {
            // Greyed while the unlock level is above lv, e.g. unlock 10 at level 8 is grey.
            propertyIcon.sprite = property.unlockLv <= lv ? icon.icon : icon.grayIcon;
            propertyIcon.SetNativeSize();
        }
        lvText.text = property.unlockLv.ToString();
        // The cast truncates, so 0.125 shows as 12%.
        var percent = (int)(property.value * 100);
        descText.text = TurretItem.GetPropertyName(property.type) + "+" + percent + "%";
    }

    public void Click()
    {
        descToast.SetActive(true);
        // After one second of unscaled time the sequence calls OnDisable directly to hide the
        // toast.
        DOTween.Sequence().AppendInterval(1f).OnComplete(OnDisable).SetUpdate(true).SetAutoKill(true);
    }
}
