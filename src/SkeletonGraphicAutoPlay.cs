/*
 * Restarts its starting animation each time it is enabled, raises OnAnimEnd on every Complete from
 * the animation state, and can deactivate its own GameObject once a non-looping animation
 * finishes. The Complete handler is added in OnEnable and removed in OnDisable, so repeated
 * enables don't add it twice.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

public class SkeletonGraphicAutoPlay : SkeletonGraphic
{
    public bool disableSelfOnEnd = true;
    public bool matchScreen;
    public UnityEvent OnAnimEnd;
    
    protected override void Start()
    {
        base.Start();

        if (matchScreen)
        {
            if (MainCanvas.share==null)
            {
                return;
            }

            var rectTransform = MainCanvas.share.GetComponent<RectTransform>();
            var rect = rectTransform.rect;
            // A canvas of 1080 by 1920 gives a scale of 1.5 on both axes.
            transform.localScale = new Vector3(1 * rect.width / 720, 1 * rect.height / 1280, 1);
        }
        
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        AnimationState.Complete += OnAnimComplete;
        Play();
    }

    protected override void OnDisable()
    {
        AnimationState.Complete -= OnAnimComplete;
        // Disabling only the component of a non-looping, self-disabling instance also deactivates
        // the whole GameObject.
        if (!startingLoop && disableSelfOnEnd)
        {
            gameObject.SetActive(false);
        }
        base.OnDisable();
    }

    public void SetActive(bool value)
    {
        // An already active object is restarted in place; otherwise activation runs OnEnable,
        // which plays from the start.
        if (value && gameObject.activeSelf)
        {
            Play();
        }
        else
        {
            gameObject.SetActive(value);
        }
    }
    
    public void Play()
    {
        // Clearing the track first makes a replay begin from the first frame.
        AnimationState.ClearTrack(0);
        AnimationState.SetAnimation(0, startingAnimation, startingLoop);
    }

    private void OnAnimComplete(TrackEntry trackEntry)
    {
        // For a looping animation Spine raises Complete at the end of every loop, so OnAnimEnd
        // fires each cycle.
        OnAnimEnd?.Invoke();
        if (!startingLoop && disableSelfOnEnd)
        {
            gameObject.SetActive(false);
        }
        
    }
}
