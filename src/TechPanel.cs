/*
 * Tech screen root, reachable through the static inst set in Awake. It switches between the
 * overview and the bag panel, opens the upgrade and page dialogs, and refreshes the gem and
 * fragment counters once a second. Page unlock and rename go through DialogManager callbacks that
 * change the page data and then call PageDataUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechPanel : PanelBase
{
    public static TechPanel inst;

    [Header("Top")]
    public Text gemText;
    public Text fragText;

    [Header("Panels")]
    public GameObject overviewPanel;
    public TechBagPanel bagPanel;

    [Header("Dialogs")]
    public GameObject selectPageDialog;
    public TechUpgradeDialog upgradeDialog;

    [Header("Guide")]
    public TechSlot firstSlot;
    public TechBagSlot firstBagSlot;
    public Technology firstTech;

    /// <summary>
    /// Starts at 1 so the first Update fills the counters at once instead of after a second.
    /// </summary>
    private float _timer = 1;
    
    void Awake()
    {
        inst = this;
    }

    private void Update()
    {
        // Unscaled time keeps the counters ticking while Time.timeScale is 0.
        _timer += Time.unscaledDeltaTime;
        if (_timer < 1)
        {
            return;
        }
        _timer = 0.0f;
        gemText.text = ItemManager.Gems.ToString("N0");
        fragText.text = ItemManager.TechFragments.ToString("N0");
    }

    public void ReturnBtnClick()
    {
        SoundManager.PlayButtonClose();
        // Return backs out of the bag to the overview first; only when no bag is shown does it
        // hide the whole panel.
        if (bagPanel.gameObject.activeInHierarchy)
        {
            overviewPanel.SetActive(true);
            bagPanel.gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void OpenBag(TechGroup group)
    {
        overviewPanel.SetActive(false);
        bagPanel.ShowBag(group);
    }

    public void OpenSelectPageDialog()
    {
        if (selectPageDialog != null)
        {
            selectPageDialog.SetActive(true);
        }
    }

    public void OpenUnlockPageDialog(UTechPageData data)
    {
        int costs = TechManager.inst.GetUnlockPageCosts(data.id);
        DialogManager.Inst.ShowConfirmDialog($"确认花费<color=#ffff00>{costs}钻石</color>购买新的符文页么？",
            UnlockPageSureAction);
            
        // Runs only on confirm and checks the gems then, not when the dialog opens; costs and data
        // are captured from the enclosing call.
        void UnlockPageSureAction()
        {
            if (ItemManager.Gems < costs)
            {
                TipManager.GetInst().ShowTip("钻石不足！");
                return;
            }
            ItemManager.Gems -= costs;
            data.unlocked = true;
            TechManager.inst.PageDataUpdate();
        }
    }

    public void OpenRenameDialog(UTechPageData data)
    {
        DialogManager.Inst.ShowRenameDialog(data.name, false, (s) =>
        {
            data.name = s;
            TechManager.inst.PageDataUpdate();
        });
    }

    public void OpenUpgradeDialog(TechItem item, int lv, UTechSlotData slotData = null)
    {
        upgradeDialog.gameObject.SetActive(true);
        upgradeDialog.InitDialog(item, lv, slotData);
    }
}
