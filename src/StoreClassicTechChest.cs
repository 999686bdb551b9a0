/*
 * Gem purchase button for the tech chest. It shows the price with group separators and, on click,
 * checks the gem balance, deducts the price, opens the chest through ChestManager and shows the
 * returned contents.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreClassicTechChest : MonoBehaviour {
    public Button getButton;
    public Text priceText;

    ChestItem _item;

    private void Start() {
        _item = ItemManager.Instance.Chests[ChestType.Tech];
        priceText.text = _item.price.ToString("N0");
        getButton.onClick.AddListener(GetButtonClick);
    }

    public void GetButtonClick() {
        SoundManager.PlayButton();
        // When gems are short, a tip is shown and the balance is left untouched.
        if(ItemManager.Gems < _item.price) {
            TipManager.GetInst().ShowTip("钻石不足！");
            return;
        }
        ItemManager.Gems -= _item.price;
        List<ChestContentDetail> items = ChestManager.inst.OpenChest(ChestType.Tech);
        DialogManager.Inst.ShowGetItemDialog(items);
    }
}
