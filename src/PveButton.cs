/*
 * Controls the PVE button, refreshing about once per second of unscaled time. A game start also
 * forces a refresh on the next frame. Unlocking follows the configured PVE stage, the PVE guide
 * and whether a stage is running. A red tag marks remaining PVE attempts.
 */
using UnityEngine;
using UnityEngine.UI;

public class PveButton : MonoBehaviour
{
    public GameObject redTag;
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
        // Setting the timer to 1 makes the next Update refresh at once instead of waiting out the
        // second.
        _timer = 1f;
    }

    private void Start()
    {
        _guideData = GuideManager.inst.GetGuide(GuideType.PVE);
        _button = GetComponent<Button>();
        _button.onClick.AddListener(UIController.share.OpenPVERank);
        unlockLabel.text = $"{GameConfig.Instance.pveStage}关解锁";
        redTag.SetActive(false);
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
    /// Public so callers can refresh immediately.
    /// </summary>
    public void Refresh()
    {
        var isOpen = IsOpen();
        _button.interactable = isOpen;
        unlockLabel.gameObject.SetActive(!isOpen);
        // The red tag appears only when the button is open and leftTimes is above zero.
        redTag.SetActive(isOpen && UserDataManager.GameData.pveData.leftTimes > 0);
    }
    
    private bool IsOpen()
    {
        // Passing the unlock stage always opens the button; at exactly that stage it opens after
        // the PVE guide is finished or while a stage is running.
        if (GameConfig.Instance.pveStage < UserDataManager.BestStage)
        {
            return true;
        }
        
        if (GameConfig.Instance.pveStage == UserDataManager.BestStage)
        {
            if (_guideData.Finished || StageModeController.inst.IsStart)
            {
                return true;
            }
        }

        return false;
    }
}
