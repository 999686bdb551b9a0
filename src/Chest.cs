/*
 * Plays a chest-opening Spine animation and, after a short real-time delay, raises PopupEvent for
 * listeners. Start caches the animation state, so it must run before Popup is called. Spine events
 * fired during playback are only logged by name.
 */
using System;
using System.Collections;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Event = Spine.Event;
using Random = UnityEngine.Random;


public class Chest : MonoBehaviour
{
    public float delay = 0.1f;

    public Image image;
    public Action PopupEvent;

    [SpineAnimation]
    public string openAnimationName;

    [SpineEvent(dataField: "skeletonAnimation", fallbackToTextField: true)]  
    public string eventName;

    SkeletonGraphic _skeletonGraphic;

    AnimationState _spineAnimationState;

    Animator _animator;

    private void Start()
    {
        _skeletonGraphic = GetComponent<SkeletonGraphic>();
        _skeletonGraphic.timeScale = 1;
        _spineAnimationState = _skeletonGraphic.AnimationState;
        _spineAnimationState.Event += PopCardEvent;
    }

    public void Popup()
    {
        _spineAnimationState.SetAnimation(0, openAnimationName, false);
        StartCoroutine(DoPopupRoutine());
    }

    private IEnumerator DoPopupRoutine()
    {
        // This sums unscaled frame time, so a paused timeScale doesn't stall it. With delay 0.1 at
        // 60 fps, it waits about 6 frames before firing.
        for (float t = 0; t < delay; t += Time.unscaledDeltaTime)
            yield return new WaitForEndOfFrame();
        PopCardAnimEvent();
        yield return 0;
    }
    
    public void PopCardAnimEvent()
    {
        PopupEvent?.Invoke();
    }

    private void PopCardEvent(TrackEntry trackEntry, Event e)
    {
        Debug.Log(e.Data.Name);
    }

}
