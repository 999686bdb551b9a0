/*
 * Shows one base property of a turret as a bar with its current and next-level values. Init stores
 * the item and slot index and refreshes. While enabled, the bar listens for item updates and
 * refreshes only for its own item.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretBasePropertyBar : MonoBehaviour
{
    public Text propertyName;
    public Image processImage;
    public Image nextProcessImage;
    public Text value;
    public Text nextValue;

    private TurretItem _item;
    private int _idx;
    
    /// <summary>
    /// Subscribing only while enabled means a hidden bar does not refresh, and it is not held by
    /// the static event.
    /// </summary>
    private void OnEnable()
    {
        GameItem.UpdateEvent += OnItemUpdate;
    }

    private void OnDisable()
    {
        GameItem.UpdateEvent -= OnItemUpdate;
    }

    private void OnItemUpdate(GameItem item)
    {
        if(_item != item)
            return;
        Refresh();
    }

    public void Refresh()
    {
        if (_item == null)
            return;
        // _idx picks the same slot in the current and next property lists.
        var cur = _item.CurrentBaseProperties[_idx];
        var next = _item.NextBaseProperties[_idx];
        propertyName.text = TurretItem.GetPropertyName(cur.type);
        value.text = Utils.ConvertToSymbol(cur.value,2);
        // The next value is shown only when it is higher, e.g. 100 rising to 120 shows +20.
        nextValue.gameObject.SetActive(cur.value != next.value && next.value > cur.value);
        nextValue.text = "+" + Utils.ConvertToSymbol(next.value - cur.value, 2);
        // Fill is the value over its maximum, e.g. 50 of 200 fills 0.25.
        processImage.fillAmount = cur.value / cur.maxValue;
        nextProcessImage.fillAmount = next.value / next.maxValue;
    }

    public void Init(TurretItem item, int idx)
    {
        _item = item;
        _idx = idx;
        Refresh();
    }
}
