/*
 * A toggle whose handle slides between two anchors. Init sets the state and jumps the handle
 * without raising the event. Click flips the state, raises onValueChanged with the new value and
 * tweens the handle.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingSwitch : MonoBehaviour
{
    /// <summary>
    /// A concrete subclass lets the bool event be serialized and wired in the Inspector.
    /// </summary>
    [Serializable]
    public class SettingSwitchEvent: UnityEvent<bool>{};
    
    public Image bgImage;
    public Sprite onBgSprite;
    public Sprite offBgSprite;
    public Transform on;
    public Transform off;
    public Transform switchTag;
    public bool IsOn { get; set; }
    public SettingSwitchEvent onValueChanged;
    
    public void Init(bool isOn)
    {
        IsOn = isOn;
        // When the switch is off the handle sits at the on anchor, and when it is on it sits at
        // the off anchor.
        switchTag.position = !IsOn ? on.position : off.position;
    }

    public void Click()
    {
        IsOn = !IsOn;
        onValueChanged?.Invoke(IsOn);
        // The 0.2 s tween uses unscaled time, so it plays even while the game is paused.
        switchTag.DOMove(IsOn ? off.position : on.position, 0.2f).SetUpdate(true).SetAutoKill(true);
    }
}
