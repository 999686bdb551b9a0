/*
 * Fills one turret-type panel. Its items are sorted by rarity and each gets a card in a matching
 * slot, and the title sprite and name are set. Update then refreshes the star count at most once
 * per unscaled second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TurretCardContainer : MonoBehaviour
{
    public GameObject cardPrefab;
    public Image titleBg;
    public Sprite[] titleSprites;
    public Text titleText;
    public Transform cardParent;
    public Text starText;

    private TurretType _type;
    /// <summary>
    /// Starting at 1 makes the first Update refresh the stars immediately.
    /// </summary>
    private float _timer = 1;

    private void Update()
    {
        // MoveTowards caps the timer at 1, so each refresh waits one full second of real time.
        _timer = Mathf.MoveTowards(_timer, 1, Time.unscaledDeltaTime);
        if (_timer < 1) return;
        _timer = 0;
        starText.text = TurretManager.GetStarCount(_type).ToString();
    }

    public void InitWithType(TurretType t)
    {
        _type = t;
        var turrets = ItemManager.Instance.Turrets[t];
        // Sorts the returned list in place, in ascending rarity value.
        turrets.Sort((x, y) => x.rarity - y.rarity);
        for (int i = 0; i < turrets.Count; i++)
        {
            // cardParent must have at least as many children as turrets. Turret i goes into slot
            // i.
            var go = Instantiate(cardPrefab, cardParent.GetChild(i));
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponent<TurretCard>().InitWithProfile(turrets[i]);
        }

        // Types are offset by one, so type 1 uses the first sprite.
        titleBg.sprite = titleSprites[(int)t - 1];
        titleText.text = TurretManager.Instance.typeDatas.Find(x => x.type == t).displayName;
    }

    public void FireSupportBtnClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowFireSupportDialog(_type);
    }
}
