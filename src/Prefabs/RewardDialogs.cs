using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Dialogs prefab's reward dialogs: granted items, daily sign-in, online rewards, the
/// kill-count tasks and the stage leaderboard.
/// </summary>
public static class RewardDialogs
{
    public static void Build(DialogManager manager, Transform canvas, Transform templates)
    {
        GetItemDialog getItem = ViewKit.Dialog<GetItemDialog>(canvas, "getItemDialog");
        DialogParts.ItemDisplay(getItem.itemPrefab, templates);
        DialogParts.Effect(getItem.effect);
        ViewKit.Button(getItem.transform, getItem.CloseBtnClick);
        manager.getItemDialog = getItem.gameObject;

        // The sign and x2 buttons are wired by SignInDialog.Start.
        SignInDialog signIn = ViewKit.Dialog<SignInDialog>(canvas, "signInDialog");
        DialogParts.Group(signIn.transform, "doublePanel", signIn.btnText, signIn.videoTag.transform);
        Transform days = ViewKit.Ui(signIn.transform, "days").transform;
        for (int day = 1; day <= 7; day++)
        {
            DialogParts.Part<SignInItem>(days, "day" + day).dayIndex = day;
        }
        ViewKit.Button(signIn.transform, signIn.CloseBtnClick);
        manager.signInDialog = signIn.gameObject;

        OnlineRewardDialog online = ViewKit.Dialog<OnlineRewardDialog>(canvas, "onlineRewardDialog");
        // One reward slot per tier of the reward config, in tier order (a slot reads its sibling index).
        Transform tiers = ViewKit.Ui(online.transform, "tiers").transform;
        int count = RewardConfig.Instance.onlineRewards.Count;
        online.tags = new Image[count];
        for (int i = 0; i < count; i++)
        {
            OnlineRewardItem tier = DialogParts.Part<OnlineRewardItem>(tiers, "tier" + i);
            ViewKit.Button(tier.transform, tier.Click);
            online.tags[i] = ViewKit.Add<Image>(online.transform, "tag" + i);
        }
        ViewKit.Button(online.transform, online.GetBtnClick);
        ViewKit.Button(online.transform, online.CloseBtnClick);
        manager.onlineRewardDialog = online.gameObject;

        ChaserDialog chaser = ViewKit.Dialog<ChaserDialog>(canvas, "chaserTaskDialog");
        ChaserTaskItem task = DialogParts.Template<ChaserTaskItem>(chaser.itemPrefab, templates);
        DialogParts.ButtonOn(task.getButton, task.VideoClick);
        ViewKit.Button(chaser.chaserItem.transform, chaser.ActiveBtnClick);
        ViewKit.Button(chaser.transform, chaser.CloseClick);
        manager.chaserTaskDialog = chaser.gameObject;

        LeaderboardDialog leaderboard = ViewKit.Dialog<LeaderboardDialog>(canvas, "leaderboardDialog");
        Row(DialogParts.Template<LeaderboardItem>(leaderboard.leaderboardItem, templates));
        leaderboard.playerLeaderboardItem = Row(DialogParts.Part<LeaderboardItem>(leaderboard.transform, "playerLeaderboardItem"));
        ViewKit.Button(leaderboard.transform, leaderboard.RenameEnd);
        ViewKit.Button(leaderboard.transform, leaderboard.CloseClick);
        manager.leaderboardDialog = leaderboard.gameObject;
    }

    /// <summary>A leaderboard row: backgrounds for the player and the top three, medals for the top three.</summary>
    private static LeaderboardItem Row(LeaderboardItem row)
    {
        row.bgSprites = new Sprite[4];
        row.rankSprites = new Sprite[3];
        return row;
    }
}
