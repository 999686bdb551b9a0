/*
 * Confirmation dialog for buying a tech page: InitWithData binds the page and shows its gem cost,
 * and confirm closes the dialog, recomputes the cost, and only with enough gems deducts it,
 * unlocks the page and calls PageDataUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechUnlockPageDialog : DialogBase
{
    public Text tipText;
    private UTechPageData _pageData;

    public void InitWithData(UTechPageData data)
    {
        int costs = TechManager.inst.GetUnlockPageCosts(data.id);
        _pageData = data;
        tipText.text = "确认花费<color=#00ff00>" + costs + "</color>钻石购买新的符文页么？";
    }

    public void CancelBtnClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void ConfirmBtnClick()
    {
        SoundManager.PlayButton();
        Close();
        int costs = TechManager.inst.GetUnlockPageCosts(_pageData.id);
        if (_pageData == null || ItemManager.Gems < costs)
        {
            print("no more Gems!");
            return;
        }

        ItemManager.Gems -= costs;
        _pageData.unlocked = true;
        TechManager.inst.PageDataUpdate();
    }
}
