/*
 * A button that opens the turret panel through UIController and can be used only once the best
 * stage reaches turretFusionStage, with a label showing that stage until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretFusionButton : MonoBehaviour
{
    public Text unlockLabel;
    
    private Button _button;

    private void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(Click);
        unlockLabel.text = $"{GameConfig.Instance.turretFusionStage}关解锁";
    }

    private void Update()
    {
        // Checked every frame, so the button unlocks and the label hides as soon as BestStage
        // reaches the threshold.
        _button.interactable = UserDataManager.BestStage >= GameConfig.Instance.turretFusionStage;
        unlockLabel.gameObject.SetActive(UserDataManager.BestStage < GameConfig.Instance.turretFusionStage);
    }

    public void Click()
    {
        SoundManager.PlayButton();
        UIController.share.OpenTurret();
    }
}
