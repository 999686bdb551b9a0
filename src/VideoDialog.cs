/*
 * A reusable rewarded-video prompt. InitDialog sets the texts, the ad event name and a callback,
 * and the button plays the ad and runs the callback only once the ad's completion callback fires.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoDialog : DialogBase
{
    public Text titleText;
    public Text descText;
    public Text btnText;

    private string _eventName;
    private Action _callback;

    public void InitDialog(string title, string desc, string btnStr, string eventName, Action callback)
    {
        titleText.text = title;
        descText.text = desc;
        btnText.text = btnStr;
        _eventName = eventName;
        _callback = callback;
    }

    public void VideoBtnClick()
    {
        AdManager.GetInstance().ShowVideo(_eventName, () =>
        {
            // The dialog closes before the callback runs, and a null callback is skipped.
            Close();
            _callback?.Invoke();
        });
    }
}
