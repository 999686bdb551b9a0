/*
 * Base class for animated dialogs. Awake caches the Animator and the child named Dialog. Closing
 * sets the IsOpen parameter to false, and a coroutine waits for the Close state to finish before
 * it deactivates the object and runs the callback. Deactivating the object triggers OnDisable,
 * which notifies DialogManager and restores the child's scale.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogBase : PanelBase
{
    private Animator _animator;
    private Transform _dialog;
    
    protected void Awake()
    {
        _animator = GetComponent<Animator>();
        _dialog = transform.Find("Dialog");
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (DialogManager.Inst != null)
        {
            DialogManager.Inst.CloseDialog();
        }

        if (_dialog != null)
        {
            _dialog.localScale = Vector3.one;
        }

    }

    protected void Start()
    {
        transform.localPosition = new Vector3(0,0,0);
        transform.localScale = Vector3.one;
        
        // A zero sizeDelta makes the rect exactly the size of its anchor area.
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0,0);
    }

    /// <summary>
    /// 动画延迟关闭
    /// </summary>
    /// <param name="callFunc"></param>
    protected void CloseDialog(Action callFunc = null)
    {
        // The dialog is already closing or closed, so a repeat call is ignored; this prevents a
        // second coroutine and a second callback.
        if (_animator != null && !_animator.GetBool("IsOpen"))
            return;

        if (_animator != null)
        {            
            _animator.SetBool("IsOpen", false);

            StartCoroutine(DelayToClose(_animator, callFunc)); 
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator DelayToClose(Animator anim, Action callFunc)
    {
        var wantToClose = true;
        // Without a controller or a Close state there is nothing to wait for, so the object
        // deactivates in the same frame.
        if (anim.runtimeAnimatorController != null && anim.HasState(0, Animator.StringToHash("Close")))
        {
            while (!anim.GetCurrentAnimatorStateInfo(0).IsName("Close") || anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
            {
                // If IsOpen is set back to true during the animation, the close is abandoned: the
                // object stays active and the callback is dropped.
                wantToClose = !anim.GetBool("IsOpen");
                if (!wantToClose) break;
                yield return new WaitForEndOfFrame();
            }
        }

        if (wantToClose)
        {
            anim.gameObject.SetActive(false); 
            callFunc?.Invoke();
        } 
    }

    #region btn listener

    /// <summary>
    /// 对话框内点击不做处理
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// 对话框外点击关闭
    /// </summary>
    public void Close()
    {
        CloseDialog();
    }

    /// <summary>
    /// 右上角关闭按钮事件
    /// </summary>
    public void CloseBtnClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    #endregion
}
