/*
 * Scene UI hub: a static singleton set in Awake, through which other code opens panels, forwards
 * level events to the main panel and reaches the guide's target buttons. Start adopts
 * DialogManager's canvas, switches the main canvas to camera space 2 units in front of the main
 * camera, and opens the panel chosen by the static startPanel. Update re-checks the double damage
 * and double income unlock once per unscaled second unless the guide is skipped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    public static UIController share;
    /// <summary>
    /// Static, so its value persists across scene loads; Start opens this panel once.
    /// </summary>
    public static PanelType startPanel;

    [Header("Canvas")]
    public Canvas mainCanvas;
    public Canvas dialogCanvas;

    [Header("Panels")]
    public MainPanel mainPanel;

    public GameObject turretPanel, shopPanel, techPanel, heroPanel, mapPanel;
    public GameObject pveRankPanel;
    
    [Header("Guide")]
    public Button buyBtn;
    public Button turretBtn, shopBtn;
    public HeroButton heroBtn;
    public TechButton techButton;
    public PveButton pveButton;
    public Button doubleDamageBtn,doubleEarningBtn;
    public Button autoMergeBtn, autoBuyBtn;
    /// <summary>
    /// Starts at 1, so the first Update that is not skipped applies the unlock check immediately.
    /// </summary>
    private float _timer = 1;

    public enum PanelType
    {
        Main,
        TurretHero,
        Shop,
        Tech,
        Map,
        PveRank
    }

    private void Awake()
    {
        share = this;
    }

    void Start()
    {
        dialogCanvas = DialogManager.Inst.canvas;
        mainCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        mainCanvas.worldCamera = Camera.main;
        mainCanvas.planeDistance = 2f;
        OpenPanel(startPanel);
    }

    void Update()
    {
        // With the guide skipped, the two double buttons are never updated here and keep their
        // current interactable state.
        if (GuideManager.inst.skipGuide)
        {
            return;
        }

        // Unscaled time keeps the check running while a panel has set timeScale to 0.
        _timer += Time.unscaledDeltaTime;
        if (_timer < 1.0f)
        {
            return;
        }

        _timer = 0f;
        if (doubleDamageBtn != null)
        {
            // Both buttons unlock at the same configured stage, e.g. a doubleStage of 5 enables
            // them once the best stage is 5 or more.
            doubleDamageBtn.interactable = UserDataManager.BestStage >= GameConfig.Instance.doubleStage;
        }

        if (doubleEarningBtn != null)
        {
            doubleEarningBtn.interactable = UserDataManager.BestStage >= GameConfig.Instance.doubleStage;
        }
    }

    public void OpenPanel(PanelType t)
    {
        switch (t)
        {
            case PanelType.Main:
                mainPanel.gameObject.SetActive(true);
                break;
            case PanelType.TurretHero:
                turretPanel.SetActive(true);
                break;
            case PanelType.Shop:
                shopPanel.SetActive(true);
                break;
            case PanelType.Tech:
                techPanel.SetActive(true);
                break;
            case PanelType.Map:
                mapPanel.SetActive(true);
                break;
            case PanelType.PveRank:
                pveRankPanel.SetActive(true);
                break;
            default:
                // Any value outside the enum throws, for example an int cast to PanelType.
                throw new ArgumentOutOfRangeException(nameof(t), t, null);
        }
    }

    public void OpenTurret()
    {
        turretPanel.SetActive(true);
    }
    
    public void OpenTech()
    {
        techPanel.SetActive(true);
    }
    
    public void OpenHero()
    {
        heroPanel.SetActive(true);
    }
    
    public void OpenMap()
    {
        mapPanel.SetActive(true);
    }

    public void CloseMap()
    {
        mapPanel.SetActive(false);
    }

    public void OpenStore(StoreType type)
    {
        shopPanel.SetActive(true);
        // The shop is activated before ShowStore picks the store type.
        shopPanel.GetComponent<ShopPanel>().ShowStore(type);
    }

    public void OpenPVERank()
    {
        SoundManager.PlayButton();
        pveRankPanel.SetActive(true);
        // Opening the PVE rank panel also advances the guide's PVE step and records the click for
        // tracking.
        GuideManager.inst.Guide(GuideType.PVE,1);
        TrackingManager.GetInstance().ClickPveButton();
    }

    public void StageButtonClick()
    {
        StageModeController.inst.ResetStage();
    }

    public void TurretBtnClick()
    {
        SoundManager.PlayButton();
        turretPanel.SetActive(true);
    }

    public void ShopBtnClick()
    {
        SoundManager.PlayButton();
        shopPanel.SetActive(true);
        GuideManager.inst.Guide();
    }

    public void TechBtnClick()
    {
        SoundManager.PlayButton();

        techPanel.SetActive(true);
        GuideManager.inst.Guide(GuideType.Tech, 1);
    }

    public void HeroBtnClick()
    {
        SoundManager.PlayButton();
        heroPanel.SetActive(true);
        GuideManager.inst.Guide(GuideType.Hero, 1);
    }
    
    public void StartLevel()
    {
        mainPanel.StartLevel();
    }

    public void LevelOver(bool isSuccess)
    {
        mainPanel.LevelOver(isSuccess);
    }

    public void StageBack()
    {
        mainPanel.StageBack();
    }
}
