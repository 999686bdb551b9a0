/*
 * Shows one tip: fades in over 0.5 s, holds 1 s, fades out over 1 s, then deactivates itself, 2.5
 * s in all.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipText : MonoBehaviour
{
    public Text tipText;
    public CanvasGroup group;
    private Sequence _sequence;

    public void Show(string text)
    {
        tipText.text = text;
        group.alpha = 0;
        gameObject.SetActive(true);
        // Kills the previous tip's sequence, so its fade-out and completion cannot hide this one.
        _sequence?.Kill();
        var sequence = DOTween.Sequence();
        _sequence = sequence;
        var inTween = group.DOFade(1, 0.5f).SetUpdate(true);
        var outTween = group.DOFade(0, 1f).SetUpdate(true);
        // Both tweens and the sequence use unscaled time, so tips still play while a panel has
        // paused the game.
        sequence.Append(inTween).AppendInterval(1).Append(outTween).OnComplete(() => { gameObject.SetActive(false); })
            .SetAutoKill(true).SetUpdate(true);
    }
}
