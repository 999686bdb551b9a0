/*
 * Shows a set of randomly rolled reward items and grants them after a rewarded video. Each time
 * the panel is enabled, Init rolls a fresh reward list from the HeavenlyWelfare settings, stores
 * it in _rewards and builds one display per reward under itemParent. delayShow appears three
 * seconds after the panel opens. VideoBtnClick adds that same stored list to the player's items,
 * so the player gets exactly what was shown.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class HeavenlyWelfarePanel : PanelBase
{
    public Transform itemParent;
    public GameObject itemPrefab;
    public GameObject delayShow;

    private List<GameItemCount> _rewards = null;

    private void OnEnable()
    {
        base.OnEnable();
        
        // SetUpdate(true) runs the three-second wait on unscaled time, so it still completes while
        // Time.timeScale is zero.
        delayShow.SetActive(false);
        DOTween.Sequence().AppendInterval(3f).OnComplete((() =>
        {
            delayShow.SetActive(true);
        })).SetAutoKill().SetUpdate(true);

        Init();
    }

    void OnDisable()
    {
        base.OnDisable();
        
        if (DialogManager.Inst != null)
        {
            DialogManager.Inst.CloseDialog();
        }
    }
    
    void Init()
    {
        _rewards = RewardManager.inst.HeavenlyWelfare.GetRewards();
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable through this loop.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }   
        
        foreach (var reward in _rewards)
        {
            var itemObj = Instantiate(itemPrefab, itemParent);
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            itemObj.transform.localRotation = Quaternion.identity;
            var display = itemObj.GetComponent<GameItemDisplay>();
            display.Init(reward.item, reward.count);
        }
    }

    public void VideoBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("天降福利", () =>
        {
            // Hiding the panel first runs OnDisable, which closes the current dialog. The reward
            // dialog opened below comes after that close, so it is not closed by it.
            gameObject.SetActive(false);
            foreach (var reward in _rewards)
            {
                reward.item.Amount += reward.count;
            }
            
            DialogManager.Inst.ShowGetItemDialog(_rewards);
        });
    }

    public void CancelClick()
    {
        gameObject.SetActive(false);
    }
}
