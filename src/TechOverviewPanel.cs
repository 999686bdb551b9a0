/*
 * Shows the current tech page's name and one property bar per equipped tech, and rebuilds them
 * whenever TechManager raises PageDataUpdateEvent. The buttons hand off to TechPanel or the store,
 * or clear the page in place and call PageDataUpdate so every subscriber redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechOverviewPanel : MonoBehaviour
{
    public Text pageNameText;

    [Header("Property Overview")]
    public Transform propertyParent;
    public GameObject propertyBar;

    /// <summary>
    /// Read on each use, so after the current page changes every handler works on the new page.
    /// </summary>
    private UTechPageData PageData { get { return TechManager.inst.CurrentPageData; } }

    private void OnPageDataUpdate()
    {
        Refresh();
    }

    private void Start()
    {
        // Subscribes once in Start; OnDestroy unsubscribes, so a destroyed panel is not refreshed.
        TechManager.PageDataUpdateEvent += OnPageDataUpdate;
        Refresh();
    }

    private void OnDestroy()
    {
        TechManager.PageDataUpdateEvent -= OnPageDataUpdate;
    }

    private void Refresh()
    {
        pageNameText.text = PageData.name;

        if (propertyParent == null)
        {
            return;
        }

        // Destroy takes effect at the end of the frame, so childCount and the GetChild indices
        // stay stable while the loop runs.
        for (int i = 0; i < propertyParent.childCount; i++)
        {
            Transform child = propertyParent.GetChild(i);
            if (child)
            {
                Destroy(child.gameObject);
            }
        }

        foreach (var pair in TechManager.inst.EquippedTechs)
        {
            // One bar per EquippedTechs entry: the key goes in as the tech id and the value as the
            // number shown.
            GameObject bar = Instantiate(propertyBar, propertyParent);
            bar.transform.localPosition = Vector3.zero;
            bar.transform.localScale = Vector3.one;
            bar.transform.localRotation = Quaternion.identity;
            bar.GetComponent<TechPropertyOverviewBar>().Init(pair.Key, pair.Value);
        }
    }

    public void RenameBtnClick()
    {
        SoundManager.PlayButton();
        TechPanel.inst.OpenRenameDialog(PageData);
    }

    public void SelectPageBtnClick()
    {
        SoundManager.PlayButton();
        TechPanel.inst.OpenSelectPageDialog();
    }

    public void OneKeyRemoveClick()
    {
        SoundManager.PlayButton();
        foreach (var slotData in PageData.techSlotDatas)
        {
            // An empty id and level 0 mark a slot as empty; the single PageDataUpdate afterwards
            // redraws once for all slots.
            slotData.techId = "";
            slotData.techLv = 0;
        }
        TechManager.inst.PageDataUpdate();
    }

    public void OneKeyUpgradeClick()
    {
        SoundManager.PlayButton();
    }

    public void GoTechShop()
    {
        SoundManager.PlayButton();
        UIController.share.OpenStore(StoreType.Tech);
    }
}
