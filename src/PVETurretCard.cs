/*
 * Shows one turret for PVE selection, with its art, rarity background, PVE starting level, power,
 * lock mask and selected tag. While enabled, the card redraws on updates to its own item and on
 * turret selection events. A selection is stored per turret type in
 * UserDataManager.pveSelectedTurrets, and a card shows the tag when its type's entry holds its id.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PVETurretCard : MonoBehaviour
{

    public Image bg;
    public Sprite[] bgSprites;
    public Image icon;
    public Text nameText;
    public Text lvText;
    
    public GameObject lockMask;
    public GameObject selectedTag;

    public Button button;
    public Text powerText;

    private TurretItem _item;

	void OnEnable ()
	{
	    GameItem.UpdateEvent += OnItemUpdate;
	    PVESelectedTurrets.SelectTurretEvent += OnSelectTurretEvent;
        Refresh();
    }

    private void OnDisable()
	{
        GameItem.UpdateEvent -= OnItemUpdate;
        PVESelectedTurrets.SelectTurretEvent -= OnSelectTurretEvent;
    }

    void OnItemUpdate(GameItem item)
	{
	    // Reference comparison, so updates for other items are ignored.
	    if (_item != item)
	    {
	        return;
	    }

	    Refresh();
    }

    void OnSelectTurretEvent(TurretType type)
    {
        if (selectedTag != null)
        {
            selectedTag.SetActive(UserDataManager.pveSelectedTurrets[_item.type] == _item.id);
        }
    }
    
    public void InitWithProfile(TurretItem item)
    {
        _item = item;
        bg.sprite = bgSprites[(int) _item.rarity];
        icon.sprite = _item.displaySprite;
        icon.SetNativeSize();
        nameText.text = _item.name;
        // The level shown, and the level used for power, is the PVE start level for the rarity.
        int startLv = PVEConfig.Instance.turretStartLvs.Find(x => x.rarity == _item.rarity).lv;
        lvText.text = startLv.ToString();
        powerText.text = _item.GetBaseCombatPower(startLv).ToString();
        Refresh();
	}
    
    private void Refresh()
    {
        if (_item == null)
        {
            return;
        }

        if (lockMask != null)
        {
            lockMask.SetActive(!_item.Unlocked);
        }

        if (selectedTag != null)
	    {
	        selectedTag.SetActive(UserDataManager.pveSelectedTurrets[_item.type] == _item.id);
	    }

        if (button != null)
	    {
	        button.interactable = _item.Unlocked;
	    }
    }

	public void Click()
	{
	    // Locked turrets cannot be chosen; Refresh also makes their button non-interactable.
	    if (!_item.Unlocked)
	    {
	        return;
	    }

        UserDataManager.pveSelectedTurrets[_item.type] = _item.id;
    }
}
