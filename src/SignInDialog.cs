/*
 * Daily sign-in dialog with a free claim and an ad-backed claim, driven by
 * SignInManager.inst.SignedTimes. That count is 0 before any claim today, 1 after the free claim
 * and 2 after the video claim. Update relabels and enables the video button from that count. It
 * also reveals the free button three seconds after the dialog opens, if nothing has been claimed.
 * Both click paths fetch the day's item from SignInManager.SignIn and either credit it or open it
 * as a chest. They then set SignedTimes and raise SignInManager.SignInEvent so the day slots
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInDialog : DialogBase
{
    public Button signBtn;
    public Button doubleBtn;
    public Text btnText;
    public GameObject videoTag;

    private float _timer;

    private void OnEnable()
    {
        base.OnEnable();

        // The free button starts hidden each time the dialog opens; Update shows it after the
        // delay.
        signBtn.gameObject.SetActive(false);
        _timer = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        base.Start();

        signBtn.onClick.AddListener(SignBtnClick);
        doubleBtn.onClick.AddListener(DoubleBtnClick);
    }

    // Update is called once per frame
    void Update()
    {
        var times = SignInManager.inst.SignedTimes;
        if (doubleBtn != null)
        {
            doubleBtn.interactable = times < 2;
        }
        
        if (btnText != null)
        {
            // Labels follow the claim count: a doubled reward before any claim, one more claim
            // after the free one, and finished after the video one.
            btnText.text = times == 0 ? "奖励X2" : (times == 1 ? "再领1次" : "已领取");
        }
        
        if (videoTag != null)
        {
            videoTag.SetActive(times < 2);
        }

        // Uses unscaled time, so the delay runs while timeScale is zero. The timer only counts
        // while nothing is claimed and the button is hidden.
        if (times == 0 && !signBtn.gameObject.activeInHierarchy)
        {
            _timer += Time.unscaledDeltaTime;
            if (_timer >= 3)
            {
                _timer = 0;
                signBtn.gameObject.SetActive(true);
            }
        }
    }

    void SignBtnClick()
    {
        SoundManager.PlayButton();
        var itemData = SignInManager.inst.SignIn();
        if (itemData != null)
        {
            var item = ItemManager.Instance.GetItem(itemData.itemId);
            if (item != null)
            {
                if (item.itemType != ItemType.Chest)
                {
                    DialogManager.Inst.ShowGetItemDialog(item, itemData.count);
                    item.Amount += itemData.count;
                }
                else
                {
                    DialogManager.Inst.OpenChest(itemData.itemId);
                }
            }
        }

        // The free claim always ends at 1, leaving the video button open for one more claim.
        SignInManager.inst.SignedTimes = 1;
        signBtn.gameObject.SetActive(false);
        
        SignInManager.SignInEvent();
    }
    
    void DoubleBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("签到x2", (() =>
        {
            var itemData = SignInManager.inst.SignIn();

            if (itemData != null)
            {
                // times is read before it is set to 2 below. At 0 the video claim pays double; at
                // 1 it pays once more. For a 100-coin day, watching first gives 200, while the
                // free claim then the video gives 100 + 100.
                var times = SignInManager.inst.SignedTimes;
                var item = ItemManager.Instance.GetItem(itemData.itemId);
                if (item != null)
                {
                    if (item.itemType != ItemType.Chest)
                    {
                        DialogManager.Inst.ShowGetItemDialog(item, (times == 0 ? 2 : 1) * itemData.count);
                        item.Amount += (times == 0 ? 2 : 1) * itemData.count;
                    }
                    else
                    {
                        // For chests, the doubling is a second opening, started from the first
                        // chest's completion callback.
                        DialogManager.Inst.OpenChest(itemData.itemId, () =>
                        {
                            if (times == 0)
                            {
                                DialogManager.Inst.OpenChest(itemData.itemId);
                            }
                        });
                    }
                }
            }
                
            // The video claim always ends the day's claims and hides the free button as well.
            SignInManager.inst.SignedTimes = 2;
            signBtn.gameObject.SetActive(false);
                
            SignInManager.SignInEvent();
        }));
    }

    public void CloseBtnClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }
}
