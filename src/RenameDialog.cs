/*
 * Edits a name and hands it to a callback. An unchanged name is rejected with a tip. With the ad
 * flag the callback and close run only after a completed video, and otherwise they run at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RenameDialog : DialogBase
{
    public InputField inputField;
    public GameObject videoTag;

    private string _originalText;
    private bool _isAd;
    private Action<string> _callback;

    public void InitDialog(string originalText, bool isAd, Action<string> callback)
    {
        _originalText = originalText;
        _isAd = isAd;
        _callback = callback;
        inputField.text = originalText;
        videoTag.SetActive(isAd);
    }

    public void ConfirmBtnClick()
    {
        SoundManager.PlayButton();
        // Comparison is exact and case-sensitive; on rejection neither the callback nor Close
        // runs.
        if (_originalText.Equals(inputField.text))
        {
            TipManager.GetInst().ShowTip("请输入与当前不同的名字！");
            return;
        }
        if (_isAd)
        {
            AdManager.GetInstance().ShowVideo("改名", () =>
            {
                // The field is read when the video completes, so edits made while it plays are the
                // ones passed on.
                _callback?.Invoke(inputField.text);
                Close();
            });
            return;
        }
        _callback?.Invoke(inputField.text);
        Close();
    }

}
