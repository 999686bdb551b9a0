/*
 * One slot of the current page, picked by group and index. It draws the equipped tech and its
 * level icon, or an add marker, or the lock state with its unlock stage, plus a red tag when the
 * slot can be unlocked, equipped into or upgraded. Clicking an unlocked slot opens the bag for its
 * group; clicking a locked slot that allows early unlock asks to pay gems. While enabled it
 * redraws on every PageDataUpdateEvent.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechSlot : MonoBehaviour
{
    public TechGroup group;
    public int index;

    public GameObject addImage;
    public Image techIcon;
    public Image lvIcon;
    public Text unlockStageText;
    public GameObject unlockGemImage;
    public GameObject lockedTag;
    public GameObject redTag;

    private UTechPageData PageData { get { return TechManager.inst.CurrentPageData; } }
    private UTechSlotData SlotData { get { return PageData.GetSlotData(group, index); } }
    private TechSlotSetting SlotSetting { get { return TechManager.inst.GetTechSlotSetting(group, index); } }
    public bool CanUnlockByGem { get { return !SlotSetting.Unlocked && TechManager.inst.CanUnlockInAdvance(group, index); } }

    void OnEnable()
    {
        Refresh();
        TechManager.PageDataUpdateEvent += Refresh;
    }

    void OnDisable()
    {
        TechManager.PageDataUpdateEvent -= Refresh;
    }

    public void Refresh()
    {
        TechItem item = ItemManager.Instance.GetTechItem(group, SlotData.techId);
        addImage.SetActive(SlotSetting.Unlocked && !item);
        techIcon.gameObject.SetActive(SlotSetting.Unlocked && item);
        // The icon is active only for an unlocked slot holding a tech, so the else branch covers
        // both locked slots and empty unlocked ones.
        if (techIcon.gameObject.activeInHierarchy)
        {
            techIcon.sprite = item.icon;
            lvIcon.sprite = TechManager.inst.techLvIcons[group][SlotData.techLv];
        }
        else
        {
            lockedTag.SetActive(!SlotSetting.Unlocked && !CanUnlockByGem);
            unlockStageText.text = SlotSetting.unlockStage + "关解锁";
            unlockGemImage.SetActive(CanUnlockByGem);
        }

        redTag.SetActive(CanUnlockByGem || TechManager.inst.CanEquipTech(group, index) || TechManager.inst.CanUpgradeTech(group, index));
    }

    public void Click()
    {
        if (SlotSetting.Unlocked)
        {
            TechPanel.inst.OpenBag(group);
            GuideManager.inst.Guide(GuideType.Tech, 2);
        }

        // CanUnlockByGem requires a locked slot, so this never runs after the branch above.
        if (CanUnlockByGem)
        {
            // Twelve gems per stage still missing; e.g. unlock stage 20 with best stage 15 costs
            // 60.
            int unlockCost = (SlotSetting.unlockStage - UserDataManager.BestStage) * 12;
            DialogManager.Inst.ShowConfirmDialog($"确认花费<color=#ffff00>{unlockCost}钻石</color>解锁这个符文槽？",
                UnlockByGemSureAction);
            
            void UnlockByGemSureAction()
            {
                if (ItemManager.Gems < unlockCost)
                {
                    TipManager.GetInst().ShowTip("钻石不足！");
                    return;
                }
                ItemManager.Gems -= unlockCost;
                SlotSetting.Unlocked = true;
                TechManager.inst.PageDataUpdate();
            }
        }
    }
}
