/*
 * Positions, styles and animates one pooled floating damage number above a target, then returns
 * itself to the pool owned by MainCanvas. ShowDamage converts the target's world position into a
 * local point under the text's parent and sets colour, size and outline according to crit and
 * turret type. It then starts a rise tween alongside a scale sequence. When the sequence finishes,
 * Recycle hands the object back through MainCanvas.share.RecycleText, which deactivates it for
 * reuse.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DamageText : MonoBehaviour
{
    public Text damageText;
    public Outline outline;
    public List<Color> colorList;

    public void Recycle()
    {
        MainCanvas.share.RecycleText(this);
    }

    public void ShowDamage(Transform target, double damage, bool isCrit, TurretType turretType)
    {
        if (target == null)
        {
            return;
        }
        var textTransform = transform;
        var pos = Camera.main.WorldToScreenPoint(target.position);
        // Passing the parent RectTransform makes localPos relative to that parent, which is the
        // space localPosition uses on the next line.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(textTransform.parent as RectTransform, pos, Camera.main, out Vector2 localPos);
        textTransform.localPosition = localPos;
        // Starting at zero scale lets the sequence below pop the text in from nothing.
        textTransform.localScale = 0 * Vector3.one;
        outline.effectColor = new Color(isCrit ? 1 : 0, 0, 0, 0.5f);
        damageText.fontSize = isCrit ? 30 : 25;
        damageText.fontStyle = isCrit ? FontStyle.Italic : FontStyle.Normal;
        // Crits are always white; otherwise the turret type's numeric value is clamped to 0..4, so
        // colorList needs at least five entries, and a value of 7 would use entry 4.
        damageText.color = isCrit ? Color.white : colorList[Mathf.Clamp((int) turretType, 0, 4)];
        damageText.text = Utils.ConvertToSymbol(damage, 2);
        
        // Blendable move runs in parallel with the scale sequence: crits rise 120 units, others
        // 100, over 0.5 s.
        textTransform.DOBlendableLocalMoveBy(new Vector3(0, isCrit ? 120 : 100, 0), 0.5f);
        DG.Tweening.Sequence seq = DOTween.Sequence();
        var s0 = textTransform.DOScale(2.5f, 0.2f).SetEase(Ease.Linear);
        var s1 = textTransform.DOScale(1f, 0.1f).SetEase(Ease.Linear);
        var s2 = textTransform.DOScale(1.5f, 0.1f).SetEase(Ease.Linear);
        var s3 = textTransform.DOScale(1f, 0.1f).SetEase(Ease.Linear);
        // Scale goes 0→2.5 (0.2 s), →1, →1.5, →1 (0.1 s each), then waits 0.1 s, so recycling
        // happens about 0.6 s after the call.
        seq.Append(s0).Append(s1).Append(s2).Append(s3).AppendInterval(0.1f).OnComplete(Recycle).SetAutoKill(true);
        gameObject.SetActive(true);
        // Making it the last sibling draws this number over earlier ones under the same parent.
        transform.SetAsLastSibling();
    }
}
