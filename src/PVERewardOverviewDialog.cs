using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Browses reward tables by league. Each league's cells are built once, cached, and toggled on or
/// off.
/// </summary>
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
        
        leftButton.onClick.AddListener(LeftBtnClick);
        rightButton.onClick.AddListener(RightBtnClick);
    }

    void ShowRewards(PVELeague league)
    {
        var cfg = PVEConfig.Instance.rankConfig.rankRewards.Find(x => x.league == league);
        List<PVERankRewardConfig> rfgs = cfg.rewardConfigs;
        if (rfgs != null)
        {
            if (!_cellDic.ContainsKey(league))
            {
                List<GameObject> ga = new List<GameObject>();
                foreach (var rfg in rfgs)
                {
                    var go = Instantiate(cellPrefab, scrollRect.content);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    ga.Add(go);
                    var pRewardCell = go.GetComponent<PVERewardCell>();
                    pRewardCell.InitCell(rfg);
                }
                _cellDic.Add(league,ga);
            }
            
            // Exactly one league's cells are visible at a time.
            foreach (var k in _cellDic)
            {
                _cellDic[k.Key].ForEach(x => x.SetActive(k.Key == league));
            }
        }

        _league = league;
        rankText.text = PVEConfig.GetRankName(_league);
        leftButton.gameObject.SetActive(_league > PVELeague.Bronze);
        rightButton.gameObject.SetActive(_league < PVELeague.King);

        scrollRect.verticalNormalizedPosition = 1;
    }
    private void LeftBtnClick()
    {
        SoundManager.PlayButton();
        // Relies on PVELeague values being contiguous from Bronze to King.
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
