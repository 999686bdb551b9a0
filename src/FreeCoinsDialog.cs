/*
 * Offers a coin reward of six times the current level's earning, recomputed each time the dialog
 * is enabled (earning 50 gives x300). The video button adds the coins only inside the CloseDialog
 * callback, and the close button adds nothing.
 */
using UnityEngine.UI;

public class FreeCoinsDialog : DialogBase
{
    public Text countText;

    private int _coinCnt;

    protected override void OnEnable()
    {
        base.OnEnable();
        _coinCnt = StageManager.CurrentLevelData.Earning * 6;
        countText.text = "x" + _coinCnt;
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void VideoBtnClick()
    {
        SoundManager.PlayButton();
        CloseDialog(() => ItemManager.Coins += _coinCnt);
    }
}
