/*
 * Shows the tech store's lock overlay while the best stage is below GameConfig's techStage,
 * rechecking on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreTech : MonoBehaviour
{
    public Text lockedText;

    private void OnEnable()
    {
        lockedText.transform.parent.gameObject.SetActive(UserDataManager.BestStage < GameConfig.Instance.techStage);
    }

    private void Start()
    {
        lockedText.text = $"{GameConfig.Instance.techStage}关开启";
    }
}
