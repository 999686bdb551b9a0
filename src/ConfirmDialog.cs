/*
 * Shows a confirmation message. Confirming plays a sound and closes through the animated path,
 * which runs the stored callback only after the dialog closes; cancelling closes without running
 * it.
 */
using System;
using UnityEngine.UI;

public class ConfirmDialog : DialogBase
{
    public Text tipText;

    private Action _callback;
    
    public void InitWithText(string text, Action callback)
    {
        tipText.text = text;
        _callback = callback;
    }

    public void CancelClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void ConfirmClick()
    {
        SoundManager.PlayButton();
        CloseDialog(_callback);
    }
}
