/*
 * Drives the stage-failed dialog, which offers recovery options: double-damage and double-income
 * video boosts, a free chest and a free gem reward, plus shortcuts to the turret and tech screens.
 * Once a second, Update sets each option's visibility, cooldown text and interactivity, and
 * reorders the option rows so available ones come first. The ad callbacks apply the rewards
 * themselves, with the same cap and bonus-counter rules as the boost dialogs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FailedDialog : DialogBase
{
    public GameObject damageTag;
    public GameObject damageBtn;
    public GameObject incomeTag;
    public GameObject incomeBtn;
    public GameObject freeChestVideoTag;
    public Text freeChestCd;
    public Button freeChestBtn;
    public GameObject freeGemVideoTag;
    public Text freeGemCd;
    public Button freeGemBtn;
    public ScrollRect view;

    private StoreItemData _freeGemData;
    private ChestItem _freeChestData;
    private float _timer;

    void OnEnable()
    {
        base.OnEnable();
        // Setting the timer to 1 makes the first Update after opening refresh at once. The scroll
        // view is reset to the top.
        _timer = 1;
        view.verticalNormalizedPosition = 1;
    }

    void Start()
    {
        base.Start();
        // Looks up the store gem entry with id "store_gems_1" and the Free chest once in Start.
        // Update and the click handlers use these cached references.
        _freeGemData = ShopManager.share.storeDatas[StoreItemType.Gem].Find( x => x.id == "store_gems_1" );
        _freeChestData = ItemManager.Instance.Chests[ChestType.Free];
    }

    void Update()
    {
        _timer += Time.unscaledDeltaTime;
        if ( _timer < 1.0f )
        {
            return;
        }
        _timer = 0;

        // serial is the next sibling index for an available option. Each available row takes the
        // next slot, and unavailable rows go to the end. For example, if only the damage and gem
        // options are available, the damage row gets index 0 and the gem row index 1.
        var serial = 0;
        damageTag.SetActive( TimeManager.Inst.tsDoubleDamage.RemainingTime > 0 );
        // The damage button is shown only when no double-damage time remains. Otherwise the active
        // tag is shown and the row moves to the bottom.
        damageBtn.SetActive( TimeManager.Inst.tsDoubleDamage.RemainingTime <= 0 );
        if ( !damageBtn.activeInHierarchy )
        {
            damageBtn.transform.parent.SetAsLastSibling();
        }
        else
        {
            damageBtn.transform.parent.SetSiblingIndex( serial++ );
        }

        incomeTag.SetActive( TimeManager.Inst.tsDoubleIncome.RemainingTime > 0 );
        incomeBtn.SetActive( TimeManager.Inst.tsDoubleIncome.RemainingTime <= 0 );
        if ( !incomeBtn.activeInHierarchy )
        {
            incomeBtn.transform.parent.SetAsLastSibling();
        }
        else
        {
            incomeBtn.transform.parent.SetSiblingIndex( serial++ );
        }

        freeChestVideoTag.SetActive(_freeChestData.FreeForVideoNow);
        // The cooldown text is shown only while the free chest is waiting and not sold out. A
        // sold-out chest hides its whole row.
        freeChestCd.gameObject.SetActive(_freeChestData.FreeLeftTime > 0 && !_freeChestData.SoldOut);
        freeChestCd.text = TimeManager.ConvertSecondsToHmsTimeString(_freeChestData.FreeLeftTime);
        freeChestBtn.interactable = !_freeChestData.SoldOut && !_freeChestData.InCd;
        freeChestBtn.transform.parent.gameObject.SetActive( !_freeChestData.SoldOut );

        if (!freeChestBtn.interactable)
        {
            freeChestBtn.transform.parent.SetAsLastSibling();
        }
        else
        {
            freeChestBtn.transform.parent.SetSiblingIndex( serial++ );
        }

        freeGemVideoTag.SetActive( _freeGemData.FreeForVideoNow );
        freeGemCd.gameObject.SetActive( _freeGemData.FreeLeftTime > 0 && !_freeGemData.SoldOut );
        freeGemCd.text = TimeManager.ConvertSecondsToHmsTimeString( _freeGemData.FreeLeftTime );
        freeGemBtn.interactable = !_freeGemData.SoldOut && !_freeGemData.InCd;
        freeGemBtn.transform.parent.gameObject.SetActive( !_freeGemData.SoldOut );

        if ( !freeGemBtn.interactable )
        {
            freeGemBtn.transform.parent.SetAsLastSibling();
        }
        else
        {
            // The gem row is ordered last, so serial is used without being incremented.
            freeGemBtn.transform.parent.SetSiblingIndex( serial );
        }
    }

    public void DoubleDamageBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo( "攻击 x2", delegate
        {
            var endTime = TimeManager.Inst.tsDoubleDamage.EndTime;
            if ( endTime < DateTime.Now )
            {
                endTime = DateTime.Now;
            }
            var newEndTime = endTime.AddSeconds( GameConfig.Instance.dm.dtSingle );
            // The cap is checked after the video finishes. If the extended end would be more than
            // dtMax seconds away, the callback returns and neither the end time nor the counter
            // changes.
            var diff = newEndTime - DateTime.Now;
            if ( diff.TotalSeconds > GameConfig.Instance.dm.dtMax )
            {
                return;
            }

            TimeManager.Inst.tsDoubleDamage.EndTime = newEndTime;

            // Each rewarded extension adds one to the shared double-damage progress. Reaching
            // bonusVt resets it to 0 and grants gemBonus gems.
            var process = UserDataManager.DoubleDamageProcess;
            ++process;
            if ( process >= GameConfig.Instance.dm.bonusVt )
            {
                process = 0;
                ItemManager.Gems += GameConfig.Instance.dm.gemBonus;
                DialogManager.Inst.ShowGetItemDialog( ItemManager.GemItem, GameConfig.Instance.dm.gemBonus );
            }

            UserDataManager.DoubleDamageProcess = process;
        } );
    }

    public void DoubleIncomeBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo( "收益 x2", delegate
        {
            var endTime = TimeManager.Inst.tsDoubleIncome.EndTime;
            if ( endTime < DateTime.Now )
            {
                endTime = DateTime.Now;
            }
            // The same cap rule as for damage applies: the step starts from now if the boost has
            // expired, and is dropped if it would exceed dtMax.
            var newEndTime = endTime.AddSeconds( GameConfig.Instance.dm.dtSingle );
            var diff = newEndTime - DateTime.Now;
            if ( diff.TotalSeconds > GameConfig.Instance.dm.dtMax )
            {
                return;
            }

            TimeManager.Inst.tsDoubleIncome.EndTime = newEndTime;

            var process = UserDataManager.DoubleIncomeProcess;
            ++process;
            if ( process >= GameConfig.Instance.dm.bonusVt )
            {
                process = 0;
                ItemManager.Gems += GameConfig.Instance.dm.gemBonus;
                DialogManager.Inst.ShowGetItemDialog( ItemManager.GemItem, GameConfig.Instance.dm.gemBonus );
            }

            UserDataManager.DoubleIncomeProcess = process;
        } );
    }

    public void FreeGemBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("免费钻石", delegate
        {
            // Counts today's free use before granting the gem amount. The reward is shown in a
            // get-item dialog and the currency gain is reported to tracking.
            _freeGemData.FreeTimesToday += 1;
            ItemManager.Gems += _freeGemData.amount;
            DialogManager.Inst.ShowGetItemDialog(ItemManager.GemItem, _freeGemData.amount);
            TrackingManager.GetInstance().GetCurrency(StoreItemType.Gem.ToString(), "免费钻石", _freeGemData.amount);
        });
    }

    public void FreeChestBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("免费宝箱", delegate
        {
            // Records today's free chest use, then opens the chest panel for the Free chest type.
            _freeChestData.FreeTimesToday += 1;
            DialogManager.Inst.OpenChest(ChestType.Free);
        });
    }

    public void BtnClick2()
    {
        SoundManager.PlayButton();
        // Passes the turret-screen opener as the callback to CloseDialog. BtnClick3 does the same
        // for the tech screen.
        CloseDialog(UIController.share.OpenTurret);
    }

    public void BtnClick3()
    {
        SoundManager.PlayButton();
        CloseDialog(UIController.share.OpenTech);
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

}
