/*
 * Shows a newly gained turret: enabling turns on the effect, and Init sets the sprite at its
 * native size and the level with group separators, e.g. 1200 as "1,200".
 */
using UnityEngine;
using UnityEngine.UI;

public class GetTurretDialog : DialogBase
{
    public Image image;
    public Text lvText;
    public GameObject effect;

    protected override void OnEnable()
    {
        base.OnEnable();
        effect.SetActive(true);
    }

    public void Init(Sprite sp, int lv)
    {
        image.sprite = sp;
        image.SetNativeSize();
        lvText.text = lv.ToString("N0");
    }
}
