/*
 * Runs a guide overlay: it places a text dialog next to a world point, loops a finger animation at
 * a target, and changes the mask image's alpha. ShowTip stores the text that DialogPopIn types out
 * again. When typing ends, a two-second wait starts, after which the dialog slides up and hides.
 * Disabling the object hides the touch tip and stops a pending wait.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideMask : MonoBehaviour
{
    public enum DialogAlignment
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }
    
    public RectTransform guideDialog;
    public Text guideText;

    public Transform touchTip;
    public Transform finger;

    private Image _image;
    private Color originalColor;
    private string _content = "";

    void Awake()
    {
        _image = GetComponent<Image>();
        // Saves the image's starting color so FadeIn can restore it after FadeOut sets only the
        // alpha to zero.
        originalColor = _image.color;
    }

    private void OnDisable()
    {
        if (touchTip != null)
            touchTip.gameObject.SetActive(false);
        
        StopAllCoroutines();
    }

    public void ShowTip(string text, Vector3 worldPos, DialogAlignment alignment = DialogAlignment.LowerCenter, float dp = 50)
    {
        float dialogOffset = dp;
        float offsetX = 0;
        float offsetY = 0;
        // The pivot goes on the side of the dialog closest to the point, and the offset moves the
        // dialog dp units away in the chosen direction. For LowerCenter with dp 50, the
        // bottom-center pivot sits 50 units above the point.
        switch (alignment)
        {
            case DialogAlignment.UpperLeft:
                guideDialog.pivot = new Vector2(0, 1);
                offsetX = dialogOffset;
                offsetY = -dialogOffset;
                break;
            case DialogAlignment.UpperCenter:
                guideDialog.pivot = new Vector2(0.5f, 1);
                offsetY = -dialogOffset;
                break;
            case DialogAlignment.UpperRight:
                guideDialog.pivot = new Vector2(1, 1);
                offsetX = -dialogOffset;
                offsetY = -dialogOffset;
                break;
            case DialogAlignment.MiddleLeft:
                guideDialog.pivot = new Vector2(0, 0.5f);
                offsetX = dialogOffset;
                break;
            case DialogAlignment.MiddleCenter:
                guideDialog.pivot = new Vector2(0.5f, 0.5f);
                break;
            case DialogAlignment.MiddleRight:
                guideDialog.pivot = new Vector2(1, 0.5f);
                offsetX = -dialogOffset;
                break;
            case DialogAlignment.LowerLeft:
                guideDialog.pivot = new Vector2(0, 0);
                offsetX = dialogOffset;
                offsetY = dialogOffset;
                break;
            case DialogAlignment.LowerCenter:
                guideDialog.pivot = new Vector2(0.5f, 0);
                offsetY = dialogOffset;
                break;
            case DialogAlignment.LowerRight:
                guideDialog.pivot = new Vector2(1, 0);
                offsetX = -dialogOffset;
                offsetY = dialogOffset;
                break;
        }
        // The pivot is set even when the text is empty or null. In that case the dialog is only
        // hidden, and its position and the stored text are left as they were.
        if (string.IsNullOrEmpty(text))
        {
            ShowDialog(false);
            return;
        }
        ShowDialog(true);
        
        guideText.text = text;
        // Kept for DialogPopIn, which types it out again.
        _content = text;
        // Converts the world point into this object's local space, then adds the offset and uses
        // the result as the dialog's local position.
        Vector3 localPos = transform.InverseTransformPoint(worldPos);
        localPos.x += offsetX;
        localPos.y += offsetY;
        guideDialog.localPosition = localPos;
    }

    public void FadeOut()
    {
        Color color = originalColor;
        color.a = 0;
        _image.color = color;
    }

    public void FadeIn()
    {
        _image.color = originalColor;
    }

    public void ShowDialog(bool isShow)
    {
        guideDialog.gameObject.SetActive(isShow);
    }

    public void GuideClick(Transform target)
    {
        touchTip.DOKill();
        touchTip.gameObject.SetActive(true);

        touchTip.localPosition = transform.InverseTransformPoint(target.position);
        // Rewinding the finger first stops repeated calls from stacking offsets, and killing the
        // rewound loop stops it staying alive. SetUpdate(true) keeps the yoyo running while the
        // game is paused by time scale.
        finger.DORewind();
        finger.DOKill();
        // The finger moves between its current local position and (20, -10, 0) every 0.5 seconds;
        // a loop count of -1 means it repeats without end.
        finger.DOLocalMove(new Vector3(20, -10, 0), 0.5f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(true).SetAutoKill();
    }

    private void PopOutDialog()
    {
        // A coroutine cannot start on an inactive object, so the pop-out is skipped and the dialog
        // stays shown.
        if (!gameObject.activeInHierarchy)
            return;
        
        StartCoroutine(WaitDialogPopOut());
    }

    IEnumerator WaitDialogPopOut()
    {
        yield return new WaitForSeconds(2);
        // Slides the dialog 200 units up over 0.5 seconds and then hides it. The moved position
        // stays until the next ShowTip with text sets it again.
        guideDialog.DOBlendableLocalMoveBy(new Vector3(0, 200, 0), 0.5f).OnComplete(() =>
        {
            guideDialog.gameObject.SetActive(false);
        }).SetAutoKill();
    }

    public void DialogPopIn()
    {
        guideText.text = "";
        
        guideText.DOText(_content, 2f).OnComplete((PopOutDialog)).SetAutoKill();
    }

    public void SetArrow(Vector3 pos)
    {
        // Unlike GuideClick, pos is already a local position, and the finger tween is left
        // unchanged.
        touchTip.localPosition = pos;
        
        touchTip.gameObject.SetActive(true);
    }

    public void HideArrow()
    {
        touchTip.gameObject.SetActive(false);
    }
}
