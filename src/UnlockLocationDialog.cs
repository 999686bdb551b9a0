/*
 * Offers one extra merge slot in exchange for watching a rewarded video, with a configured gem
 * bonus shown in the tip text and paid out afterward.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockLocationDialog : DialogBase
{
    public Text tipText;

    void Start()
    {
        base.Start();
        tipText.text = string.Format("立即开启，额外赠送<color=#ffff00>{0}</color>钻", GameConfig.Instance.unlockLocationBonus);
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void VideoClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("开启合成位置", () =>
        {
            // Runs only when the ad callback fires. The level and ad counter are raised at once,
            // and the gems are granted after the dialog has finished closing.
            ItemManager.Location.Lv++;
            UserDataManager.AdUnlockLocationCnt += 1;
            CloseDialog(() =>
            {
                ItemManager.Gems += GameConfig.Instance.unlockLocationBonus;
                DialogManager.Inst.ShowGetItemDialog(ItemManager.GemItem, GameConfig.Instance.unlockLocationBonus);
            });
        });
    }
}
