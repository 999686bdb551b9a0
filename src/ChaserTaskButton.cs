/*
 * Shows progress on the newest chaser task, counted as killed enemies against the task's
 * condition, and opens the chaser task dialog on click. Update runs every frame without
 * throttling.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChaserTaskButton : MonoBehaviour
{
    public GameObject tag;
    public Text processText;
    public Text unlockText;

    private Button _button;
    private ChaserTask _task;

    // Start is called before the first frame update
    void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(Click);
        _task = TaskManager.inst.GetNewestChaserTask();
    }

    // Update is called once per frame
    void Update()
    {
        _button.interactable = UserDataManager.BestStage >= GameConfig.Instance.chaserTaskStage;
        unlockText.text = string.Format("{0}关解锁", GameConfig.Instance.chaserTaskStage);
        unlockText.gameObject.SetActive(!_button.interactable);
        // Once the current task's bonus is claimed, it switches to the newest task so progress
        // follows the next one.
        if (_task.IsGetBonus)
        {
            _task = TaskManager.inst.GetNewestChaserTask();
        }
        // Example: 12 kills against a condition of 10 shows the claimable text and the tag.
        bool isFinish = TaskManager.inst.KilledEnemies >= _task.condition;
        processText.text = isFinish ? "可领取" : string.Format("{0}/{1}", TaskManager.inst.KilledEnemies, _task.condition);
        tag.SetActive(isFinish);
    }

    private void Click()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowChaserTaskDialog();
    }
}
