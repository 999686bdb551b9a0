/*
 * Widget for one card-section slot, matched to saved data by id. It re-reads its slot whenever it
 * is enabled and whenever ShopManager raises CardStoreRefreshEvent. After a completed video it
 * adds the card count to the turret, shows the received dialog and marks the slot taken.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreCardItem : MonoBehaviour {
    public int id;
    public Text titleText;
    public Image turretImage;
    public Text numText;
    public Button button;
    public GameObject soldOutTag;
    public GameObject videoTag;

    UCardStoreData _saved;
    TurretItem _item;

    private void OnEnable() {
        ShopManager.CardStoreRefreshEvent += Refresh;
        // Refresh needs ShopManager.share and a filled card list, because GetItemData returns null
        // for an unknown id.
        Refresh();
    }

    private void OnDisable() {
        ShopManager.CardStoreRefreshEvent -= Refresh;
    }

    void Start() {
        button.onClick.AddListener(Click);
    }

    void Refresh() {
        _saved = ShopManager.share.cardStoreSetting.GetItemData(id);
        _item = ItemManager.Instance.GetTurretItem(_saved.turretId);
        titleText.text = _item.displayName;
        turretImage.sprite = _item.icon;
        turretImage.SetNativeSize();
        numText.text = $"X{_saved.num}";
        // A taken slot stays disabled and tagged sold out until the next card refresh rebuilds the
        // list with isGet false.
        button.interactable = !_saved.isGet;
        soldOutTag.SetActive(_saved.isGet);
        videoTag.SetActive(!_saved.isGet);
    }

    void Click() {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("商店卡片区", () => {
            _item.Amount += _saved.num;
            DialogManager.Inst.ShowGetItemDialog(_item, _saved.num);
            _saved.isGet = true;
            Refresh();
        });
    }
}
