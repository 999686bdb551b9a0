/*
 * Shows the top-100 ranking and a fixed row for the player. Enabling scrolls to the top and clears
 * a flag, so that the next Update rebuilds the list once. Cells are created on demand and reused
 * by index, and a rename is stored through the rename dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardDialog : DialogBase
{
    public GameObject leaderboardItem;
    public LeaderboardItem playerLeaderboardItem;
    public ScrollRect scrollView;

    private List<URankData> _aiList;
    /// <summary>
    /// One entry stands for the player across refreshes; only its name and best stage are
    /// overwritten.
    /// </summary>
    private URankData _playerRankData = new URankData() { isMine = true };
    /// <summary>
    /// The cell pool only grows; cells are reused by index on each rebuild.
    /// </summary>
    private List<LeaderboardItem> _cellList = new List<LeaderboardItem>();
    private bool _refresh;

    protected override void OnEnable()
    {
        base.OnEnable();
        scrollView.verticalNormalizedPosition = 1f;
        _refresh = false;
    }

    /// <summary>
    /// The rebuild runs on the first frame after enable instead of inside OnEnable itself.
    /// </summary>
    private void Update()
    {
        if (!_refresh)
        {
            _refresh = true;
            UpdateLeaderboard();
        }
        
    }

    public void UpdateLeaderboard()
    {
        var playerNo = RankManager.inst.GetPlayerRanking();
        _playerRankData.name = UserDataManager.PlayerName;
        _playerRankData.stage = UserDataManager.BestStage;
        _aiList = new List<URankData>(RankManager.inst.GetRank());
        // When the player ranks in the top 100, their entry joins the list and is sorted by stage,
        // highest first. The 101st entry is then removed, e.g. 100 entries plus the player give
        // 101 and index 100 goes.
        if (playerNo <= 100)
        {
            _aiList.Add(_playerRankData);
            _aiList.Sort((x, y) =>y.stage.CompareTo(x.stage));
            _aiList.RemoveAt(100);
        }
        for (var i = 0; i < _aiList.Count; i++)
        {
            if (i >= _cellList.Count)
            {
                var go = Instantiate(leaderboardItem, scrollView.content);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                _cellList.Add(go.GetComponent<LeaderboardItem>());
            }

            // Display rank is the list position plus one, so after sorting the player's row shows
            // its sorted place.
            _cellList[i].Init(i+1, _aiList[i]);
        }
        // The pinned row uses the ranking from RankManager, not the position in the sorted list.
        playerLeaderboardItem.Init(playerNo, _playerRankData);
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void RenameEnd()
    {
        // Passes the current name and the renamed flag, then stores the chosen name and shows a
        // tip.
        DialogManager.Inst.ShowRenameDialog(UserDataManager.PlayerName, UserDataManager.IsRenamed, s =>
        {
            UserDataManager.PlayerName = s;
            TipManager.GetInst().ShowTip("名字已更新！");
        });
    }
}
