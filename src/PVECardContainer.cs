/*
 * Builds a titled row of cards for one turret type. It sorts that type's items by ascending
 * rarity, stores the highest-rarity unlocked item as the PVE selection for the type, and then
 * creates a PVETurretCard for every item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PVECardContainer : MonoBehaviour
{
    public Text titleText;
    public Transform cardParent;
    public GameObject cardPrefab;

    public void Init(TurretType type)
    {
        titleText.text = TurretManager.Instance.typeDatas.Find(x => x.type == type).displayName;

        var items = ItemManager.Instance.Turrets[type];
        // Sort reorders the list held in ItemManager in place, so other readers of Turrets[type]
        // see the new order.
        items.Sort((x, y) => x.rarity - y.rarity);

        // Scanning from the end finds the unlocked item with the highest rarity. If no item is
        // unlocked, the stored selection for this type is left as it was.
        for (var i = items.Count - 1; i >= 0; i--)
        {
            if (items[i].Unlocked)
            {
                UserDataManager.pveSelectedTurrets[type] = items[i].id;
                break;
            }
        }

        foreach (var turretItem in items)
        {
            var go = Instantiate(cardPrefab, cardParent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            var card = go.GetComponent<PVETurretCard>();
            card.InitWithProfile(turretItem);
        }
    }
}
