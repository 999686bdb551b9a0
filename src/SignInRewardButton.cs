/*
 * Controls the sign-in button: it refreshes lock state and a reward tag about once per second of
 * unscaled time, and opens the sign-in dialog on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignInRewardButton : MonoBehaviour
{
    public GameObject tag;
    public Text unlockLabel;
    private Button _button;

    private float _timer = 0f;

    private void OnEnable()
    {
        // OnEnable runs before the first Update, so each enable refreshes on the next frame even
        // though the field starts at 0.
        _timer = 1f;
    }

    private void Start()
    {
        _button = GetComponent<Button>();

        unlockLabel.text = $"{GameConfig.Instance.signInStage}关解锁";
        tag.SetActive(false);
    }

    void Update()
    {
        // MoveTowards stops the timer at 1, so each reset to 0 waits about one second.
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if (_timer < 1f)
        {
            return;
        }

        _timer = 0f;

        _button.interactable = SignInManager.inst.Unlocked;
        unlockLabel.gameObject.SetActive(!SignInManager.inst.Unlocked);
        // The tag also reflects claimable online rewards, and it depends on neither this button's
        // unlocked state nor its interactability.
        tag.SetActive(SignInManager.inst.CanSignIn || 
                      (RewardManager.inst.CanGetOnlineReward() && 
                       RewardManager.inst.OnlineUnlocked));
    }

    public void Click()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowSignInDialog();
    }
}
