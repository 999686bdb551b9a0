/*
 * Row in the page list for one tech page: its name, its total level when unlocked, and whichever
 * of the select, unlock and selected markers apply. It has no data until InitWithId, and while
 * enabled it redraws on every PageDataUpdateEvent; select sets TechManager's current page, and
 * unlock opens the paid unlock dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechPageBar : MonoBehaviour
{
    public Text lvCountText;
    public GameObject lockedTag;
    public Text nameText;
    public Button selectBtn;
    public Button unlockBtn;
    public GameObject selectedTag;

    private UTechPageData _pageData;

    private void OnEnable()
    {
        TechManager.PageDataUpdateEvent += OnPageDataUpdate;
        RefreshBar();
    }

    private void OnDisable()
    {
        TechManager.PageDataUpdateEvent -= OnPageDataUpdate;
    }

    private void OnPageDataUpdate()
    {
        RefreshBar();
    }

    private void Start()
    {
        selectBtn.onClick.AddListener(SelectBtnClick);
        unlockBtn.onClick.AddListener(UnlockBtnClick);
    }

    public void InitWithId(int pageId)
    {
        _pageData = TechManager.inst.GetPageData(pageId);
        RefreshBar();
    }

    private void RefreshBar()
    {
        // Covers the gap between OnEnable and InitWithId, when no page is bound yet.
        if (_pageData == null)
        {
            return;
        }

        nameText.text = _pageData.name;
        lvCountText.gameObject.SetActive(_pageData.unlocked);
        lvCountText.text = _pageData.TotalLv().ToString();
        lockedTag.SetActive(!_pageData.unlocked);
        selectedTag.SetActive(_pageData.id == TechManager.inst.CurrentPageData.id);
        // Select shows only for an unlocked page that is not already current; the current page
        // shows the selected tag instead.
        selectBtn.gameObject.SetActive(_pageData.id != TechManager.inst.CurrentPageData.id && _pageData.unlocked);
        unlockBtn.gameObject.SetActive(!_pageData.unlocked);
    }

    private void SelectBtnClick()
    {
        SoundManager.PlayButton();
        if (_pageData == null)
        {
            return;
        }

        if (!_pageData.unlocked)
        {
            return;
        }

        // Assigning CurrentPageData is the whole selection; other panels read it through their
        // PageData properties.
        TechManager.inst.CurrentPageData = _pageData;
    }

    private void UnlockBtnClick()
    {
        SoundManager.PlayButton();
        if (_pageData == null)
        {
            return;
        }

        if (_pageData.unlocked)
        {
            return;
        }

        TechPanel.inst.OpenUnlockPageDialog(_pageData);
    }

    public void RenameBtnClick()
    {
        SoundManager.PlayButton();
        TechPanel.inst.OpenRenameDialog(_pageData);
    }

    public void EyeBtnClick()
    {
    }
}
