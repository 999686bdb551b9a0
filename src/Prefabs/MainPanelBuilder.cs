using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main HUD of the "UI" prefab: the MainPanel with coins, builder level, the stage strip and
/// banners, the buy button with its cost, and the HUD buttons (the UIController's guide targets).
/// </summary>
public static class MainPanelBuilder
{
    public static MainPanel Build(Transform canvas, UIController ui, Transform templates)
    {
        MainPanel panel = ViewKit.Add<MainPanel>(canvas, "mainPanel");
        Transform p = panel.transform;

        panel.coinsAmountText = ViewKit.Label(p, "coinsAmountText");
        panel.addCoinText = UIBuilder.Hidden(p, "addCoinText", typeof(Text)).GetComponent<Text>();
        panel.coinAnim = UIBuilder.Hidden(p, "coinAnim");
        panel.builderLvText = ViewKit.Label(p, "builderLvText");

        // The stage strip: previous, current and next stage tags around the middle pivot.
        panel.tagParent = ViewKit.Ui(p, "tagParent").transform;
        panel.levelTagPivots = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            panel.levelTagPivots[i] = ViewKit.Ui(panel.tagParent, "levelTagPivot" + i).transform;
            panel.levelTagPivots[i].localPosition = new Vector3((i - 1) * 120, 0, 0);
        }
        panel.levelTagPrefab = ViewKit.Ui(templates, "levelTagPrefab");
        DialogParts.Template<LevelTag>(panel.levelTagPrefab, templates);

        panel.levelTextParent = UIBuilder.Hidden(p, "levelTextParent", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        panel.levelText = ViewKit.Label(panel.levelTextParent.transform, "levelText");
        panel.bossComingTag = UIBuilder.Hidden(p, "bossComingTag", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        ViewKit.Label(panel.bossComingTag.transform, "bossComingText", "BOSS来袭");
        // The victory and defeat tags play once when shown, then hide themselves.
        panel.successTag = DialogParts.Effect(p, "successTag").transform;
        ViewKit.Label(panel.successTag, "successText", "胜利");
        panel.failedTag = DialogParts.Effect(p, "failedTag").transform;
        ViewKit.Label(panel.failedTag, "failedText", "失败");
        // The notice text shows and hides its parent bar; the "back to stage" bar, shown by its
        // text, plays once and hides itself like the tags.
        panel.noticeText = ViewKit.Label(UIBuilder.Hidden(p, "notice").transform, "noticeText");
        panel.backText = ViewKit.Label(DialogParts.Effect(p, "back").transform, "backText");
        AddNotices(panel);

        ui.buyBtn = ViewKit.Add<Button>(p, "buyBtn");
        ui.buyBtn.onClick.AddListener(panel.BuyTurretClick);
        panel.buyTurretCoinsText = ViewKit.Label(ui.buyBtn.transform, "buyTurretCoinsText");

        // These buttons add their own click listener in Start.
        ui.turretBtn = ViewKit.Fill(ViewKit.Ui(p, "turretBtn", typeof(Button)).AddComponent<TurretButton>()).GetComponent<Button>();
        ui.shopBtn = ViewKit.Fill(ViewKit.Ui(p, "shopBtn", typeof(Button)).AddComponent<ShopButton>()).GetComponent<Button>();
        ui.heroBtn = ViewKit.Fill(ViewKit.Ui(p, "heroBtn", typeof(Button)).AddComponent<HeroButton>());
        ui.techButton = ViewKit.Fill(ViewKit.Ui(p, "techButton", typeof(Button)).AddComponent<TechButton>());
        ui.pveButton = ViewKit.Fill(ViewKit.Ui(p, "pveButton", typeof(Button)).AddComponent<PveButton>());
        ui.autoMergeBtn = ViewKit.Fill(ViewKit.Ui(p, "autoMergeBtn", typeof(Button)).AddComponent<AutoMergeButton>()).GetComponent<Button>();
        ui.autoBuyBtn = ViewKit.Fill(ViewKit.Ui(p, "autoBuyBtn", typeof(Button)).AddComponent<AutoBuyButton>()).GetComponent<Button>();

        // The x2 buttons hide the countdown's parent badge.
        DamageX2Button damageX2 = ViewKit.Ui(p, "doubleDamageBtn", typeof(Button)).AddComponent<DamageX2Button>();
        damageX2.cdText = ViewKit.Label(ViewKit.Ui(damageX2.transform, "cd").transform, "cdText");
        ui.doubleDamageBtn = ViewKit.Fill(damageX2).GetComponent<Button>();
        EarningX2Button earningX2 = ViewKit.Ui(p, "doubleEarningBtn", typeof(Button)).AddComponent<EarningX2Button>();
        earningX2.cdText = ViewKit.Label(ViewKit.Ui(earningX2.transform, "cd").transform, "cdText");
        ui.doubleEarningBtn = ViewKit.Fill(earningX2).GetComponent<Button>();

        // Shown by MainPanel.Update or by the stage when they apply, so hidden at first.
        panel.fightBossBtn = UIBuilder.Hidden(p, "fightBossBtn", typeof(Button));
        ViewKit.Label(panel.fightBossBtn.transform, "fightBossText", "挑战BOSS");
        panel.fightBossBtn.GetComponent<Button>().onClick.AddListener(panel.FightBoss);

        StageRewardButton stageReward = ViewKit.Fill(UIBuilder.Hidden(p, "stageRewardBtn", typeof(Button)).AddComponent<StageRewardButton>());
        stageReward.GetComponent<Button>().onClick.AddListener(stageReward.Click);
        panel.stageRewardBtn = stageReward.gameObject;

        panel.heavenlyWelfareIcon = UIBuilder.Hidden(p, "heavenlyWelfareIcon", typeof(Button));
        panel.heavenlyWelfareIcon.GetComponent<Button>().onClick.AddListener(panel.HeavenlyWelfareClick);

        panel.chaserTaskBtn = ViewKit.Fill(UIBuilder.Hidden(p, "chaserTaskBtn", typeof(Button)).AddComponent<ChaserTaskButton>()).gameObject;

        HeroActiveSkillButton heroSkill = ViewKit.Fill(UIBuilder.Hidden(p, "heroSkillBtn", typeof(Button)).AddComponent<HeroActiveSkillButton>());
        heroSkill.GetComponent<Button>().onClick.AddListener(heroSkill.Click);
        panel.heroSkillBtn = heroSkill.gameObject;

        SignInRewardButton signIn = ViewKit.Fill(UIBuilder.Hidden(p, "signInBtn", typeof(Button)).AddComponent<SignInRewardButton>());
        signIn.GetComponent<Button>().onClick.AddListener(signIn.Click);
        panel.signInBtn = signIn.gameObject;

        panel.leaderboardBtn = UIBuilder.Hidden(p, "leaderboardBtn", typeof(Button));
        panel.leaderboardBtn.GetComponent<Button>().onClick.AddListener(panel.RankClick);

        ViewKit.Button(p, panel.SettingClick);
        ViewKit.Button(p, panel.StageClick);
        ViewKit.Fill(ViewKit.Button(p, panel.OnlineBtnClick).gameObject.AddComponent<OnlineRewardButton>());

        return ViewKit.Fill(panel);
    }

    /// <summary>The notice bar announces the next feature to unlock, at the stages GameConfig sets.</summary>
    private static void AddNotices(MainPanel panel)
    {
        GameConfig config = GameConfig.Instance;
        if (config == null)
        {
            return;
        }
        Notice(panel, config.turretStage, "开启炮塔升级");
        Notice(panel, config.shopStage, "开启商店");
        Notice(panel, config.doubleStage, "开启双倍攻击和双倍收益");
        Notice(panel, config.autoMergeStage, "开启自动合成和自动购买");
        Notice(panel, config.signInStage, "开启签到");
        Notice(panel, config.pveStage, "开启排位赛");
        Notice(panel, config.techStage, "开启符文");
        Notice(panel, config.heroStage, "开启英雄");
    }

    private static void Notice(MainPanel panel, int stage, string desc)
    {
        panel.notices.Add(new MainPanel.GameSystemNotice { stage = stage, desc = desc });
    }
}
