/*
 * Drives the main HUD. Update refreshes coin and upgrade readouts and the visibility of
 * stage-gated buttons each frame, kill events animate the coin reward, and game start shows the
 * next system notice. StartLevel keeps up to three level tags (previous, current and next stage)
 * inside the current chapter, then plays the stage banner, whose completion reveals the boss
 * button. Handlers are subscribed in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class MainPanel : MonoBehaviour
{
    public static MainPanel inst;
    [Header("Texts")]
    public Text buyTurretCoinsText;
    public Text builderLvText;
    public Text coinsAmountText;
    public Text addCoinText;
    public Text levelText;
    public Text backText;

    [Header("Transforms")]
    public Transform failedTag;
    public Transform successTag;
    public Transform tagParent;
    public Transform[] levelTagPivots;

    [Header("GameObjects")]
    public GameObject coinAnim;
    public GameObject levelTagPrefab;
    public GameObject fightBossBtn;
    public GameObject stageRewardBtn;
    public GameObject heavenlyWelfareIcon;
    public GameObject chaserTaskBtn;
    public GameObject heroSkillBtn;
    public GameObject signInBtn;
    public GameObject leaderboardBtn;

    [Header("Others")]
    public CanvasGroup levelTextParent;

    public CanvasGroup bossComingTag;

    /// <summary>
    /// Tags on screen, at most one per levelId, since StartLevel reuses a tag found by id before
    /// creating one.
    /// </summary>
    private List<LevelTag> _levelTags = new List<LevelTag>();

    [Header("Notice")]
    public Text noticeText;

    public List<GameSystemNotice> notices = new List<GameSystemNotice>();
    private void Awake()
    {
        inst = this;
    }

    private void OnEnable()
    {
        Enemy.DeadEvent += OnEnemyDead;
        GameManager.StartEvent += OnGameStart;
    }

    private void OnDisable()
    {
        GameManager.StartEvent -= OnGameStart;
        Enemy.DeadEvent -= OnEnemyDead;
    }

    private void OnGameStart()
    {
        var noticeContent = GetSystemNotice();
        // An empty notice hides the whole notice box, which is the text's parent.
        noticeText.transform.parent.gameObject.SetActive(!String.IsNullOrEmpty(noticeContent));
        noticeText.text = noticeContent;
    }

    private void Update()
    {
        buyTurretCoinsText.text = Utils.ConvertToSymbol(StageManager.BuyTurretCosts, 2);
        // Red signals that the coins cannot cover the next turret's price.
        buyTurretCoinsText.color = ItemManager.Coins >= StageManager.BuyTurretCosts ? Color.white : Color.red;
        builderLvText.text = "Lv." + ItemManager.Builder.Lv;
        coinsAmountText.text = Utils.ConvertToSymbol(ItemManager.Coins, 2);

        // The boss button is only hidden here; the normal level banner's completion in
        // ShowLevelText shows it again when a boss fight is allowed.
        if (!StageManager.CanFightBoss)
        {
            fightBossBtn.SetActive(false);
        }

        stageRewardBtn.SetActive(RewardManager.inst.IsStageRewardAvailable());
        chaserTaskBtn.SetActive(UserDataManager.BestStage >= GameConfig.Instance.chaserTaskStage);


        heroSkillBtn.SetActive(HeroManager.IsOpened && HeroManager.SelectedHero != HeroType.None);
        signInBtn.SetActive(UserDataManager.BestStage >= GameConfig.Instance.signInStage);

        leaderboardBtn.SetActive(GameConfig.Instance.leaderboradStage <= UserDataManager.BestStage);
    }

    private void OnEnemyDead(Enemy enemy)
    {
        coinAnim.SetActive(true);
        // Rewinding resets the scale, so repeated kills do not stack the 1.2x pulse.
        coinsAmountText.transform.DORewind();
        coinsAmountText.transform.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
        // The reward is the award times the income multiple, e.g. an award of 50 at multiple 2
        // passes 100 to ConvertToSymbol.
        addCoinText.text = "+" + Utils.ConvertToSymbol(enemy.Data.award * GameManager.IncomeMultiple, 2);
        addCoinText.gameObject.SetActive(true);
        var color = addCoinText.color;
        // Alpha starts at 0, so the yoyo rises to full over 0.3 s and falls back over another 0.3
        // s before the completion hides the text.
        color.a = 0;
        addCoinText.color = color;
        // Kills the previous fade, so its completion cannot hide this reward early.
        addCoinText.DOKill();
        addCoinText.DOFade(1.0f, 0.3f).SetLoops(2, LoopType.Yoyo).OnComplete(() => { addCoinText.gameObject.SetActive(false); });
    }

    private LevelTag CreateLevelTag(int level)
    {
        var currentLevel = UserDataManager.CurrentStage;
        var go = Instantiate(levelTagPrefab, tagParent);
        // The pivot index is the stage's offset from the current stage plus one, so levelTagPivots
        // needs three entries: at current stage 12, stage 11 uses pivot 0, 12 uses pivot 1 and 13
        // uses pivot 2.
        go.transform.localPosition = levelTagPivots[level - currentLevel + 1].localPosition;
        go.transform.localScale = level == currentLevel ? 1.5f * Vector3.one : Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        var tagScript = go.GetComponent<LevelTag>();
        tagScript.InitWithLevel(level);
        _levelTags.Add(tagScript);
        return tagScript;
    }

    public void LevelOver(bool isSuccess)
    {
        (isSuccess ? successTag : failedTag).gameObject.SetActive(true);
    }

    public void StageBack()
    {
        // Reads CurrentStage at call time, so the notice names the stage returned to only if the
        // stage was already moved back.
        backText.text = string.Format("战斗失败，回到{0}关", UserDataManager.CurrentStage);
        backText.transform.parent.gameObject.SetActive(true);
    }

    public void StartLevel()
    {
        var currentLevel = UserDataManager.CurrentStage;

        var chapter = StageManager.GetCurrentChapter();
        // Stages outside the chapter are skipped, e.g. in a chapter of 1 to 10 at stage 10 only
        // tags 9 and 10 are placed.
        for (int i = currentLevel - 1; i <= currentLevel + 1; i++)
        {
            if (i < chapter.from||i > chapter.to)
            {
                continue;
            }
            // A tag that is found slides to its new pivot instead of being rebuilt: after moving
            // from stage 12 to 13, tag 13 goes from pivot 2 to pivot 1.
            var levelTagScript = _levelTags.Find(x => x.levelId == i);
            var currentIndex = i - currentLevel + 1;
            if (levelTagScript == null)
            {
                levelTagScript = CreateLevelTag(i);
            }

            if (i == currentLevel)
            {
                levelTagScript.Enlarge();
            }
            else
            {
                levelTagScript.Shrink();
            }

            levelTagScript.transform.DOLocalMove(levelTagPivots[currentIndex].localPosition, 0.5f);
        }

        // Enumerates a copy, so every stale tag is removed: those more than one stage away and
        // those outside the current chapter.
        foreach (var levelTagScript in _levelTags.ToList())
        {
            if (levelTagScript.levelId < currentLevel - 1 || levelTagScript.levelId > currentLevel + 1
                || levelTagScript.levelId < chapter.from || levelTagScript.levelId > chapter.to)
            {
                _levelTags.Remove(levelTagScript);
                levelTagScript.Disappear();
            }
        }

        ShowLevelText();
    }

    public void DoubleDamageClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowDoubleDamageDialog();
        GuideManager.inst.Guide();
    }

    public void DoubleIncomeClick()
    {
        SoundManager.PlayButton();
        GuideManager.inst.FinishGuide(GuideType.DamageX2);
        DialogManager.Inst.ShowDoubleIncomeDialog();
    }

    public void BuyTurretClick()
    {
        SoundManager.share.PlaySound("BuyTurret");
        StageModeController.inst.BuyTurret(false);
    }

    public void TechnologyClick()
    {
    }

    public void HeroSkillClick()
    {
        SoundManager.PlayButton();
        StageModeController.inst.ReleaseHeroSkill();
        GuideManager.inst.FinishGuide(GuideType.HeroSkill);
    }

    public void HeroClick()
    {
        SoundManager.PlayButton();
        UIController.share.OpenHero();
    }

    public void StageClick()
    {
        SoundManager.PlayButton();
        UIController.share.OpenMap();
    }

    public void SettingClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowSettingDialog();
    }

    public void RankClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowLeaderboardDialog();
    }


    public void ShowLevelText()
    {
        levelText.text ="关卡 "+UserDataManager.CurrentStage;

        var tag = StageManager.CurrentLevelData.isBoss ? bossComingTag : levelTextParent;

        tag.gameObject.SetActive(true);
        var sequence = DOTween.Sequence();

        // Normal banner: fades in while growing from zero height for 0.5 s, holds 0.5 s, then
        // shrinks and fades out in 0.2 s; unscaled updates keep it running while time is paused.
        if (!StageManager.CurrentLevelData.isBoss)
        {
            tag.alpha = 0;
            tag.transform.localScale = new Vector3(1, 0, 1);

            var inTween = tag.DOFade(1, 0.5f).SetEase(Ease.OutQuad).SetUpdate(true);
            var enlarge = tag.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
            var shrink = tag.transform.DOScale(new Vector3(1, 0, 1), 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);
            var outTween = tag.GetComponent<CanvasGroup>().DOFade(0, 0.2f).SetEase(Ease.OutQuad).SetUpdate(true);

            sequence.Join(inTween).Join(enlarge).AppendInterval(0.5f).Append(shrink).Join(outTween).OnComplete(() =>
            {
                tag.gameObject.SetActive(false);
                if (StageManager.CanFightBoss)
                {
                    fightBossBtn.SetActive(true);
                }
            }).SetAutoKill(true).SetUpdate(true);
        }
        else
        {
            // The boss warning keeps its current alpha and scale and is hidden after 2 s of
            // unscaled time.
            sequence.AppendInterval(2f).OnComplete(() => { tag.gameObject.SetActive(false); }).SetAutoKill(true)
                .SetUpdate(true);
        }
    }

    public void FightBoss()
    {
        StageModeController.inst.FightBoss();
    }

    public void OnlineBtnClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowOnlineRewardDialog();
    }

    public void StartHeavenlyWelfare()
    {
        heavenlyWelfareIcon.SetActive(true);
        heavenlyWelfareIcon.transform.DORewind();
        // The icon falls at constant speed from half a screen height above the parent's origin to
        // half below it, e.g. from 540 to -540 on a 1080-pixel screen; rewinding first resets an
        // earlier drop.
        heavenlyWelfareIcon.transform.localPosition = new Vector3(0, Screen.height / 2, 0);
        heavenlyWelfareIcon.transform.DOLocalMove(new Vector3(0, -Screen.height / 2, 0),
                RewardManager.inst.HeavenlyWelfare.floatTime)
            .SetEase(Ease.Linear)
            .SetAutoKill(true)
            .OnComplete(() => { heavenlyWelfareIcon.SetActive(false); });
    }

    public void HeavenlyWelfareClick()
    {
        // Hiding does not stop the drop tween, and its completion hides the icon again.
        heavenlyWelfareIcon.SetActive(false);
        DialogManager.Inst.ShowHeavenlyWelfarePanel();
    }

    public string GetSystemNotice()
    {
        // Sorting in ascending order makes the first notice beyond the best stage the next one
        // ahead: with notices at 5, 10 and 20 and best stage 7, it returns the notice for 10. A
        // notice at exactly the best stage counts as reached.
        notices.Sort((x, y) => x.stage - y.stage);
        foreach (var notice in notices)
        {
            if (notice.stage > UserDataManager.BestStage)
            {
                return notice.Description;
            }
        }

        // Empty when every notice is reached.
        return "";
    }
    
    [Serializable]
    public class GameSystemNotice
    {
        [LabelText("关卡")]
        public int stage;
        [LabelText("描述")]
        public string desc;

        public string Description
        {
            get
            {
                // Stage number, then the stage word, then the description.
                return string.Format("{0}关{1}", stage, desc);
            }
        }
    }
}
