/*
 * Controls the shop button, refreshing its lock state, effect and free-item tag about once per
 * second of unscaled time. A game start forces a refresh on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour
{
	public GameObject tag;
    public Text unlockLabel;
	public GameObject effect;
	private Button _button;
	private float _timer = 1f;
	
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
		// Forces the next Update to refresh.
		_timer = 1f;
	}
	
	void Start()
	{
		_button = GetComponent<Button>();
		_button.onClick.AddListener(UIController.share.ShopBtnClick);
		unlockLabel.text = $"{GameConfig.Instance.shopStage}关解锁";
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
	
	public void Refresh()
	{
		var isOpen = IsOpen();
		_button.interactable = isOpen;
		unlockLabel.gameObject.SetActive(!isOpen);
		// The effect is tied to the unlocked state, not to whether anything is free.
		effect.SetActive(isOpen);
		tag.SetActive(isOpen && ShopManager.share.HasFree());
	}

	private bool IsOpen()
	{
		if (GameConfig.Instance.shopStage < UserDataManager.BestStage)
		{
			return true;
		}
		
		// Unlike the hero, tech and PVE buttons, no guide is checked: at exactly the unlock stage,
		// the shop opens only while a stage is running.
		if (GameConfig.Instance.shopStage == UserDataManager.BestStage && StageModeController.inst.IsStart)
		{
			return true;
		}

		return false;
	}
}
