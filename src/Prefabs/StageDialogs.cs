/*
 * Builds the stage dialogs under the canvas and stores each one's GameObject on its DialogManager
 * field. Build creates each dialog, wires its buttons to the dialog's own handlers, then hands it
 * to the manager. The defeat dialog comes from Failed, which groups each offer's tag and button
 * into a row of the dialog's scroll view. Both boost dialogs size their tag arrays and progress
 * bar from BonusVideos, so a different video count means changing that one constant.
 */
using UnityEngine;

/// <summary>
/// The Dialogs prefab's stage dialogs: the x2 boosts, defeat and its last chance, offline earnings,
/// free coins, the merge-position unlock, and the turrets granted on the board.
/// </summary>
public static class StageDialogs
{
    /// <summary>GameConfig's default number of videos for the boosts' gem bonus.</summary>
    private const int BonusVideos = 5;

    /// <summary>
    /// Each block follows the same order: create the dialog, wire its buttons, then store its
    /// GameObject on the matching manager field.
    /// </summary>
    public static void Build(DialogManager manager, Transform canvas)
    {
        DoubleDamageDialog damage = ViewKit.Dialog<DoubleDamageDialog>(canvas, "doubleDamageDialog");
        // Both tag arrays get BonusVideos entries (5), and the bar's max value is the same 5, so
        // each watched video lines up with one tag and one step of the bar.
        damage.tags = DialogParts.Objects(damage.transform, "tag", BonusVideos);
        damage.countTags = DialogParts.Objects(damage.transform, "countTag", BonusVideos);
        damage.processBar.maxValue = BonusVideos;
        DialogParts.Effect(damage.effect2);
        damage.videoButton.onClick.AddListener(damage.Click);
        // This close button already exists on the dialog and is wired through ButtonOn, while the
        // income dialog's close button is a new one made by ViewKit.Button.
        DialogParts.ButtonOn(damage.closeButton, damage.CloseClick);
        manager.doubleDamageDialog = damage.gameObject;

        DoubleIncomeDialog income = ViewKit.Dialog<DoubleIncomeDialog>(canvas, "doubleIncomeDialog");
        income.tags = DialogParts.Objects(income.transform, "tag", BonusVideos);
        income.countTags = DialogParts.Objects(income.transform, "countTag", BonusVideos);
        income.processBar.maxValue = BonusVideos;
        DialogParts.Effect(income.effect2);
        income.videoButton.onClick.AddListener(income.Click);
        ViewKit.Button(income.transform, income.CloseClick);
        manager.doubleIncomeDialog = income.gameObject;

        // Built apart in Failed because its offers must first be grouped into scroll rows.
        manager.failedDialog = Failed(canvas).gameObject;

        NoEscapeDialog noEscape = ViewKit.Dialog<NoEscapeDialog>(canvas, "noEscapeDialog");
        ViewKit.Button(noEscape.transform, noEscape.VideoBtnClick);
        ViewKit.Button(noEscape.transform, noEscape.CloseClick);
        manager.noEscapeDialog = noEscape.gameObject;

        OfflineDialog offline = ViewKit.Dialog<OfflineDialog>(canvas, "offlineDialog");
        ViewKit.Button(offline.transform, offline.VideoBtnClick);
        ViewKit.Button(offline.transform, offline.Close);
        manager.offlineDialog = offline.gameObject;

        FreeCoinsDialog freeCoins = ViewKit.Dialog<FreeCoinsDialog>(canvas, "freeCoinsDialog");
        ViewKit.Button(freeCoins.transform, freeCoins.VideoBtnClick);
        ViewKit.Button(freeCoins.transform, freeCoins.CloseClick);
        manager.freeCoinsDialog = freeCoins.gameObject;

        UnlockLocationDialog unlockLocation = ViewKit.Dialog<UnlockLocationDialog>(canvas, "unlockLocationDialog");
        ViewKit.Button(unlockLocation.transform, unlockLocation.VideoClick);
        ViewKit.Button(unlockLocation.transform, unlockLocation.CloseClick);
        manager.unlockLocationDialog = unlockLocation.gameObject;

        HigherTurretDialog higher = ViewKit.Dialog<HigherTurretDialog>(canvas, "higherTurretDialog");
        ViewKit.Button(higher.transform, higher.VideoBtnClick);
        ViewKit.Button(higher.transform, higher.CloseClick);
        manager.higherTurretDialog = higher.gameObject;

        GetTurretDialog getTurret = ViewKit.Dialog<GetTurretDialog>(canvas, "getTurretDialog");
        DialogParts.Effect(getTurret.effect);
        ViewKit.Button(getTurret.transform, getTurret.CloseBtnClick);
        manager.getTurretDialog = getTurret.gameObject;
    }

    /// <summary>
    /// The defeat dialog: its four offers are rows of the scroll view, which the dialog reorders
    /// (and hides) through each button's parent.
    /// </summary>
    private static FailedDialog Failed(Transform canvas)
    {
        FailedDialog failed = ViewKit.Dialog<FailedDialog>(canvas, "failedDialog");
        Transform rows = failed.view.content;
        // Grouping puts the tag under the same row as its button, so hiding or moving that row
        // takes the tag along with the button.
        DialogParts.Group(rows, "damageRow", failed.damageTag.transform, failed.damageBtn.transform);
        DialogParts.ButtonOn(failed.damageBtn, failed.DoubleDamageBtnClick);
        DialogParts.Group(rows, "incomeRow", failed.incomeTag.transform, failed.incomeBtn.transform);
        DialogParts.ButtonOn(failed.incomeBtn, failed.DoubleIncomeBtnClick);
        // The chest and gem rows also hold their countdowns, and their buttons get listeners
        // directly rather than through ButtonOn.
        DialogParts.Group(rows, "freeChestRow", failed.freeChestVideoTag.transform, failed.freeChestCd, failed.freeChestBtn);
        failed.freeChestBtn.onClick.AddListener(failed.FreeChestBtnClick);
        DialogParts.Group(rows, "freeGemRow", failed.freeGemVideoTag.transform, failed.freeGemCd, failed.freeGemBtn);
        failed.freeGemBtn.onClick.AddListener(failed.FreeGemBtnClick);
        // These buttons sit on the dialog itself, outside the scroll rows, so reordering or hiding
        // the offers never moves them.
        ViewKit.Button(failed.transform, failed.BtnClick2);
        ViewKit.Button(failed.transform, failed.BtnClick3);
        ViewKit.Button(failed.transform, failed.CloseClick);
        return failed;
    }
}
