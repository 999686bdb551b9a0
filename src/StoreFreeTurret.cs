/*
 * Shows the free section's countdown, updating it about once per second of unscaled time from
 * ShopManager.FreeStoreLeftTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreFreeTurret : MonoBehaviour {
    public Text cdText;

    private float _timer = 1;

    private void Update() {
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if(_timer < 1)
            return;

        _timer = 0;
        cdText.text = TimeManager.ConvertSecondsToHms(ShopManager.share.FreeStoreLeftTime);
    }
}
