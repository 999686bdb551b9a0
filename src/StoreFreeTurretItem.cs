/*
 * Shows one free-turret slot from the shop's saved free-store data and, after a rewarded video,
 * places a turret of that slot's level on an empty plate. It listens to ShopManager's refresh
 * event only while enabled, and it redraws the title, image and claimed state from the saved
 * record.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreFreeTurretItem : MonoBehaviour
{
    public int id;
    public Text titleText;
    public Image turretImage;
    public Button button;
    public GameObject soldOutTag;
    public GameObject videoTag;
    
    private UFreeStoreData _saved;
    
    private void OnEnable()
    {
        ShopManager.FreeTurretRefreshEvent += Refresh;
        Refresh();
    }

    private void OnDisable()
    {
        ShopManager.FreeTurretRefreshEvent -= Refresh;
    }

    private void Start()
    {
        button.onClick.AddListener(Click);
    }

    private void Refresh()
    {
        _saved = ShopManager.share.freeStoreSetting.GetItemData(id);
         
        if (_saved.type == TurretType.None)
        { 
            // With no fixed type, the sprite already on the image is kept and the title shows only
            // the level, which is Builder.Lv plus addLv.
            titleText.text = $"{ItemManager.Builder.Lv + _saved.addLv}级随机炮塔";
        }
        else
        {
            titleText.text = $"{ItemManager.Builder.Lv + _saved.addLv}级{TurretManager.Instance.typeDatas.Find(x => x.type == _saved.type).displayName}类炮塔";
            turretImage.sprite = ItemManager.selectedTurrets[_saved.type].displaySprite;
        }

        turretImage.SetNativeSize();
        button.interactable = !_saved.isGet;
        
        soldOutTag.SetActive(_saved.isGet);
        videoTag.SetActive(!_saved.isGet);
    }

    private void Click()
    {
        SoundManager.PlayButton();
        
        var plate = StageModeController.inst.GetEmptyPlate();
        // The empty plate is looked up before the video, so a full board never costs the player an
        // ad.
        if (!plate)
        {
            TipManager.GetInst().ShowTip("栏位已满，无法获取");
            return;
        }

        AdManager.GetInstance().ShowVideo("商店免费专区", () =>
        {
            var type = _saved.type;
            // A random type is rolled only once the video callback runs.
            if (_saved.type == TurretType.None)
            {
                type = ItemManager.Instance.GetRandomSelectedTurretType();
            }
            DialogManager.Inst.ShowGetTurretDialog(ItemManager.selectedTurrets[type].displaySprite, 
                ItemManager.Builder.Lv + _saved.addLv);
            GameManager.CreateTurretOnPlate(plate, type, ItemManager.Builder.Lv + _saved.addLv);
            
            // Marking the record as claimed and then refreshing disables the button and swaps the
            // video tag for the sold-out tag.
            _saved.isGet = true;
            this.Refresh();
        });
    }
}
