/*
 * Drives the PVE heads-up display. UpdateView copies the controller's clock, stage, score, coins,
 * turret cost, builder progress and fail count into the texts. About every five seconds it also
 * checks whether the score has climbed the leaderboard. Enemy death and builder upgrade events
 * trigger coin, score and upgrade animations, while StageStart, StageEnd and ShowGameOverAnim show
 * the banners. Start caches the controller, the stage-score template and the starting rank, so
 * UpdateView does nothing until Start has run.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;

public class PVEMainPanel : MonoBehaviour
{
    public Text timeText;
    public Text stageScoreText;
    public GameObject scoreAnim;
    public Text countDownText;
    public Text earningText;
    public Text earningAddText;
    public GameObject coinAnim;
    public Text builderLvText;
    public Text costText;
    public Text stageText;
    public CanvasGroup stageTextParent;
    public CanvasGroup bossComingTag;
    public Transform failedTag;
    public Transform successTag;
    public Image builderProcessImage;
    public GameObject builderAnim;
    public Text failCntText;
    public Text rankPromoteText;
    public GameObject gameOverAnim;
    public List<PVEHeroSkillButton> buttons;

    private PVEModeController _controller;
    private string _stageScoreStr;
    private float _timer;
    private int _rank;

    /// <summary>
    /// Subscribes only while enabled; OnDisable removes the same handlers, so the static events
    /// stop reaching a disabled panel.
    /// </summary>
    private void OnEnable()
    {
        Enemy.DeadEvent += OnEnemyDead;
        PVEModeController.BuilderUpgradeEvent += OnBuilderUpgrade;
    }

    private void OnDisable()
    {
        Enemy.DeadEvent -= OnEnemyDead;
        PVEModeController.BuilderUpgradeEvent -= OnBuilderUpgrade;
    }

    private void OnEnemyDead(Enemy enemy)
    {
        SoundManager.PlayAudioClip("countAdd_2");
        coinAnim.SetActive(true);
        scoreAnim.SetActive(true);
        // Rewinding first restarts the pulse from the original scale, so quick successive kills
        // don't stack scale tweens.
        earningText.transform.DORewind();
        // Two yoyo loops grow the text to 1.2 over 0.2 seconds and shrink it back over another
        // 0.2.
        earningText.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
        earningAddText.text = "+" + Utils.ConvertToSymbol(enemy.Data.award, 2);
        earningAddText.gameObject.SetActive(true);
        // Alpha is forced to zero so the fade always runs 0 to 1 and back over 0.3 seconds each
        // way, after which the text is hidden again.
        var color = earningAddText.color;
        color.a = 0;
        earningAddText.color = color;
        earningAddText.DOFade(1f, 0.3f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            earningAddText.gameObject.SetActive(false);
        });
    }

    private void OnBuilderUpgrade()
    {
        builderAnim.SetActive(true);
    }

    private void Start()
    {
        _controller = PVEModeController.inst;
        // The editor-set text is kept as a format template with {0} for the stage and {1} for the
        // score. It must be read before the first UpdateView overwrites it.
        _stageScoreStr = stageScoreText.text;
        // Baseline rank, so the later check only reports improvements over where the player
        // started.
        _rank = PVERankManager.inst.GetPlayerRanking();
        buttons.ForEach(x =>
        {
            var heroItem = ItemManager.Instance.GetHeroItem(x.type);
            // Skill buttons appear only for heroes the player has unlocked.
            x.gameObject.SetActive(heroItem.Unlocked);
        });
    }

    public void UpdateView()
    {
        if (_controller == null)
        {
            return;
        }

        timeText.text = TimeManager.ConvertSecondsToHmsTimeString((int) _controller.LeftTime);
        stageScoreText.text = string.Format(_stageScoreStr, _controller.CurrentStage, _controller.Score);
        earningText.text = Utils.ConvertToSymbol(_controller.Coins, 2);
        builderLvText.text = string.Format("Lv.{0}", _controller.BuilderLv);
        costText.text = _controller.BuyTurretCost.ToString();
        // Red marks a turret the player can't afford yet.
        costText.color = _controller.Coins >= _controller.BuyTurretCost ? Color.white : Color.red;
        builderProcessImage.fillAmount = _controller.BuilderUpgradeProcess;
        failCntText.text = string.Format("{0}/{1}", _controller.FailCnt, PVEConfig.Instance.failCountMax);
        // The timer climbs toward 5 by frame time, so the rank check below runs at most once per
        // five seconds of accumulated frames and then restarts from zero.
        _timer = Mathf.MoveTowards(_timer, 5f, Time.deltaTime);
        if (_timer < 5f)
        {
            return;
        }

        _timer = 0f;
        var rank = PVERankManager.inst.GetScoreRank(_controller.Score);
        // A smaller rank number is better, so only a strict improvement updates the text.
        if (rank < _rank)
        {
            _rank = rank;
            // The entry at index rank - 1 is the one whose 1-based position the player now holds.
            // For example, reaching rank 3 names the entry at index 2.
            rankPromoteText.text = string.Format("超过了<color=#ffff00>{0}</color>,排名提升至<color=#00ff00>{1}</color>", PVERankManager.inst.GetRank()[rank - 1].name, rank);
            rankPromoteText.transform.parent.gameObject.SetActive(true);
        }
    }

    public void StageStart()
    {
        stageText.text = "关卡 " + _controller.CurrentStage;
        var hasBoss = _controller.StageData.isBoss;
        // Boss stages only activate their warning tag; the animated banner below is for normal
        // stages.
        var tag = hasBoss ? bossComingTag : stageTextParent;
        tag.gameObject.SetActive(true);
        if (!hasBoss)
        {
            // The banner starts transparent and flattened. It fades in and bounces to full size
            // over 0.5 seconds, holds for 0.5, then squashes and fades out over 0.2 and
            // deactivates. SetUpdate(true) keeps it on unscaled time, independent of pause or game
            // speed.
            tag.alpha = 0;
            tag.transform.localScale = new Vector3(1, 0, 1);
            DOTween.Sequence()
                .Join(tag.DOFade(1, 0.5f)
                    .SetEase(Ease.OutQuad)
                    .SetUpdate(true)
                ).Join(tag.transform.DOScale(Vector3.one, 0.5f)
                    .SetEase(Ease.OutBounce)
                    .SetUpdate(true)
                ).AppendInterval(0.5f)
                .Append(tag.transform.DOScale(new Vector3(1f, 0, 1f), 0.2f)
                    .SetEase(Ease.OutQuad)
                    .SetUpdate(true)
                ).Join(tag.GetComponent<CanvasGroup>().DOFade(0, 0.2f)
                    .SetEase(Ease.OutQuad)
                    .SetUpdate(true)
                ).OnComplete(() =>
                {
                    tag.gameObject.SetActive(false);
                })
                .SetUpdate(true)
                .SetAutoKill(true);
        }
    }

    public void StageEnd(bool isSuccess)
    {
        (isSuccess ? successTag : failedTag).gameObject.SetActive(true);
    }

    public void ShowGameOverAnim()
    {
        SoundManager.PlayAudioClip("PVP_finish_anim");
        gameOverAnim.SetActive(true);
    }

    public void BuyTurretClick()
    {
        SoundManager.PlayButton();
        PVEModeController.inst.BuyTurret();
    }

    public void RuleClick()
    {
        SoundManager.PlayButton();
    }

    public void BuffListClick()
    {
        SoundManager.PlayButton();
    }

    public void ExitBtnClick()
    {
        SoundManager.PlayButton();
    }

    public void SettingBtnClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowSettingDialog();
    }

    public void HeroSkillBtnClick(HeroType type)
    {
    }
}
