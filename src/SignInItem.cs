/*
 * One day slot in the sign-in dialog, refreshed on enable and on every SignInManager.SignInEvent.
 * It reads its day's saved item using the 1-based dayIndex and shows the icon, count and name. It
 * masks every day up to SignData.daySigned and highlights the day whose claim is pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInItem : MonoBehaviour
{
    public int dayIndex;
    public Image itemImage;
    public Text numText;
    public Text nameText;
    public GameObject mask;
    public GameObject selectedTag;

    private void OnEnable()
    {
        SignInManager.SignInEvent += Refresh;
        Refresh();
    }

    private void OnDisable()
    {
        SignInManager.SignInEvent -= Refresh;
    }

    void Refresh()
    {
        // dayIndex is 1-based, so day 1 reads items[0].
        var data = SignInManager.inst.SignData.items[dayIndex - 1];
        var item = ItemManager.Instance.GetItem(data.itemId);
        // If no item matches the saved id, nothing in the slot is updated.
        if (item)
        {
            if (itemImage != null)
            {
                itemImage.sprite = item.icon;
                itemImage.SetNativeSize();
            }

            if (numText != null)
            {
                // Chests show no count.
                numText.gameObject.SetActive(item.itemType != ItemType.Chest);
                numText.text = "X" + data.count.ToString("N0");
            }

            if (nameText != null)
            {
                nameText.text = item.displayName;
            }

            var daySigned = SignInManager.inst.SignData.daySigned;
            if (mask != null)
            {
                mask.SetActive(daySigned >= dayIndex);
            }

            if (selectedTag != null)
            {
                // Highlights the next day before today's claim (daySigned 3 with SignedTimes 0
                // marks day 4). After one claim, it highlights the signed day itself while the
                // video claim is still open.
                selectedTag.SetActive(
                    (daySigned + 1 == dayIndex && SignInManager.inst.SignedTimes == 0) ||
                    (daySigned == dayIndex && SignInManager.inst.SignedTimes == 1));
            }
        }
    }
}
