/*
 * Shows a tip built from an inspector list of format templates, and on confirm closes with the
 * stored callback.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class AATipDialog : DialogBase
{
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<string> tips;

    public Text tipText;
    private System.Action _callFunc = null;

    public void ShowDialog(System.Action call, int idx, params object[] param)
    {
        if (idx >= tips.Count)
        {
            return;
        }

        // Typed backslash-n pairs in the template become real line breaks.
        tipText.text = string.Format(tips[idx], param).Replace("\\n", "\n");
        _callFunc = call;
    }

    public void ShowDialog(string text)
    {
        tipText.text = text.Replace("\\n", "\n");
    }

    public void ConfirmClick()
    {
        SoundManager.PlayButton();
        // Passes the callback stored by the indexed ShowDialog to CloseDialog.
        CloseDialog(_callFunc);
    }
}
