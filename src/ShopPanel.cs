/*
 * A shop screen that scrolls back to the top and hides the tech section below its unlock stage
 * each time it is shown. It refreshes the gem and parts counters about once per second of unscaled
 * time and can jump the scroll view to a given section.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopPanel : PanelBase {
    public static ShopPanel inst;

    public Text gemsText;
    public Text partsText;
    public StoreItem freeGemItem;
    public StoreFreeChest freeChest;
    public GameObject techStore;

    public ScrollRect view;
    public Transform contentParent;
    public RectTransform[] storeTransforms;

    private float _timer = 1;

    private void OnEnable() {
        base.OnEnable();
        view.verticalNormalizedPosition = 1;
        techStore.SetActive(UserDataManager.BestStage >= GameConfig.Instance.techStage);
    }

    private void Awake() {
        inst = this;
    }

    private void Update() {
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if(_timer < 1)
            return;

        _timer = 0f;
        gemsText.text = ItemManager.Gems.ToString();
        partsText.text = ItemManager.Units.ToString();
    }

    public void ReturnBtnClick() {
        SoundManager.PlayButtonClose();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns a section's anchored y, which is negative going down from the content top, into a
    /// vertical normalized position where 1 is the top. Example: content 3000 tall, view 1000,
    /// section at y = -500 gives 1 + (-500 / 2000) = 0.75. storeTransforms must be ordered by
    /// StoreType's integer values.
    /// </summary>
    public void ShowStore(StoreType storeType) {
        Rect viewRect = view.GetComponent<RectTransform>().rect;
        Rect contentRect = contentParent.GetComponent<RectTransform>().rect;
        Vector2 pos = storeTransforms[(int)storeType].anchoredPosition;
        float normalized = 1 + pos.y / (contentRect.height - viewRect.height);
        normalized = Mathf.Clamp01(normalized);
        view.verticalNormalizedPosition = normalized;
    }
}
