/*
 * Controls the tech button, refreshing about once per second of unscaled time. A game start also
 * forces a refresh on the next frame. It uses the same unlock rule as the hero and PVE buttons:
 * past the tech stage it opens; at it, it opens after the tech guide is finished or while a stage
 * is running. A tag appears when TechManager reports an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechButton : MonoBehaviour
{
    public GameObject tag;
    public Text unlockLabel;
    private Button _button;
    private float _timer = 1f;
    private GuideData _guideData;
    
    private void OnEnable()
    {
        GameManager.StartEvent += OnGameStart;
    }

    private void OnDisable()
    {
        GameManager.StartEvent -= OnGameStart;
    }
    
    private void OnGameStart()
    {
        // Forces the next Update to refresh instead of waiting out the interval.
        _timer = 1f;
    }
    
    void Start()
    {
        _guideData = GuideManager.inst.GetGuide(GuideType.Tech);
        _button = GetComponent<Button>();
        _button.onClick.AddListener(UIController.share.TechBtnClick);
        unlockLabel.text = $"{GameConfig.Instance.techStage}关解锁";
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
    /// Public so callers can refresh immediately after a change.
    /// </summary>
    public void Refresh()
    {
        var isOpen = IsOpen();
        _button.interactable = isOpen;
        unlockLabel.gameObject.SetActive(!isOpen);
        // The tag needs both the unlocked state and TechManager.HasEmpty.
        tag.SetActive(isOpen && TechManager.inst.HasEmpty());
    }
    
    private bool IsOpen()
    {
        // Example with techStage 8: best stage 9 opens; best stage 8 opens only after the guide or
        // during a running stage; best stage 7 stays locked.
        if (GameConfig.Instance.techStage < UserDataManager.BestStage)
        {
            return true;
        }
        
        if (GameConfig.Instance.techStage == UserDataManager.BestStage)
        {
            if (_guideData.Finished || StageModeController.inst.IsStart)
            {
                return true;
            }
        }

        return false;
    }
}
