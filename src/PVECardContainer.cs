using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists one turret type's cards and preselects the highest-rarity unlocked card for PvE.
/// </summary>
public class PVECardContainer : MonoBehaviour
{
    public Text titleText;
    public Transform cardParent;
    public GameObject cardPrefab;

    public void Init(TurretType t)
    {
        titleText.text = TurretManager.Instance.typeDatas.Find(x => x.type == t).displayName;

        var items = ItemManager.Instance.Turrets[t];
        // Sorts the shared turret list in place in ascending rarity, which also reorders it for
        // other users of that list.
        items.Sort((x, y) => x.rarity - y.rarity);

        // Walks backwards so the first unlocked card found is the highest rarity; if none is
        // unlocked the selection is left unchanged.
        for (var i = items.Count - 1; i >= 0; i--)
        {
            if (items[i].Unlocked)
            {
                UserDataManager.pveSelectedTurrets[t] = items[i].id;
                break;
            }
        }

        foreach (var s in items)
        {
            var item = Instantiate(cardPrefab, cardParent);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            item.transform.localRotation = Quaternion.identity;
            var card = item.GetComponent<PVETurretCard>();
            card.InitWithProfile(s);
        }
    }
}
