/*
 * Thin front for the PVE game screen. It forwards stage, countdown and game-over calls to the main
 * panel, and opens the buff select panel, the game-over panel and the pause, rule and buff list
 * dialogs, most of them with a button or clip sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVEView : MonoBehaviour
{
    public PVEMainPanel mainPanel;
    public PVEBuffSelectPanel selectPanel;
    public GameObject pauseDialog;
    public GameObject ruleDialog;
    public GameObject buffListDialog;
    public GameObject gameOverPanel;
    private void Awake()
    {
    }

    void Start()
    {
    }

    public void UpdateView()
    {
        mainPanel.UpdateView();
    }
    

    public void ShowBuffSelect()
    {
        SoundManager.PlayAudioClip("PVP_buff");
        selectPanel.Show();
    }

    public void ShowEnd()
    {
        gameOverPanel.SetActive(true);
    }

    public void ShowStageStart()
    {
        mainPanel.StageStart();
    }

    public void ShowStageEnd(bool isSuccess)
    {
        mainPanel.StageEnd(isSuccess);
    }

    public void ShowPause()
    {
        SoundManager.PlayButton();
        pauseDialog.SetActive(true);
    }

    public void ShowRule()
    {
        SoundManager.PlayButton();
        ruleDialog.SetActive(true);
    }

    public void ShowBuffList()
    {
        SoundManager.PlayButton();
        buffListDialog.SetActive(true);
    }

    public void SetCountDownText(int sec)
    {
        // Zero or negative seconds hide the countdown, but the text is still set.
        mainPanel.countDownText.gameObject.SetActive(sec > 0);
        mainPanel.countDownText.text = sec.ToString();
    }

    public void GameOver()
    {
        mainPanel.ShowGameOverAnim();
    }
}
