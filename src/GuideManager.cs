using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs step-by-step tutorials over gameplay. A GuideData entry becomes active (_guideData), and
/// DoGuideRoutine keeps calling StartGuide to draw the mask, tip text and highlight for the current
/// Step. Static gameplay events and the public Guide overloads raise Step, and FinishGuide tears
/// the mask down.
/// </summary>
public class GuideManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other scripts reach the manager through this field once its object has
    /// woken.
    /// </summary>
    public static GuideManager inst;
    /// <summary>
    /// Searched with List.Find by targetLevel or by type, so when two entries share a level or
    /// type, only the earlier one in list order is ever used.
    /// </summary>
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<GuideData> guides;
    /// <summary>
    /// Instantiated by CreateMask only while _mask is null. The prefab must carry a GuideMask
    /// component, because the GetComponent result is used without a check.
    /// </summary>
    public GameObject maskPrefab;
    /// <summary>
    /// Blocks the level, failure and hero-skill guides. The recycle guide started from
    /// OnBuyTurretEvent, and FinishGuide(GuideType), do not read this flag.
    /// </summary>
    public bool skipGuide;

    /// <summary>
    /// The active guide. Its Step is shared state: event handlers, NextStep and the public Guide
    /// overloads write it, and the wait in DoGuideRoutine reads it.
    /// </summary>
    GuideData _guideData;
    /// <summary>
    /// The one mask instance, reused and reparented by CreateMask across steps. Only FinishGuide()
    /// destroys it and sets it back to null.
    /// </summary>
    GuideMask _mask;
    /// <summary>
    /// Objects given an override-sorting Canvas for highlighting. ClearHighlight strips those
    /// components and empties the list.
    /// </summary>
    readonly List<GameObject> _highlightTargets = new List<GameObject>();

    /// <summary>
    /// Copies the container's plates into a new List on each access, so that Find can be used on
    /// them.
    /// </summary>
    List<TurretPlate> Plates => GameManager.inst.platesContainer.plates.ToList();

    List<TurretPlate> Slots => GameManager.inst.slotsContainer.plates.ToList();

    /// <summary>
    /// Falls back to None when no guide is active, and GuideStep falls back to 0.
    /// </summary>
    public GuideType GuideType => _guideData?.type ?? GuideType.None;
    public int GuideStep => _guideData?.Step ?? 0;
    /// <summary>
    /// Handle of the running DoGuideRoutine. Every path that starts a new one stops this one first,
    /// so only one routine waits on _guideData.
    /// </summary>
    Coroutine _coroutine;
    /// <summary>
    /// The Step value the routine is waiting for. For example, when the loop starts at Step 1, this
    /// is 2; once Step becomes 2, StartGuide redraws and this becomes 3.
    /// </summary>
    int _nextStep;

    /// <summary>
    /// Set by StartGuide and cleared by FinishGuide(). OnTurretMergeEvent ignores merges while it
    /// is false.
    /// </summary>
    public bool Guiding { get; set; }

    void Awake()
    {
        inst = this;
    }

    void OnEnable()
    {
        // Subscriptions to static events. They are paired one for one with the removals in
        // OnDisable, so a disabled manager stops reacting.
        GameManager.StartEvent += OnStartEvent;
        StageModeController.BuyTurretEvent += OnBuyTurretEvent;
        StageModeController.FailedEvent += OnFailedEvent;
        Turret.MergeEvent += OnTurretMergeEvent;
        Turret.ChangeLocationEvent += OnTurretChangeLocation;
        Turret.RecycleEvent += OnRecycleTurretEvent;
        HeroManager.HeroSkillActiveEvent += OnHeroSkillActive;
    }

    void OnDisable()
    {
        GameManager.StartEvent -= OnStartEvent;
        StageModeController.BuyTurretEvent -= OnBuyTurretEvent;
        StageModeController.FailedEvent -= OnFailedEvent;
        Turret.MergeEvent -= OnTurretMergeEvent;
        Turret.ChangeLocationEvent -= OnTurretChangeLocation;
        Turret.RecycleEvent -= OnRecycleTurretEvent;
        HeroManager.HeroSkillActiveEvent -= OnHeroSkillActive;
    }

    /// <summary>
    /// At each start, stops any running guide routine, even when skipGuide is set. It then replaces
    /// _guideData with the guide whose targetLevel matches the current stage, and runs it only if
    /// that guide is not finished.
    /// </summary>
    void OnStartEvent()
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        if (skipGuide) return;
        _guideData = guides.Find(x => x.targetLevel == UserDataManager.CurrentStage);
        if (_guideData != null && !_guideData.Finished)
        {
            _coroutine = StartCoroutine(DoGuideRoutine());
        }
    }

    void OnFailedEvent()
    {
        // Leaves early while an unfinished guide is active, while BestStage is below the
        // configured doubleStage, or when skipping. For example, with BestStage 3 and doubleStage
        // 5, no DamageX2 guide starts.
        if ((_guideData != null && !_guideData.Finished) || UserDataManager.BestStage < GameConfig.Instance.doubleStage || skipGuide) return;
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        _guideData = guides.Find(x => x.type == GuideType.DamageX2);
        if (_guideData != null && !_guideData.Finished)
        {
            _coroutine = StartCoroutine(DoGuideRoutine());
        }
    }

    void OnHeroSkillActive()
    {
        // Starts the HeroSkill guide only when no unfinished guide is active, so it never
        // interrupts a guide already running.
        if ((_guideData != null && !_guideData.Finished) || skipGuide) return;
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        _guideData = guides.Find(x => x.type == GuideType.HeroSkill);
        if (_guideData != null && !_guideData.Finished)
        {
            _coroutine = StartCoroutine(DoGuideRoutine());
        }
    }

    /// <summary>
    /// Purchases drive the buying phase of the guides. Merge guides advance only while Step is
    /// below 5 (steps 1 to 4), and DragToNew advances only from step 1.
    /// </summary>
    void OnBuyTurretEvent()
    {
        if (_guideData != null && !_guideData.Finished)
        {
            switch (_guideData.type)
            {
                case GuideType.Merge1:
                case GuideType.Merge2:
                    if (_guideData.Step < 5)
                    {
                        NextStep();
                    }

                    break;
                case GuideType.DragToNew:
                    if (_guideData.Step == 1)
                    {
                        NextStep();
                    }

                    break;
            }
        }
        else if (!GameManager.inst.IsCanMerge())
        {
            var recycleGuide = guides.Find(x => x.type == GuideType.RecycleTurret);
            if (recycleGuide != null && !recycleGuide.Finished)
            {
                _guideData = recycleGuide;
                if (_coroutine != null)
                {
                    StopCoroutine(_coroutine);
                }

                _coroutine = StartCoroutine(DoGuideRoutine());
            }
        }
    }

    void OnRecycleTurretEvent(Turret t)
    {
        // Any recycle completes the recycle guide. It is torn down fully if it is active, and
        // otherwise only marked finished.
        FinishGuide(GuideType.RecycleTurret);
    }

    void OnTurretMergeEvent()
    {
        if (_guideData == null || _guideData.Finished || !Guiding) return;
        // For Merge2, any merge at step 8 ends the guide, and a merge at any other step advances
        // it.
        if (_guideData.type == GuideType.Merge2)
        {
            if (_guideData.Step == 8)
            {
                FinishGuide();
            }
            else
            {
                NextStep();
            }
        }

        // Merge1 steps 5 to 7 each move forward on a merge. Step 8 instead waits for a move
        // into a slot.
        if (_guideData.type == GuideType.Merge1 && _guideData.Step >= 5 && _guideData.Step <= 7)
        {
            NextStep();
        }
    }

    /// <summary>
    /// Moving a turret either completes a drag guide or redraws the current step. StartGuide runs
    /// without Step changing, so the finger hint follows the new board layout.
    /// </summary>
    void OnTurretChangeLocation(bool isSlot)
    {
        if (_guideData == null || _guideData.Finished) return;
        if (_guideData.type == GuideType.Merge1 || _guideData.type == GuideType.Merge2)
        {
            // Only in the merge and slot phase (steps 5 to 8) does a move matter. A drop into a
            // slot at step 8 finishes the guide, and any other move just redraws.
            if (_guideData.Step >= 5 && _guideData.Step <= 8)
            {
                if (isSlot && _guideData.Step == 8)
                {
                    FinishGuide();
                }
                else
                {
                    StartGuide();
                }
            }
        }

        // DragToNew finishes on any move into a slot, whatever its Step. A move elsewhere redraws
        // the hint.
        if (_guideData.type == GuideType.DragToNew)
        {
            if (isSlot)
            {
                FinishGuide();
            }
            else
            {
                StartGuide();
            }
        }
    }

    /// <summary>
    /// Waits for ret, then waits until the end of that frame before invoking call, so the callback
    /// runs after the frame in which the awaited condition became true.
    /// </summary>
    IEnumerator DoRoutine(IEnumerator ret, Action call)
    {
        yield return ret;
        yield return new WaitForEndOfFrame();
        call?.Invoke();
    }

    /// <summary>
    /// Saves Time.timeScale before the first StartGuide, because many steps set it to 0. The saved
    /// value is restored only after the loop ends, which happens when the guide finishes.
    /// </summary>
    IEnumerator DoGuideRoutine()
    {
        var timeScale = Time.timeScale;
        if (_guideData != null)
        {
            if (_guideData.type == GuideType.Merge2)
            {
                // Merge2 does not start until the player can afford it. GetAllCoins, which counts
                // board turrets at their purchase value, must reach four buy costs, and slot 0
                // must hold a Lv 3 turret. For example, with a cost of 10, 40 is needed.
                var slot = Slots[0];
                yield return new WaitUntil(() =>
                {
                    return GetAllCoins() >= 4 * StageManager.BuyTurretCosts && slot.Target && slot.Target.Lv == 3;
                });
            }

            _nextStep = _guideData.Step + 1;
            // Each pass draws the current step, then blocks until Step equals _nextStep or the
            // guide finishes. The step just left (_nextStep - 1) is then reported to tracking.
            while (_guideData != null && !_guideData.Finished)
            {
                StartGuide();
                yield return new WaitUntil(() => _nextStep == _guideData.Step || _guideData.Finished);
                TrackingManager.GetInstance().FinishTutorial(_guideData.type, (_nextStep - 1) );
                _nextStep++;
            }
        }

        // Gives the saved time scale back through the last open dialog when there is one, so that
        // dialog applies it. Otherwise it is set directly.
        var dialog = DialogManager.Inst.GetLastDialog();
        if (dialog)
        {
            dialog.SetTimeScale(timeScale);
        }
        else
        {
            Time.timeScale = timeScale;
        }

        yield return 0;
    }

    /// <summary>
    /// Dispatches on type and Step. Each branch shows a tip and either highlights one object
    /// through GuideClick or loops a finger animation through GuideMove. It runs again on every
    /// step change and turret move, so branches rely on CreateMask reusing the one mask.
    /// </summary>
    void StartGuide()
    {
        Guiding = true;
        var mainCanvas = UIController.share.mainCanvas.transform;
        var dialogCanvas = UIController.share.dialogCanvas.transform;
        // Merge1 steps 1 to 4 point at the buy button, steps 5 to 7 animate a merge, and step 8
        // drags a board turret to slot 0. Steps 9 and up draw nothing here.
        if (_guideData.type == GuideType.Merge1 && _guideData.Step < 9)
        {
            Time.timeScale = 0;
            CreateMask(mainCanvas);
            _mask.ShowTip(_guideData.Text, UIController.share.buyBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
            if (_guideData.Step <= 4)
            {
                GuideClick(mainCanvas, UIController.share.buyBtn.gameObject);
            }
            else if (_guideData.Step >= 5 && _guideData.Step <= 8)
            {
                _mask.FadeOut();
                if (_guideData.Step < 8)
                {
                    GuideMerge();
                }
                else
                {
                    GuidePutSlot(null, Slots[0].transform);
                }
            }
        }

        // Merge2 derives its step from the board instead of the stored Step. count is the sum of
        // the turret levels, so two Lv 1 turrets give count 2, which sets Step 3, TextIndex 2,
        // _nextStep 4 and guideTexts[2].
        if (_guideData.type == GuideType.Merge2 && _guideData.Step < 9)
        {
            Time.timeScale = 0;
            CreateMask(mainCanvas);
            var turretOnPlates = GameManager.inst.GetTurretOnPlates();
            var count = 0;
            foreach (var turret in turretOnPlates) count += turret.Lv;
            var lv3Turret = turretOnPlates.Find(x => x.Lv == 3);
            // A Lv 3 turret on the board jumps straight to step 8. It uses text 7 and animates
            // that turret into the first slot.
            if (lv3Turret != null)
            {
                _mask.FadeOut();
                _mask.ShowTip(_guideData.guideTexts[7], UIController.share.buyBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                var slots = GameManager.inst.slotsContainer.plates;
                GuidePutSlot(lv3Turret.transform, slots[0].transform);
                _guideData.Step = 8;
            }
            else if (count < 4)
            {
                _guideData.Step = count + 1;
                _guideData.TextIndex = count;
                _nextStep = _guideData.Step + 1;
                _mask.ShowTip(_guideData.guideTexts[count], UIController.share.buyBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                GuideClick(mainCanvas, UIController.share.buyBtn.gameObject);
            }
            else
            {
                _mask.FadeOut();
                // With levels summing to 4 or more and no Lv 3 turret, the text index is 8 minus
                // the number of turrets. Lv2+Lv1+Lv1 (three turrets) picks guideTexts[5], and
                // Lv2+Lv2 (two turrets) picks guideTexts[6].
                _mask.ShowTip(_guideData.guideTexts[8 - turretOnPlates.Count], UIController.share.buyBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                GuideMerge();
            }
        }

        if (_guideData.type == GuideType.DragToNew)
        {
            // Needs an unlocked empty slot. Without one, the guide finishes at once instead of
            // pointing at nothing.
            var empty = Slots.Find(x => x.Target == null && !x.IsLocked);
            if (empty)
            {
                Time.timeScale = 0;
                CreateMask(mainCanvas);
                var turretOnPlates = GameManager.inst.GetTurretOnPlates();
                // With at least 5 coins and an empty board, the player is sent to buy first.
                // Otherwise, any board turret is dragged to the empty slot.
                if (ItemManager.Coins >= 5 && turretOnPlates.Count == 0)
                {
                    _mask.ShowTip(_guideData.guideTexts[0], UIController.share.buyBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                    GuideClick(mainCanvas, UIController.share.buyBtn.gameObject);
                }
                else
                {
                    _mask.FadeOut();
                    _mask.ShowTip(_guideData.guideTexts[1], UIController.share.buyBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                    GuidePutSlot(null, empty.transform);
                }
            }
            else
            {
                FinishGuide();
            }
        }

        // UpgradeTurret: step 1 points at the turret button. Step 2 points at the first card of
        // the first card container once the panel is active. Step 3 points at the upgrade button
        // of the info dialog.
        if (_guideData.type == GuideType.UpgradeTurret)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                GuideClick(mainCanvas, UIController.share.turretBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.turretBtn.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
            }

            if (_guideData.Step == 2)
            {
                var dialog = FindObjectOfType<TurretPanel>();
                // The panel is looked up once, here. DoRoutine then polls that same reference
                // until it is active, before reading its card children.
                StartCoroutine(DoRoutine(new WaitUntil(() => dialog != null && dialog.gameObject.activeInHierarchy), () =>
                {
                    var bg = dialog.cardContainers[0].cardParent.GetChild(0);
                    GuideClick(mainCanvas, bg.gameObject);
                    _mask.ShowTip(_guideData.Text, bg.position, GuideMask.DialogAlignment.LowerLeft, 50);
                }));
            }

            if (_guideData.Step == 3)
            {
                var dialog = FindObjectOfType<TurretInfoDialog>();
                // Draws only if the info dialog is already active when StartGuide runs. Otherwise
                // this step shows nothing until the next redraw.
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    var button = dialog.upgradeBtn;
                    GuideClick(dialogCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.Text, button.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }
        }

        // FreeRewards points at the shop button, then at the free gem item, then at the free
        // chest. Steps 2 and 3 draw only while ShopPanel.inst exists.
        if (_guideData.type == GuideType.FreeRewards)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                var target = UIController.share.shopBtn.gameObject;
                GuideClick(mainCanvas, target);
                _mask.ShowTip(_guideData.Text, target.transform.position, GuideMask.DialogAlignment.LowerRight, 50);
            }

            if (_guideData.Step == 2 &&
                ShopPanel.inst != null)
            {
                var button = ShopPanel.inst.freeGemItem.getButton;
                GuideClick(mainCanvas, button.gameObject);
                _mask.ShowTip(_guideData.Text, button.transform.position, GuideMask.DialogAlignment.UpperRight, 50);
            }

            if (_guideData.Step == 3 &&
                ShopPanel.inst != null)
            {
                var button = ShopPanel.inst.freeChest.getButton;
                GuideClick(mainCanvas, button.gameObject);
                _mask.ShowTip(_guideData.Text, button.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
            }
        }

        // UpgradeBuilder mirrors UpgradeTurret. Step 2 targets the panel's builder transform with
        // the tip above it, and step 3 targets the builder dialog's upgrade button on the dialog
        // canvas.
        if (_guideData.type == GuideType.UpgradeBuilder)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                GuideClick(mainCanvas, UIController.share.turretBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.turretBtn.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
            }

            if (_guideData.Step == 2)
            {
                var dialog = FindObjectOfType<TurretPanel>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    var button = dialog.builder;
                    GuideClick(mainCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.Text, button.position, 
                        GuideMask.DialogAlignment.UpperCenter, 150);
                }
            }

            if (_guideData.Step == 3)
            {
                var dialog = FindObjectOfType<TurretBuilderDialog>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    var button = dialog.upgradeButton;
                    GuideClick(dialogCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.Text, button.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }
        }

        // AutoMerge highlights the auto-merge button, then the auto-buy button. It uses guideTexts
        // by position instead of Text.
        if (_guideData.type == GuideType.AutoMerge)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                GuideClick(mainCanvas, UIController.share.autoMergeBtn.gameObject);
                _mask.ShowTip(_guideData.guideTexts[0], UIController.share.autoMergeBtn.transform.position,
                    GuideMask.DialogAlignment.LowerRight, 30);
            }

            if (_guideData.Step == 2)
            {
                GuideClick(mainCanvas, UIController.share.autoBuyBtn.gameObject);
                _mask.ShowTip(_guideData.guideTexts[1], UIController.share.autoBuyBtn.transform.position,
                    GuideMask.DialogAlignment.LowerRight, 30);
            }
        }

        if (_guideData.type == GuideType.SelectNewTurret)
        {
            // If the turret panel is already open, step 1 is skipped by raising Step. Because the
            // step checks that follow are separate ifs, the same call then draws step 2.
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                var dialog = FindObjectOfType<TurretPanel>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    _guideData.Step++;
                }
                else
                {
                    GuideClick(mainCanvas, UIController.share.turretBtn.gameObject);
                    _mask.ShowTip(_guideData.Text, UIController.share.turretBtn.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
                }
            }

            if (_guideData.Step == 2)
            {
                var dialog = FindObjectOfType<TurretPanel>();
                StartCoroutine(DoRoutine(new WaitUntil(() => dialog != null && dialog.gameObject.activeInHierarchy), () =>
                {
                    // Unlike UpgradeTurret, this targets the second card (child index 1) of the
                    // first container.
                    var bg = dialog.cardContainers[0].cardParent.GetChild(1);
                    GuideClick(mainCanvas, bg.gameObject);
                    _mask.ShowTip(_guideData.Text, bg.position, GuideMask.DialogAlignment.LowerLeft, 50);
                }));
            }

            if (_guideData.Step == 3)
            {
                var dialog = FindObjectOfType<TurretInfoDialog>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    var button = dialog.selectBtn;
                    GuideClick(dialogCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.Text, button.transform.parent.TransformPoint(button.transform.localPosition), GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }
        }

        // DamageX2: step 1 highlights the double-damage button. Steps 2 and 3 draw only while
        // DoubleDamageDialog is active: the video button, then the close button with the tip
        // dialog hidden. Step 4 highlights the double-earning button.
        if (_guideData.type == GuideType.DamageX2)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                GuideClick(mainCanvas, UIController.share.doubleDamageBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.doubleDamageBtn.transform.position,
                    GuideMask.DialogAlignment.LowerLeft, 50);
            }

            var dialog = FindObjectOfType<DoubleDamageDialog>();
            if (dialog != null && dialog.gameObject.activeInHierarchy)
            {
                if (_guideData.Step == 2)
                {
                    var button = dialog.videoButton;
                    GuideClick(dialogCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.Text, button.transform.parent.TransformPoint(button.transform.localPosition), GuideMask.DialogAlignment.LowerCenter, 50);
                }

                if (_guideData.Step == 3)
                {
                    GuideClick(dialogCanvas, dialog.closeButton);
                    _mask.ShowDialog(false);
                }
            }

            if (_guideData.Step == 4)
            {
                GuideClick(mainCanvas, UIController.share.doubleEarningBtn.gameObject);
                _mask.ShowTip(_guideData.Text, UIController.share.doubleEarningBtn.transform.position,
                    GuideMask.DialogAlignment.LowerRight, 50);
            }
        }

        // The recycle guide has a single drawing whatever its Step. The mask must be created
        // before GuideRecycle, because GuideRecycle converts positions into the mask's rectangle.
        if (_guideData.type == GuideType.RecycleTurret)
        {
            Time.timeScale = 0;
            CreateMask(mainCanvas);
            _mask.FadeOut();
            _mask.ShowTip(_guideData.Text, UIController.share.buyBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
            GuideRecycle();
        }

        // Tech: step 1 refreshes and highlights the tech button. Step 2 waits until the tech panel
        // is open and the first slot's icon is hidden. Step 3 runs GuideEquipTechStart. Step 4
        // highlights the first bag slot.
        if (_guideData.type == GuideType.Tech)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                UIController.share.techButton.Refresh();
                GuideClick(mainCanvas, UIController.share.techButton.gameObject);
                _mask.ShowTip(_guideData.guideTexts[0], UIController.share.techButton.transform.position, GuideMask.DialogAlignment.UpperLeft, 50);
            }

            if (_guideData.Step == 2)
            {
                StartCoroutine(DoRoutine(new WaitUntil(() => UIController.share.techPanel.activeSelf && !TechPanel.inst.firstSlot.techIcon.gameObject.activeSelf), () =>
                {
                    var button = TechPanel.inst.firstSlot;
                    GuideClick(mainCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.guideTexts[1], button.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }));
            }

            if (_guideData.Step == 3)
            {
                StartCoroutine(GuideEquipTechStart());
            }

            if (_guideData.Step == 4)
            {
                StartCoroutine(DoRoutine(new WaitUntil(() => UIController.share.techPanel.activeSelf), () =>
                {
                    var button = TechPanel.inst.firstBagSlot;
                    GuideClick(mainCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.guideTexts[3], button.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
                }));
            }
        }

        // Hero: step 1 highlights the turret button. Steps 2 and 3 point at the HeroPanel's
        // upgrade button and select button, drawn only while that panel is active.
        if (_guideData.type == GuideType.Hero)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                GuideClick(mainCanvas, UIController.share.turretBtn.gameObject);
                _mask.ShowTip(_guideData.guideTexts[0], UIController.share.turretBtn.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
            }

            if (_guideData.Step == 2)
            {
                var dialog = FindObjectOfType<HeroPanel>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    var button = dialog.upgradeBtn;
                    GuideClick(mainCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.guideTexts[1], button.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }

            if (_guideData.Step == 3)
            {
                var dialog = FindObjectOfType<HeroPanel>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    var button = dialog.selectBtn;
                    GuideClick(mainCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.guideTexts[2], button.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }
        }

        // HeroSkill has only step 1, which highlights the hero skill button on MainPanel.
        if (_guideData.type == GuideType.HeroSkill)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                var btn = MainPanel.inst.heroSkillBtn;
                GuideClick(mainCanvas, btn);
                _mask.ShowTip(_guideData.Text, btn.transform.position, GuideMask.DialogAlignment.UpperRight, 50);
            }
        }

        if (_guideData.type == GuideType.TurretFusion)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                GuideClick(mainCanvas, UIController.share.turretBtn.gameObject);
                _mask.ShowTip(_guideData.guideTexts[0], UIController.share.turretBtn.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
            }

            if (_guideData.Step == 2)
            {
                var dialog = FindObjectOfType<TurretPanel>();
                StartCoroutine(DoRoutine(new WaitUntil(() => dialog != null && dialog.gameObject.activeInHierarchy), () =>
                {
                    var container = dialog.cardContainers[0].cardParent;
                    // Targets the last child of the first card container, so the card chosen
                    // follows how many cards that container holds.
                    var bg = container.GetChild(container.childCount - 1);
                    GuideClick(mainCanvas, bg.gameObject);
                    _mask.ShowTip(_guideData.guideTexts[1], bg.position, GuideMask.DialogAlignment.MiddleRight, 50);
                }));
            }

            if (_guideData.Step == 3)
            {
                var dialog = FindObjectOfType<TurretInfoDialog>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    var button = dialog.fusionBtn;
                    GuideClick(dialogCanvas, button.gameObject);
                    _mask.ShowTip(_guideData.guideTexts[2], button.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }
        }

        // PVE: step 1 highlights the PVE button, after refreshing the tech button. Steps 2 and 3
        // highlight the start button of whichever PVE dialog is active.
        if (_guideData.type == GuideType.PVE)
        {
            if (_guideData.Step == 1)
            {
                Time.timeScale = 0;
                UIController.share.techButton.Refresh();
                GuideClick(mainCanvas, UIController.share.pveButton.gameObject);
                _mask.ShowTip(_guideData.guideTexts[0], UIController.share.pveButton.transform.position, GuideMask.DialogAlignment.LowerLeft, 50);
            }

            if (_guideData.Step == 2)
            {
                var dialog = FindObjectOfType<PVERankPanel>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    GuideClick(mainCanvas, dialog.startBtn);
                    _mask.ShowTip(_guideData.guideTexts[1], dialog.startBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }

            if (_guideData.Step == 3)
            {
                var dialog = FindObjectOfType<PVETurretSelectDialog>();
                if (dialog != null && dialog.gameObject.activeInHierarchy)
                {
                    GuideClick(mainCanvas, dialog.startBtn);
                    _mask.ShowTip(_guideData.guideTexts[2], dialog.startBtn.transform.position, GuideMask.DialogAlignment.LowerCenter, 50);
                }
            }
        }
    }
    
    /// <summary>
    /// Entry point for UI clicks. For the panel-based types it advances with NextStep only from
    /// steps 1 and 2, so the last step is left to Guide(type, step) or FinishGuide(type). For
    /// DamageX2, steps 3 and up raise Step without moving TextIndex.
    /// </summary>
    public void Guide()
    {
        if (_guideData == null) return;
        if (_guideData.type == GuideType.UpgradeTurret ||
            _guideData.type == GuideType.FreeRewards ||
            _guideData.type == GuideType.UpgradeBuilder ||
            _guideData.type == GuideType.SelectNewTurret ||
            _guideData.type == GuideType.TurretFusion)
        {
            if (_guideData.Step <= 2)
            {
                NextStep();
            }
        }
        if (_guideData.type == GuideType.DamageX2)
        {
            if (_guideData.Step <= 2)
            {
                NextStep();
            }
            else if (_guideData != null)
            {
                _guideData.Step++;
            }
        }
    }

    /// <summary>
    /// Moves Step and TextIndex together, so the two stay in step while a guide advances one stage
    /// at a time.
    /// </summary>
    void NextStep()
    {
        if (_guideData != null)
        {
            _guideData.Step++;
            _guideData.TextIndex++;
        }
    }

    /// <summary>
    /// Advances only when the caller's type and step both match the active guide. For example, with
    /// UpgradeTurret at step 3, a repeated Guide(UpgradeTurret, 2) is ignored.
    /// </summary>
    public void Guide(GuideType type, int step)
    {
        if (_guideData == null || _guideData.type != type || _guideData.Step != step) return;
        _guideData.Step++;
    }

    /// <summary>
    /// Tears down the active guide. It needs a non-null _guideData. It does not restore
    /// Time.timeScale itself; DoGuideRoutine does that once its wait sees Finished.
    /// </summary>
    void FinishGuide()
    {
        Guiding = false;
        _guideData.Finished = true;
        if (_mask != null)
        {
            Destroy(_mask.gameObject);
            _mask = null;
        }

        ClearHighlight();
    }

    /// <summary>
    /// When the type is the active guide, it runs the full teardown. Otherwise it marks that guide
    /// finished and reports step 0 to tracking, only the first time; an already finished or unknown
    /// type does nothing.
    /// </summary>
    public void FinishGuide(GuideType type)
    {
        var guideData = guides.Find(x => x.type == type);
        if (guideData == null)
        {
            return;
        }

        if (guideData == _guideData)
        {
            FinishGuide();
            return;
        }

        if (!guideData.Finished)
        {
            guideData.Finished = true;
            TrackingManager.GetInstance().FinishTutorial(guideData.type, 0);
        }
    }

    /// <summary>
    /// Creates the mask on first use, then reparents and resets it. SetAsLastSibling makes it draw
    /// above its siblings, and a zero sizeDelta makes its rect equal to its anchor area.
    /// </summary>
    void CreateMask(Transform parent)
    {
        if (_mask == null)
        {
            _mask = Instantiate(maskPrefab).GetComponent<GuideMask>();
        }

        _mask.transform.SetParent(parent);
        _mask.transform.localRotation = Quaternion.identity;
        _mask.transform.localPosition = Vector3.zero;
        _mask.transform.localScale = Vector3.one;
        _mask.transform.SetAsLastSibling();
        (_mask.transform as RectTransform).sizeDelta = new Vector2(0, 0);
    }

    /// <summary>
    /// DestroyImmediate is used so that a GuideClick on the same target right after this finds no
    /// Canvas and adds a fresh one. The raycaster is removed first, because GraphicRaycaster
    /// requires a Canvas.
    /// </summary>
    void ClearHighlight()
    {
        foreach (var target in _highlightTargets)
        {
            if (target)
            {
                DestroyImmediate(target.GetComponent<GraphicRaycaster>());
                DestroyImmediate(target.GetComponent<Canvas>());
            }
        }
        _highlightTargets.Clear();
    }

    /// <summary>
    /// Lifts one object above the mask. It gets an override-sorting Canvas at order 2, plus a
    /// GraphicRaycaster so it still takes clicks. Earlier highlights are cleared first, and a null
    /// target only creates the mask.
    /// </summary>
    public void GuideClick(Transform targetRoot, GameObject highlightTarget)
    {
        if (targetRoot == null) return;
        ClearHighlight();
        CreateMask(targetRoot);
        if (highlightTarget)
        {
            var canvas = highlightTarget.GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = highlightTarget.AddComponent<Canvas>();
            }
            canvas.overrideSorting = true;
            canvas.sortingOrder = 2;
            if (highlightTarget.GetComponent<GraphicRaycaster>() == null)
            {
                highlightTarget.AddComponent<GraphicRaycaster>();
            }
            _mask.GuideClick(highlightTarget.transform);
            _highlightTargets.Add(highlightTarget);
        }
    }

    /// <summary>
    /// Loops the touch tip from begin to end over one second, without end. SetUpdate(true) runs the
    /// tween on unscaled time, so it animates while timeScale is 0. DOKill stops an earlier loop,
    /// so redraws do not stack tweens.
    /// </summary>
    public void GuideMove(Transform root, Vector3 begin, Vector3 end, bool highlight = false)
    {
        if (!highlight)
        {
            ClearHighlight();
        }
        CreateMask(root);
        _mask.touchTip.DOKill();
        _mask.finger.DORewind();
        _mask.touchTip.gameObject.SetActive(true);
        _mask.touchTip.transform.localPosition = begin;
        // begin and end are local positions inside the mask's rectangle, as produced by the
        // ScreenPointToLocalPointInRectangle calls in the callers.
        _mask.touchTip.DOLocalMove(end, 1).SetUpdate(true).SetAutoKill(true).SetLoops(-1);
    }

    /// <summary>
    /// Waits until the tech panel, the first tech and the first bag slot all exist, plus one end of
    /// frame. It then highlights both ends by hand and moves the finger from the tech icon to the
    /// bag slot. highlight true keeps the highlights GuideMove would otherwise clear.
    /// </summary>
    IEnumerator GuideEquipTechStart()
    {
        yield return new WaitUntil(() => UIController.share.techPanel.activeSelf && TechPanel.inst.firstTech && TechPanel.inst.firstBagSlot);
        yield return new WaitForEndOfFrame();
        var parent = UIController.share.mainCanvas.transform;
        CreateMask(parent);
        var firstTech = TechPanel.inst.firstTech.transform;
        _mask.ShowTip(_guideData.guideTexts[2], firstTech.position,  GuideMask.DialogAlignment.UpperCenter, 70);
        var canvas1 = TechPanel.inst.firstTech.icon.gameObject.AddComponent<Canvas>();
        TechPanel.inst.firstTech.icon.gameObject.AddComponent<GraphicRaycaster>();
        canvas1.overrideSorting = true;
        canvas1.sortingOrder = 2;
        _highlightTargets.Add(canvas1.gameObject);
        var canvas2 = TechPanel.inst.firstBagSlot.techIcon.transform.parent.gameObject.AddComponent<Canvas>();
        TechPanel.inst.firstBagSlot.techIcon.transform.parent.gameObject.AddComponent<GraphicRaycaster>();
        canvas2.overrideSorting = true;
        canvas2.sortingOrder = 2;
        _highlightTargets.Add(canvas2.gameObject);
        // World position to screen through Camera.main, then to a local point in the mask's
        // RectTransform, which is the space GuideMove places the touch tip in.
        var screenPos1 = Camera.main.WorldToScreenPoint(canvas1.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos1, Camera.main, out var localPos1);
        var screenPos2 = Camera.main.WorldToScreenPoint(canvas2.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos2, Camera.main, out var localPos2);
        GuideMove(parent, localPos1, localPos2, true);
    }

    /// <summary>
    /// Picks the lowest-level turret on the board. Because the comparison is strict, the first one
    /// found wins a tie. The finger moves from that turret to the recycle plate.
    /// </summary>
    public void GuideRecycle()
    {
        Turret lowestTurret = null;
        foreach (var plate in GameManager.inst.platesContainer.plates)
        {
            var turret = plate.Target;
            if (turret)
            {
                if (lowestTurret == null)
                {
                    lowestTurret = turret;
                }
                else if (turret.Lv < lowestTurret.Lv)
                {
                    lowestTurret = turret;
                }
            }
        }

        var screenPos1 = Camera.main.WorldToScreenPoint(lowestTurret.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos1, Camera.main, out var localPos1);
        var screenPos2 = Camera.main.WorldToScreenPoint(GameManager.inst.recyclePlate.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos2, Camera.main, out var localPos2);
        var parent = UIController.share.mainCanvas.transform;
        GuideMove(parent, localPos1, localPos2);
    }

    /// <summary>
    /// Finds the first pair in plate order whose turrets satisfy Equal, scanning each occupied
    /// plate against the later ones. The finger moves from the earlier plate to the later one.
    /// </summary>
    public void GuideMerge()
    {
        var mainCanvasTransform = UIController.share.mainCanvas.transform;
        Transform fromTurret = null, toTurret = null;
        var plates = GameManager.inst.platesContainer.plates;
        for (var i = 0; i < plates.Length; i++)
        {
            if (plates[i].Target)
            {
                for (var j = i + 1; j < plates.Length; j++)
                {
                    if (plates[j].Target && plates[i].Target.Equal(plates[j].Target))
                    {
                        fromTurret = plates[i].Target.transform;
                        toTurret = plates[j].Target.transform;
                        break;
                    }
                }
            }

            if (fromTurret && toTurret)
            {
                break;
            }
        }

        var screenPos1 = Camera.main.WorldToScreenPoint(fromTurret.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos1, Camera.main, out var localPos1);
        var screenPos2 = Camera.main.WorldToScreenPoint(toTurret.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos2, Camera.main, out var localPos2);
        GuideMove(mainCanvasTransform, localPos1, localPos2);
    }

    /// <summary>
    /// A null turret falls back to the first occupied plate. If the board is empty, the guide
    /// finishes, because there is nothing to drag.
    /// </summary>
    public void GuidePutSlot(Transform turret, Transform toSlot)
    {
        var mainCanvasTransform = UIController.share.mainCanvas.transform;
        if (turret == null)
        {
            var plate = Plates.Find(x => x.Target != null);
            if (plate != null)
            {
                turret = plate.Target.transform;
            }
        }

        if (turret == null)
        {
            FinishGuide();
            return;
        }

        var screenPos1 = Camera.main.WorldToScreenPoint(turret.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos1, Camera.main, out var localPos1);
        var screenPos2 = Camera.main.WorldToScreenPoint(toSlot.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_mask.transform as RectTransform, screenPos2, Camera.main, out var localPos2);
        GuideMove(mainCanvasTransform, localPos1, localPos2);
    }

    /// <summary>
    /// Total wealth: coins on hand plus each board turret valued at BuyTurretCosts * 2^(Lv-1). With
    /// a cost of 10, a Lv 3 turret counts 40 and a Lv 1 turret counts 10, so 20 coins plus one Lv 1
    /// turret gives 30.
    /// </summary>
    int GetAllCoins()
    {
        var turretOnPlates = GameManager.inst.GetTurretOnPlates();
        var coins = ItemManager.Coins;
        foreach (var turret in turretOnPlates)
        {
            coins += StageManager.BuyTurretCosts * (int)Math.Pow(2, turret.Lv - 1);
        }

        return coins;
    }

    /// <summary>
    /// Uses the same level lookup as OnStartEvent, but ignores skipGuide. It returns true only for
    /// an unfinished guide on the current stage.
    /// </summary>
    public bool HasGuide()
    {
        var guide = guides.Find(x => x.targetLevel == UserDataManager.CurrentStage);
        if (guide != null && !guide.Finished)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first guide of the given type, or null when none is listed.
    /// </summary>
    public GuideData GetGuide(GuideType type)
    {
        return guides.Find(x => x.type == type);
    }
}
