/*
 * Builds the PVE scene on top of the chapter board that MapBuilder.Build makes, then adds the mode
 * controller and its canvas. Build gives the controller its view first. It then fills the hero
 * list with one instance per entry of ItemManager.Instance.Heroes, parented to the heroPlate that
 * the base build has just set. MainPanel walks the same list in the same order to make one skill
 * button per hero, each told its hero type. The other helpers each build one panel or card and
 * hook its handlers to buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The PVE scene "Map Pvp": a chapter map's board (plates, slots, recycle plate, one way), with
/// the PVEModeController with each hero of the data on the hero plate, and its view: the HUD with
/// a skill button per hero, the buff choice, the pause, rule and buff-list dialogs and the
/// game-over panel.
/// </summary>
public class MapPvpBuilder : MapBuilder
{
    public override string Name => "Map Pvp";

    /// <summary>
    /// The same way as Map 1: from the top left, winding down to the right.
    /// </summary>
    protected override Vector3[] WayPoints => new[]
    {
        new Vector3(-4.5f, 0f, 9.5f), new Vector3(-4.5f, 0f, 8f), new Vector3(4.5f, 0f, 8f), new Vector3(4.5f, 0f, 5f),
        new Vector3(-4.5f, 0f, 5f), new Vector3(-4.5f, 0f, 2f), new Vector3(4.5f, 0f, 2f)
    };

    public override void Build()
    {
        // Runs first because it assigns heroPlate, and the heroes instantiated below are parented
        // to it.
        base.Build();
        PVEModeController controller = new GameObject("PVEModeController").AddComponent<PVEModeController>();
        controller.uiView = View();
        foreach (HeroItem item in ItemManager.Instance.Heroes)
        {
            // A hero prefab without a Hero component adds null here, since GetComponent gives null
            // when the component is missing.
            controller.heroes.Add(Object.Instantiate(item.prefab, heroPlate).GetComponent<Hero>());
        }
    }

    private static PVEView View()
    {
        PVEView view = ViewKit.Canvas("PVECanvas").AddComponent<PVEView>();
        Transform c = view.transform;
        view.mainPanel = MainPanel(c);
        view.selectPanel = BuffSelectPanel(c);

        // Each dialog's handlers are hooked by ViewKit.Button under the dialog's own transform,
        // and the view keeps only the dialog's GameObject.
        PVEPauseDialog pause = ViewKit.Dialog<PVEPauseDialog>(c, "pauseDialog");
        ViewKit.Button(pause.transform, pause.CloseClick);
        ViewKit.Button(pause.transform, pause.ExitClick);
        ViewKit.Button(pause.transform, pause.ContinueClick);
        view.pauseDialog = pause.gameObject;

        DialogBase rule = ViewKit.Dialog<DialogBase>(c, "ruleDialog");
        ViewKit.Button(rule.transform, rule.CloseBtnClick);
        view.ruleDialog = rule.gameObject;

        PVEBuffListDialog list = ViewKit.Dialog<PVEBuffListDialog>(c, "buffListDialog");
        BuffItem(list.buffPrefab);
        ViewKit.Button(list.transform, list.CloseBtnClick);
        view.buffListDialog = list.gameObject;

        view.gameOverPanel = GameOverPanel(c);
        // These three open the pause, rule and buff-list dialogs, and they are made on the canvas
        // itself after every panel and dialog.
        ViewKit.Button(c, view.ShowPause);
        ViewKit.Button(c, view.ShowRule);
        ViewKit.Button(c, view.ShowBuffList);
        return view;
    }

    private static PVEMainPanel MainPanel(Transform canvas)
    {
        PVEMainPanel panel = ViewKit.Add<PVEMainPanel>(canvas, "mainPanel");
        Transform p = panel.transform;
        // The list is replaced, not appended to, so the panel holds exactly one button per hero,
        // in the order of ItemManager.Instance.Heroes.
        panel.buttons = new List<PVEHeroSkillButton>();
        foreach (HeroItem item in ItemManager.Instance.Heroes)
        {
            panel.buttons.Add(HeroSkillButton(p, item.type));
        }
        // The label's text is the format the panel fills with the stage and the score.
        panel.stageScoreText = ViewKit.Label(p, "stageScoreText", "关卡 {0}  得分 {1}");
        panel.rankPromoteText = ViewKit.Label(UIBuilder.Hidden(p, "rankPromote").transform, "rankPromoteText");
        panel.scoreAnim = DialogParts.Effect(p, "scoreAnim").gameObject;
        panel.coinAnim = DialogParts.Effect(p, "coinAnim").gameObject;
        panel.builderAnim = DialogParts.Effect(p, "builderAnim").gameObject;
        panel.gameOverAnim = DialogParts.Effect(p, "gameOverAnim").gameObject;
        panel.stageTextParent = UIBuilder.Hidden(p, "stageTextParent", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        panel.stageText = ViewKit.Label(panel.stageTextParent.transform, "stageText");
        panel.bossComingTag = UIBuilder.Hidden(p, "bossComingTag", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        panel.failedTag = UIBuilder.Hidden(p, "failedTag").transform;
        panel.successTag = UIBuilder.Hidden(p, "successTag").transform;
        ViewKit.Button(p, panel.BuyTurretClick);
        ViewKit.Button(p, panel.SettingBtnClick);
        return ViewKit.Fill(panel);
    }

    /// <summary>A hero's skill button, which wires its own tap: its fill, and its ready effect and cooldown text hidden at first.</summary>
    private static PVEHeroSkillButton HeroSkillButton(Transform panel, HeroType type)
    {
        // effect and cdText are used without being set here, so the component must already hold
        // them once AddComponent returns; type is set only afterwards, so the Awake that Unity
        // runs inside AddComponent cannot see it.
        PVEHeroSkillButton button = ViewKit.Fill(ViewKit.Ui(panel, "heroSkillBtn", typeof(Button)).AddComponent<PVEHeroSkillButton>());
        button.type = type;
        button.effect.SetActive(false);
        button.cdText.gameObject.SetActive(false);
        return button;
    }

    private static PVEBuffSelectPanel BuffSelectPanel(Transform canvas)
    {
        PVEBuffSelectPanel panel = UIBuilder.Hidden(canvas, "selectPanel").AddComponent<PVEBuffSelectPanel>();
        ViewKit.Fill(panel);
        // Like the effect and text of a skill button, buffItemPrefab, getBtn and getAllBtn are
        // read from the freshly added component and are not made here.
        BuffItem(panel.buffItemPrefab);
        // The effect is built from the panel's own anim object, and the field then holds the
        // effect's GameObject.
        panel.anim = DialogParts.Effect(panel.anim).gameObject;
        panel.getBtn.onClick.AddListener(panel.GetBtnClick);
        DialogParts.ButtonOn(panel.getAllBtn, panel.GetAllBtnClick);
        ViewKit.Button(panel.transform, panel.ChangeBtnClick);
        return panel;
    }

    /// <summary>A buff card, tapped to select it; the rarity indexes four sprites.</summary>
    private static void BuffItem(GameObject slot)
    {
        PVEBuffItem item = DialogParts.Template<PVEBuffItem>(slot, slot.transform.parent);
        // Four entries, one for each rarity from 0 to 3, all left null here.
        item.nameBgSprites = new Sprite[4];
        item.lvBgSprites = new Sprite[4];
        DialogParts.ButtonOn(item.gameObject, item.Click);
    }

    private static GameObject GameOverPanel(Transform canvas)
    {
        // Both buttons go under the buttons object; the method returns a GameObject because that
        // is what PVEView.gameOverPanel holds.
        PVEGameOverPanel panel = UIBuilder.Hidden(canvas, "gameOverPanel").AddComponent<PVEGameOverPanel>();
        panel.buttons = ViewKit.Ui(panel.transform, "buttons");
        panel.continueBtn = ViewKit.Ui(panel.buttons.transform, "continueBtn");
        DialogParts.ButtonOn(panel.continueBtn, panel.ContinueClick);
        ViewKit.Button(panel.buttons.transform, panel.ExitClick);
        return ViewKit.Fill(panel).gameObject;
    }
}
