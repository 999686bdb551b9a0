/*
 * Rename dialog for a tech page: InitWithData binds the page and prefills its name, and confirm
 * closes the dialog, then applies a non-empty name and calls PageDataUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechPageRenameDialog : DialogBase
{
    public InputField inputField;
    private UTechPageData _pageData;

    public void InitWithData(UTechPageData data)
    {
        _pageData = data;
        inputField.text = _pageData.name;
    }


    public void CancelBtnClick()
    {
        SoundManager.PlayButton();
        Close();
    }

    public void ConfirmBtnClick()
    {
        SoundManager.PlayButton();
        Close();
        if (_pageData == null || inputField.text.Length == 0)
        {
            return;
        }

        _pageData.name = inputField.text;
        TechManager.inst.PageDataUpdate();
    }
}
