using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage tag of the main HUD strip (previous, current and next stage). MainPanel creates,
/// moves and removes the tags; the tag itself only scales and destroys itself.
/// </summary>
public class LevelTag : MonoBehaviour
{
    public int levelId;
    public Text levelText;

    /// <summary>
    /// Records the stage and shows its number.
    /// </summary>
    public void InitWithLevel(int level)
    {
        levelId = level;
        levelText.text = level.ToString();
    }

    /// <summary>
    /// Grows to 1.5x, the scale of the current stage's tag.
    /// </summary>
    public void Enlarge()
    {
        transform.DOScale(1.5f, 0.5f);
    }

    /// <summary>
    /// Returns to normal size.
    /// </summary>
    public void Shrink()
    {
        transform.DOScale(1f, 0.5f);
    }

    /// <summary>
    /// Shrinks to nothing, then destroys the tag.
    /// </summary>
    public void Disappear()
    {
        transform.DOScale(0f, 0.5f).OnComplete(() => Destroy(gameObject));
    }
}
