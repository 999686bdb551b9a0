/*
 * Draws one row of the chaser list by comparing a task's kill goal with the shared kill counter. A
 * watched video then claims the task's gem reward and asks the owning dialog to rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChaserTaskItem : MonoBehaviour {
    public Text bonusText;
    public Image processImage;
    public Sprite bar1, bar2;
    public Text processText;
    public GameObject getButton, disableTag, enableTag;
    public System.Action listener;

    private ChaserTask _task;
    
    public void Init(int idx) {
        _task = TaskManager.inst.GetChaserTask(idx);
        var isDone = TaskManager.inst.KilledEnemies >= _task.condition;
        bonusText.text = $"X{_task.bonus}";
        // For example, 200 kills against a goal of 150 gives 1.33, and Image clamps the fill to 1.
        processImage.fillAmount = 1f * TaskManager.inst.KilledEnemies / _task.condition;
        processImage.sprite = isDone ? bar2 : bar1;
        processText.text = isDone ? "已完成" : $"{TaskManager.inst.KilledEnemies}/{_task.condition}";
        getButton.SetActive(isDone);
        disableTag.SetActive(!isDone);
        enableTag.SetActive(isDone && !_task.IsGetBonus);
    }

    public void VideoClick() {
        SoundManager.PlayButton();
        // Rewards can only be claimed once the track has been opened in ChaserDialog.
        if (!TaskManager.inst.IsOpenChaserTask) {
            TipManager.GetInst().ShowTip("只有开启目标任务才能领取奖励!");
            return;
        }

        AdManager.GetInstance().ShowVideo($"追击者{_task.id}", OnVideoSuccess);
    }

    private void OnVideoSuccess() {
        _task.IsGetBonus = true;
        ItemManager.Gems += _task.bonus;
        // The listener rebuilds the dialog and destroys this row, but Unity defers Destroy to the
        // end of the frame, so _task is still readable below.
        listener?.Invoke();
        DialogManager.Inst.ShowGetItemDialog(ItemManager.GemItem, _task.bonus);
    }
}
