/*
 * Offers a turret at the builder's level plus addLv in return for a video. Enabling picks a random
 * selected turret and shows its name, sprite and the boosted level, and the video callback closes
 * the dialog and places that turret.
 */
using UnityEngine;
using UnityEngine.UI;

public class HigherTurretDialog : DialogBase
{
    public Text lvText;
    public Text lvText2;
    public Text nameText;
    public Image turretImage;
    public int addLv = 5;

    private TurretItem _item;

    protected override void OnEnable()
    {
        base.OnEnable();
        lvText.text = string.Format("{0}级", ItemManager.Builder.Lv + addLv);
        lvText2.text = string.Format("Lv.{0}", ItemManager.Builder.Lv + addLv);
        // A new random turret is chosen on each enable, so reopening can offer a different one.
        _item = ItemManager.Instance.GetRandomSelectedTurretItem();
        nameText.text = _item.displayName;
        turretImage.sprite = _item.displaySprite;
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void VideoBtnClick()
    {
        SoundManager.PlayButton();
        // The level is read again when the reward runs, e.g. builder level 7 with addLv 5 places a
        // level 12 turret on an empty plate.
        AdManager.GetInstance().ShowVideo("更高级炮塔", () => { CloseDialog(() => {
            GameManager.CreateTurretOnPlate(StageModeController.inst.GetEmptyPlate(), _item.type, ItemManager.Builder.Lv + addLv);
        }); });
    }
}
