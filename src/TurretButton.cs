/*
 * Controls the turret button, refreshing about once per second of unscaled time. A game start
 * forces a refresh on the next frame. It opens after the turret stage is passed, or at that stage
 * while a stage is running. The effect shows while it is open, and a tag marks available upgrades.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretButton : MonoBehaviour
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
		_button.onClick.AddListener(UIController.share.TurretBtnClick);
		
		unlockLabel.text = $"{GameConfig.Instance.turretStage}关解锁";
		tag.SetActive(false);
	}

	void Update()
	{
		// MoveTowards caps the timer at 1, so the initial value of 1 triggers a refresh on the
		// first frame.
		_timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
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
		effect.SetActive(isOpen);
		// Hero upgrades light the tag even when the turret button is still locked; turret upgrades
		// count only once it is open.
		tag.SetActive((isOpen && TurretManager.Instance.CanUpgrade()) || HeroManager.inst.CanUpgrade());
	}

	private bool IsOpen()
	{
		if (GameConfig.Instance.turretStage < UserDataManager.BestStage)
		{
			return true;
		}
		
		// At exactly the unlock stage, no guide is checked; only a running stage opens the button.
		if (GameConfig.Instance.turretStage == UserDataManager.BestStage && StageModeController.inst.IsStart)
		{
			return true;
		}

		return false;
	}
}
