/*
 * Card for one tech item in the bag, with two modes. The four-argument Init shows an owned item at
 * a level with its value and count, and enables clicking and dragging. The one-argument Init shows
 * a locked item greyed by the mask with its value range from first to last level, and every
 * handler then returns early. Dragging creates a floating copy of the icon on the nearest parent
 * Canvas, which follows the pointer until the drag ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Technology : MonoBehaviour
{
    public Image icon;
    public Image lvIcon;
    public Text nameText;
    public Text propertyDesText;
    public Text propertyValueText;
    public Text numText;
    public GameObject mask;

    private Image _dragIcon;
    private TechItem _item;
    private bool _locked;

    public TechItem ItemData { get { return _item; } }
    public int Lv { get; set; }

    public void Init(TechItem item, int lv, int num)
    {
        _item = item;
        _locked = false;
        mask.SetActive(false);
        Lv = lv;
        icon.sprite = item.icon;
        icon.SetNativeSize();
        lvIcon.sprite = TechManager.inst.techLvIcons[item.group][lv];
        lvIcon.SetNativeSize();
        nameText.text = item.displayName;
        propertyDesText.text = item.description;
        bool inSeconds = (ItemData.property == TechPropertyType.AutoBuyTime || ItemData.property == TechPropertyType.AutoMergeTime);
        // lvDatas is read at lv - 1, so level 1 uses the first entry; a value of 0.05 shows as 5%,
        // and a time value shows as raw seconds.
        float realValue = ItemData.lvDatas[lv - 1].propertyValue * (inSeconds ? 1 : 100);
        propertyValueText.text = $"{realValue}" + (inSeconds ? "秒" : "%");
        numText.text = num.ToString();
    }

    public void Init(TechItem item)
    {
        _item = item;
        _locked = true;
        mask.SetActive(true);
        numText.gameObject.SetActive(false);
        lvIcon.gameObject.SetActive(false);
        nameText.text = item.displayName;
        icon.sprite = item.icon;
        icon.SetNativeSize();
        propertyDesText.text = item.description;
        bool inSeconds = (ItemData.property == TechPropertyType.AutoBuyTime || ItemData.property == TechPropertyType.AutoMergeTime);
        string unit = inSeconds ? "秒" : "%";
        float firstLvValue = ItemData.lvDatas[0].propertyValue * (inSeconds ? 1 : 100);
        // Range from the first entry to the one at maxLv - 1, shown as e.g. "5% - 20%".
        float maxLvValue = ItemData.lvDatas[_item.maxLv - 1].propertyValue * (inSeconds ? 1 : 100);
        propertyValueText.text = $"{firstLvValue}{unit} - {maxLvValue}{unit}";
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        if (_locked)
        {
            return;
        }

        Canvas canvas = Utils.FindInParents<Canvas>(gameObject);
        if (canvas == null)
        {
            return;
        }

        _dragIcon = Instantiate(icon);
        _dragIcon.transform.SetParent(canvas.transform, false);
        _dragIcon.transform.SetAsLastSibling();
        // Turning off raycast blocking lets pointer events reach whatever lies under the dragged
        // copy.
        _dragIcon.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;

        Canvas dragCanvas = _dragIcon.gameObject.GetComponent<Canvas>();
        if (dragCanvas == null)
        {
            dragCanvas = _dragIcon.gameObject.AddComponent<Canvas>();
        }
        // Its own Canvas with a sorting override at order 3 draws the copy above the rest of its
        // canvas.
        dragCanvas.overrideSorting = true;
        dragCanvas.sortingOrder = 3;

        SetDraggedPosition(eventData as PointerEventData);
    }

    public void OnDrag(BaseEventData data)
    {
        if (_locked)
            return;

        if (_dragIcon != null)
        {
            SetDraggedPosition(data as PointerEventData);
        }
    }

    public void OnDragEnd(BaseEventData data)
    {
        if (_locked)
        {
            return;
        }

        if (_dragIcon != null)
        {
            Destroy(_dragIcon.gameObject);
            // Cleared so a later OnDrag without a new begin does nothing.
            _dragIcon = null;
        }
    }

    public void OnClick()
    {
        if (_locked)
        {
            return;
        }

        TechPanel.inst.OpenUpgradeDialog(_item, Lv);
    }

    private void SetDraggedPosition(PointerEventData eventData)
    {
        if (_locked)
        {
            return;
        }

        RectTransform rt = _dragIcon.GetComponent<RectTransform>();

        // Converts the screen point to a world point on the copy's plane using the press camera;
        // if that fails, the copy stays where it is.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out var globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }
}
