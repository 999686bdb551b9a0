/*
 * Lets the player page through each league's reward bands, opening on the player's league each
 * time the dialog is enabled. A league's cells are built on its first display and kept in
 * _cellDic; switching leagues only changes which cells are active. The arrow buttons step one
 * league at a time between Bronze and King.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PVERewardOverviewDialog : DialogBase
{
    public Button leftButton;
    public Button rightButton;
    public Text rankText;

    public ScrollRect scrollRect;
    public GameObject cellPrefab;

    private Dictionary<PVELeague,List<GameObject>> _cellDic = new Dictionary<PVELeague, List<GameObject>>();
    private PVELeague _league;
    
    void OnEnable()
    {
        base.OnEnable();
        ShowRewards(UserDataManager.GameData.pveData.rank.playerLeague);
    }

    void Start()
    {
        base.Start();
        
        // Listeners are added in Start, which runs once, so each click calls its handler once.
        leftButton.onClick.AddListener(LeftBtnClick);
        rightButton.onClick.AddListener(RightBtnClick);
    }

    void ShowRewards(PVELeague league)
    {
        var cfg = PVEConfig.Instance.rankConfig.rankRewards.Find(x => x.league == league);
        List<PVERankRewardConfig> rewardConfigs = cfg.rewardConfigs;
        if (rewardConfigs != null)
        {
            // Building a league's cells only once keeps repeat visits from adding duplicate cells.
            if (!_cellDic.ContainsKey(league))
            {
                List<GameObject> cells = new List<GameObject>();
                foreach (var rewardConfig in rewardConfigs)
                {
                    var go = Instantiate(cellPrefab, scrollRect.content);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    cells.Add(go);
                    var rewardCell = go.GetComponent<PVERewardCell>();
                    rewardCell.InitCell(rewardConfig);
                }
                _cellDic.Add(league,cells);
            }
            
            // Only the shown league's cells stay active; every other cached list is hidden.
            foreach (var pair in _cellDic)
            {
                _cellDic[pair.Key].ForEach(x => x.SetActive(pair.Key == league));
            }
        }

        _league = league;
        rankText.text = PVEConfig.GetRankName(_league);
        // The arrows hide at the ends of the range, and the click handlers repeat the bound
        // checks.
        leftButton.gameObject.SetActive(_league > PVELeague.Bronze);
        rightButton.gameObject.SetActive(_league < PVELeague.King);

        scrollRect.verticalNormalizedPosition = 1;
    }
    private void LeftBtnClick()
    {
        SoundManager.PlayButton();
        if (_league <= PVELeague.Bronze) return;
        ShowRewards(_league - 1);
    }

    private void RightBtnClick()
    {
        SoundManager.PlayButton();
        if (_league >= PVELeague.King) return;
        ShowRewards(_league + 1);
    }
}
