/*
 * Updates the card-store countdown about once per real second, even while the game is paused, by
 * letting _timer climb back to 1 on unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreTurretCard : MonoBehaviour
{
    public Text cdText;

    private float _timer = 1;

    private void Update()
    {
        _timer = Mathf.MoveTowards(_timer, 1, Time.unscaledDeltaTime);
        if (_timer < 1)
        {
            return;
        }

        _timer = 0;

        cdText.text = TimeManager.ConvertSecondsToHms(ShopManager.share.CardStoreLeftTime);
    }
}
