/*
 * Controls the hero button, refreshing about once per second of unscaled time. Each refresh sets
 * its interactability and lock label from the best stage reached. It also shows a tag when the
 * hero can be upgraded.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroButton : MonoBehaviour
{
    public GameObject tag;
    public Text unlockLabel;
    private Button _button;
    private float _timer = 1f;
    private GuideData _guideData;
    
    private void Start()
    {
        _guideData = GuideManager.inst.GetGuide(GuideType.Hero);
        _button = GetComponent<Button>();
        _button.onClick.AddListener(UIController.share.HeroBtnClick);
        unlockLabel.text = $"{GameConfig.Instance.heroStage}关解锁";
        tag.SetActive(false);
    }
    
    void Update()
    {
        _timer += Time.unscaledDeltaTime;
        if (_timer < 1f)
        {
            return;
        }

        _timer = 0f;
        Refresh();
    }
    
    /// <summary>
    /// Public so other code can force an immediate refresh instead of waiting for the timer.
    /// </summary>
    public void Refresh()
    {
        var isOpen = IsOpen();
        _button.interactable = isOpen;
        unlockLabel.gameObject.SetActive(!isOpen);
        tag.SetActive(isOpen && HeroManager.inst.CanUpgrade());
    }
    
    private bool IsOpen()
    {
        // Example with heroStage 5: best stage 6 opens; best stage 5 opens only if the hero guide
        // is finished or a stage is running; best stage 4 stays locked.
        if (GameConfig.Instance.heroStage < UserDataManager.BestStage)
        {
            return true;
        }
        
        if (GameConfig.Instance.heroStage == UserDataManager.BestStage)
        {
            if (_guideData.Finished || StageModeController.inst.IsStart)
            {
                return true;
            }
        }

        return false;
    }
}
