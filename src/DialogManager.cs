/*
 * Opens and tracks the game's modal dialogs and panels through one persistent singleton. Each Show
 * or Open method returns early when its prefab reference is unset or the object is already active;
 * otherwise it activates the object and passes any arguments to the dialog's own component. Most
 * dialogs also blur the main camera. A counter is raised once per blurred dialog, and CloseDialog
 * lowers it and turns the blur off only when the count reaches zero. A separate list filled by
 * ShowDialog and HideDialog backs the Showing flag. It also subscribes to the slot-unlock event so
 * it can open its panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// Holds the shared instance. Once applicationQuit is set during shutdown, Inst stops creating
    /// a new instance and returns null instead.
    /// </summary>
    private static DialogManager inst = null;
    private static bool applicationQuit = false;

    /// <summary>
    /// Creates the manager on first access by instantiating the "Dialogs" prefab from Resources.
    /// The prefab must carry a DialogManager component. Its Awake already assigns inst, and the
    /// GetComponent call below assigns the same object again.
    /// </summary>
    public static DialogManager Inst
    {
        get
        {
            if ( inst == null && !applicationQuit )
            {
                // Places the prefab 50 units along the x axis and without rotation.
                GameObject dialogs = Instantiate( Resources.Load( "Dialogs", typeof(GameObject) ), 50 * Vector3.right, Quaternion.identity ) as GameObject;
                inst = dialogs.GetComponent<DialogManager>();
            }
            return inst;
        }
    }

    public Camera dialogCamera;
    public Canvas canvas;

    [Header( "Dialogs" )]
    public GameObject turretInfoDialog;
    public GameObject turretFusionDialog;
    public GameObject turretBuilderDialog;
    public GameObject turretLocationDialog;
    public GameObject doubleDamageDialog;
    public GameObject doubleIncomeDialog;
    public GameObject settingDialog;
    public GameObject offlineDialog;
    public GameObject failedDialog;
    public GameObject getItemDialog;
    public GameObject signInDialog;
    public GameObject onlineRewardDialog;
    public GameObject unlockLocationDialog;
    public GameObject confirmDialog;
    public GameObject higherTurretDialog;
    public GameObject freeCoinsDialog;
    public GameObject noEscapeDialog;
    public GameObject chaserTaskDialog;
    public GameObject getTurretDialog;
    public GameObject leaderboardDialog;
    public GameObject upgradeSkinDialog;
    public GameObject fireSupportDialog;
    public GameObject videoDialog;
    public GameObject renameDialog;

    [Header( "Panels" )]
    public GameObject openChestPanel;
    public GameObject unlockSlotPanel;
    public GameObject unlockTurretPanel;
    public GameObject stageRewardPanel;
    public GameObject heavenlyWelfarePanel;

    /// <summary>
    /// True while at least one dialog is registered through ShowDialog and not yet removed by
    /// HideDialog. It does not read the blur counter or the active state of any dialog object.
    /// </summary>
    public bool Showing
    {
        get
        {
            return _showedDialogs.Count > 0;
        }
    }

    /// <summary>
    /// Counts the dialogs shown with a blur that have not yet gone through CloseDialog. The camera
    /// blur stays on while this is above zero.
    /// </summary>
    private int _blurCount = 0;
    private List<PanelBase> _showedDialogs = new List<PanelBase>();

    public void Init()
    {
    }

    /// <summary>
    /// Assigns the singleton and keeps the dialog hierarchy alive across scene loads, so dialogs
    /// and the blur counter survive a scene change.
    /// </summary>
    private void Awake()
    {
        inst = this;
        DontDestroyOnLoad( gameObject );
    }

    /// <summary>
    /// Clears the instance and blocks lazy re-creation, so objects torn down during quit cannot
    /// spawn a fresh "Dialogs" prefab by touching Inst.
    /// </summary>
    private void OnApplicationQuit()
    {
        applicationQuit = true;
        inst = null;
    }

    /// <summary>
    /// The subscription is removed in OnDisable. A disabled manager therefore never reacts to slot
    /// unlocks, and the handler is not added twice when the object is enabled again.
    /// </summary>
    private void OnEnable()
    {
        TurretSlot.UnlockSlotEvent += OnUnlockSlotEvent;
    }

    private void OnDisable()
    {
        TurretSlot.UnlockSlotEvent -= OnUnlockSlotEvent;
    }

    /// <summary>
    /// Ignores the event while the unlock-slot panel is already open, so the first slot shown is
    /// kept. This panel does not blur the background.
    /// </summary>
    private void OnUnlockSlotEvent( TurretSlot slot )
    {
        if ( unlockSlotPanel == null || unlockSlotPanel.activeInHierarchy )
        {
            return;
        }
        unlockSlotPanel.SetActive( true );
        unlockSlotPanel.GetComponent<UnlockNewSlotPanel>().Init( slot );
    }

    /// <summary>
    /// Adds a Blur component to the main camera the first time it is needed, then enables it. It
    /// raises the counter on every call, so each blurred dialog must be matched by one CloseDialog
    /// call.
    /// </summary>
    private void BlurBackground()
    {
        ++_blurCount;
        Blur blur = Camera.main.GetComponent<Blur>();
        if ( blur == null )
        {
            blur = Camera.main.gameObject.AddComponent<Blur>();
        }
        blur.enabled = true;
    }

    /// <summary>
    /// The count is clamped at zero so extra close calls cannot drive it negative. For example,
    /// with two blurred dialogs open, the first close goes 2→1 and the blur stays, and the second
    /// goes 1→0 and disables it. The Camera.main check skips the camera work when no main camera
    /// exists.
    /// </summary>
    public void CloseDialog()
    {
        --_blurCount;
        if ( _blurCount < 0 )
        {
            _blurCount = 0;
        }
        if ( Camera.main != null && _blurCount == 0 )
        {
            Blur blur = Camera.main.GetComponent<Blur>();
            if ( blur )
            {
                blur.enabled = false;
            }
        }
    }

    /// <summary>
    /// Adds the dialog to the list with no duplicate check. A dialog shown twice needs two
    /// HideDialog calls before Showing turns false.
    /// </summary>
    public void ShowDialog( PanelBase dialog )
    {
        _showedDialogs.Add( dialog );
    }

    /// <summary>
    /// List.Remove takes out only the first matching entry and does nothing if the dialog is not in
    /// the list.
    /// </summary>
    public void HideDialog( PanelBase dialog )
    {
        _showedDialogs.Remove( dialog );
    }

    /// <summary>
    /// Returns the entry at index 0, which is the earliest one still registered, or null when the
    /// list is empty.
    /// </summary>
    public PanelBase GetLastDialog()
    {
        return _showedDialogs.ElementAtOrDefault( 0 );
    }

    /// <summary>
    /// The active-in-hierarchy guard stops a repeat call while the dialog is open from raising the
    /// blur counter a second time. The other Show methods use the same guard.
    /// </summary>
    public void ShowUnlockLocationDialog()
    {
        if ( unlockLocationDialog == null || unlockLocationDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        unlockLocationDialog.SetActive( true );
    }

    public void ShowTurretInfoDialog( TurretItem item )
    {
        if ( turretInfoDialog == null || turretInfoDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        turretInfoDialog.SetActive( true );
        // Init runs after SetActive, so the dialog object is already active when InitWithProfile
        // is called.
        turretInfoDialog.GetComponent<TurretInfoDialog>().InitWithProfile( item );
    }

    public void ShowTurretFusionDialog( TurretItem item )
    {
        if ( turretFusionDialog == null || turretFusionDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        turretFusionDialog.SetActive( true );
        turretFusionDialog.GetComponent<TurretFusionDialog>().InitWithTurret( item );
    }

    /// <summary>
    /// Only Builder opens the builder dialog. Every other tool type falls through to the location
    /// dialog.
    /// </summary>
    public void ShowToolDialog( ToolItemType t )
    {
        if ( t == ToolItemType.Builder )
        {
            ShowTurretBuilderDialog();
        }
        else
        {
            ShowTurretLocationDialog();
        }
    }

    public void ShowTurretBuilderDialog()
    {
        if ( turretBuilderDialog == null || turretBuilderDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        turretBuilderDialog.SetActive( true );
    }

    public void ShowTurretLocationDialog()
    {
        if ( turretLocationDialog == null || turretLocationDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        turretLocationDialog.SetActive( true );
    }

    public void ShowDoubleDamageDialog()
    {
        if ( doubleDamageDialog == null || doubleDamageDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        doubleDamageDialog.SetActive( true );
    }

    public void ShowDoubleIncomeDialog()
    {
        if ( doubleIncomeDialog == null || doubleIncomeDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        doubleIncomeDialog.SetActive( true );
    }

    public void ShowSettingDialog()
    {
        if ( settingDialog == null || settingDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        settingDialog.SetActive( true );
    }

    /// <summary>
    /// The chest panel is set up before it is activated and does not blur the background. Its
    /// completion callback is passed on to the panel's Init.
    /// </summary>
    public void OpenChest( ChestType t, Action call = null )
    {
        if ( openChestPanel == null || openChestPanel.activeInHierarchy )
        {
            return;
        }
        openChestPanel.GetComponent<OpenChestPanel>().InitWithChestType( t, call );
        openChestPanel.SetActive( true );
    }

    public void OpenChest( ChestType t, List<ChestContentDetail> content, Action call = null )
    {
        if ( openChestPanel == null || openChestPanel.activeInHierarchy )
        {
            return;
        }
        openChestPanel.GetComponent<OpenChestPanel>().InitWithChestContent( t, content, call );
        openChestPanel.SetActive( true );
    }

    /// <summary>
    /// Looks up the chest by item id and opens it by its chest type. An id with no matching chest
    /// item does nothing.
    /// </summary>
    public void OpenChest( string itemId, Action call = null )
    {
        var chestItem = ItemManager.Instance.GetChestItem( itemId );
        if ( chestItem != null )
        {
            OpenChest( chestItem.type, call );
        }
    }

    public void ShowOfflineDialog( int num )
    {
        if ( offlineDialog == null || offlineDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        // The coin amount is set before activation, so the dialog already holds its value when it
        // becomes active.
        offlineDialog.GetComponent<OfflineDialog>().InitWithCoinNum( num );
        offlineDialog.SetActive( true );
    }

    public void ShowUnlockNewTurretPanel( string turretId )
    {
        if ( unlockTurretPanel == null || unlockTurretPanel.activeInHierarchy )
        {
            return;
        }
        // The unlock-turret panel is set up before activation and does not blur the background.
        unlockTurretPanel.GetComponent<UnlockNewTurretPanel>().Init( turretId );
        unlockTurretPanel.SetActive( true );
    }

    public void ShowFailedDialog()
    {
        if ( failedDialog == null || failedDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        failedDialog.SetActive( true );
    }

    public void ShowGetItemDialog( GameItem item, int num )
    {
        if ( getItemDialog == null || getItemDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        getItemDialog.SetActive( true );
        getItemDialog.GetComponent<GetItemDialog>().InitWithItem( item, num );
    }

    public void ShowGetItemDialog( List<GameItemCount> items )
    {
        if ( getItemDialog == null || getItemDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        getItemDialog.SetActive( true );
        getItemDialog.GetComponent<GetItemDialog>().InitWithItems( items );
    }

    public void ShowGetItemDialog( List<ChestContentDetail> items )
    {
        if ( getItemDialog == null || getItemDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        getItemDialog.SetActive( true );
        getItemDialog.GetComponent<GetItemDialog>().InitFromChest( items );
    }

    public void ShowSignInDialog()
    {
        if ( signInDialog == null || signInDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        signInDialog.SetActive( true );
    }

    public void ShowOnlineRewardDialog()
    {
        if ( onlineRewardDialog == null || onlineRewardDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        onlineRewardDialog.SetActive( true );
    }

    public void ShowConfirmDialog( string text, Action callback = null )
    {
        if ( confirmDialog == null || confirmDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        confirmDialog.SetActive( true );
        confirmDialog.GetComponent<ConfirmDialog>().InitWithText( text, callback );
    }

    public void ShowHigherTurretDialog()
    {
        if ( higherTurretDialog == null || higherTurretDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        higherTurretDialog.SetActive( true );
    }

    public void ShowFreeCoinsDialog()
    {
        if ( freeCoinsDialog == null || freeCoinsDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        freeCoinsDialog.SetActive( true );
    }

    public void ShowNoEscapeDialog()
    {
        if ( noEscapeDialog == null || noEscapeDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        noEscapeDialog.SetActive( true );
    }

    /// <summary>
    /// This panel, unlike the chest, slot and turret panels, raises the blur counter, so
    /// CloseDialog must also be called when it closes.
    /// </summary>
    public void ShowStageRewardPanel( StageReward reward )
    {
        if ( stageRewardPanel == null || stageRewardPanel.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        stageRewardPanel.GetComponent<StageRewardPanel>().Init( reward );
        stageRewardPanel.SetActive( true );
    }

    public void ShowHeavenlyWelfarePanel()
    {
        if ( heavenlyWelfarePanel == null || heavenlyWelfarePanel.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        heavenlyWelfarePanel.SetActive( true );
    }

    public void ShowChaserTaskDialog()
    {
        if ( chaserTaskDialog == null || chaserTaskDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        chaserTaskDialog.SetActive( true );
    }

    /// <summary>
    /// Opens without a blur, so the blur counter does not change.
    /// </summary>
    public void ShowGetTurretDialog( Sprite sp, int lv )
    {
        if ( getTurretDialog == null || getTurretDialog.activeInHierarchy )
        {
            return;
        }
        getTurretDialog.SetActive( true );
        getTurretDialog.GetComponent<GetTurretDialog>().Init( sp, lv );
    }

    public void ShowLeaderboardDialog()
    {
        if ( leaderboardDialog == null || leaderboardDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        leaderboardDialog.SetActive( true );
    }

    public void ShowUpgradeHeroSkinDialog( HeroItem item )
    {
        if ( upgradeSkinDialog == null || upgradeSkinDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        upgradeSkinDialog.SetActive( true );
        upgradeSkinDialog.GetComponent<HeroUpgradeSkinDialog>().Init( item );
    }

    public void ShowFireSupportDialog( TurretType t )
    {
        if ( fireSupportDialog == null || fireSupportDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        fireSupportDialog.SetActive( true );
        fireSupportDialog.GetComponent<FireSupportDialog>().InitWithType( t );
    }

    /// <summary>
    /// Passes all texts, the event name and the reward callback straight to the video dialog's
    /// InitDialog.
    /// </summary>
    public void ShowVideoDialog( string title, string desc, string btnStr, string eventName, Action callback )
    {
        if ( videoDialog == null || videoDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        videoDialog.SetActive( true );
        videoDialog.GetComponent<VideoDialog>().InitDialog( title, desc, btnStr, eventName, callback );
    }

    /// <summary>
    /// The dialog receives the current text and the ad flag. The callback receives a string, which
    /// is passed on unchanged to RenameDialog.
    /// </summary>
    public void ShowRenameDialog( string originalText, bool isAd, Action<string> callback )
    {
        if ( renameDialog == null || renameDialog.activeInHierarchy )
        {
            return;
        }
        BlurBackground();
        renameDialog.SetActive( true );
        renameDialog.GetComponent<RenameDialog>().InitDialog( originalText, isAd, callback );
    }
}
