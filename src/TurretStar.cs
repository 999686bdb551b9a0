/*
 * Pops up a level label at a turret's screen position. Show converts the turret's world position
 * into the parent's local space. It then rotates the label, raises it 100 units and scales it from
 * 0 to 1 over half a second. After a further half-second pause, the label hides itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TurretStar : MonoBehaviour
{
    public Text lvText;

    public void Show(Turret turret)
    {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(turret.transform.position);
        RectTransform rt = transform.parent as RectTransform;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, screenPoint, Camera.main, out Vector2 startPos);
        transform.localPosition = startPos;
        transform.localScale = 0 * Vector3.one;

        lvText.text = turret.TurretData.Lv.ToString();
        // Join runs the rotate, move and scale tweens together; AppendInterval adds the hold
        // before OnComplete.
        DOTween.Sequence().Join(transform.DOLocalRotate(new Vector3(0, 360, 0), 0.5f, RotateMode.FastBeyond360)).Join(transform.DOLocalMove(startPos + new Vector2(0, 100), 0.5f)).Join(transform.DOScale(Vector3.one, 0.5f)).AppendInterval(0.5f).OnComplete(() =>
        {
            gameObject.SetActive(false);
        }).SetAutoKill();
    }
}
