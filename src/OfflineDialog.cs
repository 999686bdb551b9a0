/*
 * Pays out offline earnings: InitWithCoinNum stores the amount and shows it abbreviated. Closing
 * adds it once, while a completed video adds three times it instead, e.g. 500 becomes 1500.
 */
using UnityEngine.UI;

public class OfflineDialog : DialogBase
{
    public Text coinText;

    private int _coins;

    public void InitWithCoinNum(int num)
    {
        _coins = num;
        coinText.text = Utils.ConvertToSymbol(_coins, 2);
    }

    public void VideoBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("离线收益x3",()=>{ItemManager.Coins += 3*_coins;CloseDialog();});
    }

    public void Close()
    {
        SoundManager.PlayButtonClose();
        ItemManager.Coins += _coins;
        CloseDialog();
    }
}
