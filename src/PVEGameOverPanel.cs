/*
 * Runs the end-of-game tally each time the panel is enabled. It resets four labels to zero, then a
 * coroutine counts each one up in turn to its value from PVEModeController. Only then are the
 * buttons shown, and the record tag if this is a best result. Continue is offered only while
 * leftTimes is above zero; exit loads the rank panel stage and continue reloads PVE mode.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PVEGameOverPanel : PanelBase
{
    public Text currentScoreText;
    public Text failCntText;
    public Text extraScoreText;
    public Text totalScoreText;
    public GameObject buttons;
    public GameObject continueBtn;
    public GameObject recordTag;

    private void OnEnable()
    {
        base.OnEnable();
        
        SoundManager.PlayMsc("PVP_finish");

        Refresh();
    }

    private void Refresh()
    {
        currentScoreText.text = "0";
        failCntText.text = "0";
        extraScoreText.text = "0";
        totalScoreText.text = "0";
        continueBtn.SetActive(UserDataManager.GameData.pveData.leftTimes > 0);
        buttons.SetActive(false);
        recordTag.SetActive(false);
        
        StartCoroutine(DoRoutine());
    }

    IEnumerator DoRoutine()
    {
        // Realtime waits keep the count running even when the game's time scale is zero.
        var wait = new WaitForSecondsRealtime(0.1f);
        yield return wait;
        
        wait = new WaitForSecondsRealtime(0.05f);
        for (int i = 0; i < 4; i++)
        {
            // Indices 0 to 3 pick the score, the fail count, the extra score and the total (score
            // plus extra score), in that order.
            var label = i == 0 ? currentScoreText : i == 1 ? failCntText : i == 2 ? extraScoreText : totalScoreText;
            int target = i == 0 ? PVEModeController.inst.Score : i == 1 ? PVEModeController.inst.FailCnt :
                i == 2 ? PVEModeController.inst.ExtraScore : PVEModeController.inst.Score + PVEModeController.inst.ExtraScore;
            // Each label reaches its target in about 20 ticks of 0.05 s. For a target of 250 the
            // step is 12, which takes 21 ticks, and the last value is clamped from 252 to 250. A
            // target below 20 counts by 1, so 7 takes 7 ticks, and a target of 0 or less leaves
            // the label at "0".
            int step = target / 20;
            step = step > 0 ? step : 1;
            int current = 0;
            while (current < target)
            {
                SoundManager.PlayAudioClip("countAdd_1");
                DOTween.Sequence().Append(label.transform.DOScale(1.1f, 0.025f))
                    .Append(label.transform.DOScale(1f, 0.025f)).SetEase(Ease.Linear).SetUpdate(true).SetAutoKill();

                current += step;
                if (current > target)
                {
                    current = target;
                }

                label.text = current.ToString();

                yield return wait;
            }
        }

        buttons.SetActive(true);
        recordTag.SetActive(PVEModeController.inst.IsBest);

        yield return 0;
    }

    public void ExitClick()
    {
        SoundManager.PlayButton();

        LoadingScene.LoadStage(UIController.PanelType.PveRank);
    }

    public void ContinueClick()
    {
        SoundManager.PlayButton();

        LoadingScene.LoadPVE();
    }
}
