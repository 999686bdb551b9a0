/*
 * A popup that gives a stage reward in exchange for a video ad. Init must run before the panel is
 * enabled, because OnEnable reads the stored reward to show how many stages remain before it
 * disappears. Init shows a turret animation or a hero sprite for the first reward, then rebuilds
 * the item list. The delayShow content appears after three seconds. A completed video marks the
 * reward taken, adds each count to its item and shows the received-items dialog.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class StageRewardPanel : PanelBase {
    public Text nameText;
    public Image bigImage;
    public SkeletonGraphic turretImage;
    public Transform itemParent;
    public GameObject itemPrefab;
    public GameObject delayShow;
    public Text disappearTip;

    private StageReward _reward;

    private void OnEnable() {
        base.OnEnable();
        delayShow.SetActive(false);
        // SetUpdate(true) runs the three-second delay on unscaled time, so it still completes
        // while the game is paused.
        DOTween.Sequence()
           .AppendInterval(3)
           .OnComplete(() => {
               delayShow.SetActive(true);
           })
           .SetUpdate(true)
           .SetAutoKill();
        // Example: stageTo 12 while the current stage is 9 shows 3.
        disappearTip.text = $"{_reward.stageTo - UserDataManager.CurrentStage}关后消失";
    }

    private void OnDisable() {
        // Hiding the panel also closes the dialog manager's current dialog.
        base.OnDisable();
        if(DialogManager.Inst != null)
            DialogManager.Inst.CloseDialog();
    }

    public void Init(StageReward reward) {
        _reward = reward;
        nameText.text = reward.displayName;
        GameItem item = reward.rewards[0].item;

        // Exact type checks: a subclass of TurretItem or HeroItem matches neither branch and
        // leaves both visuals as they were.
        if(item.GetType() == typeof(TurretItem)) {
            bigImage.gameObject.SetActive(false);
            turretImage.gameObject.SetActive(true);
            // The skeleton is cleared before its asset is swapped, then initialized again so the
            // new asset's animation can play once.
            turretImage.Clear();
            turretImage.skeletonDataAsset = ((TurretItem)item).displayAnim;
            turretImage.Initialize(false);
            turretImage.AnimationState.SetAnimation(0, "animation", false);
        }

        if(item.GetType() == typeof(HeroItem)) {
            bigImage.gameObject.SetActive(true);
            turretImage.gameObject.SetActive(false);
            bigImage.sprite = ((HeroItem)reward.rewards[0].item).displaySprite;
        }

        // Destroy takes effect at the end of the frame, so indexing by i up to childCount stays
        // valid while the old children are queued for removal.
        for(int i = 0; i < itemParent.childCount; i++) {
            Destroy(itemParent.GetChild(i).gameObject);
        }

        foreach(GameItemCount itemCount in reward.rewards) {
            GameObject obj = Instantiate(itemPrefab, itemParent);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.transform.localRotation = Quaternion.identity;
            obj.GetComponent<GameItemDisplay>().Init(itemCount.item, itemCount.count);
        }
    }

    public void VideoBtnClick() {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo(_reward.displayName, () => {
            gameObject.SetActive(false);
            _reward.IsGet = true;
            foreach(GameItemCount itemCount in _reward.rewards) {
                itemCount.item.Amount += itemCount.count;
            }

            DialogManager.Inst.ShowGetItemDialog(_reward.rewards);
        });
    }

    public void CancelClick() {
        gameObject.SetActive(false);
    }
}
