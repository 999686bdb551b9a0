/*
 * Runs the chest-opening sequence. Init creates the chest prefab and builds a hidden summary grid.
 * Each chest popup event reveals the next card, and once every entry has been revealed Click hides
 * the chest and shows the grid. For eligible chests a video adds an extra card that is revealed
 * the same way.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Maps an item type to its card prefab; the lookups use Find, so the first entry for a type wins.
/// </summary>
[Serializable]
public class ItemCardPrefab
{
    [HorizontalGroup]
    [HideLabel]
    public ItemType type;
    [HorizontalGroup]
    [HideLabel]
    public GameObject prefab;
}

public class OpenChestPanel : PanelBase
{
    [InlineProperty]
    public List<ItemCardPrefab> cardPrefabs;
    public Transform chestPivot;
    public Transform cardMoveEnd;
    public GridLayoutGroup cardGroup;
    /// <summary>
    /// Unscaled card size; the grid shrinks it to fit but never enlarges it.
    /// </summary>
    public Vector2 cellSize = new Vector2(152, 224);
    public Button additionButton;
    public Text additionText;
    
    private List<ChestContentDetail> _contents;
    private Chest _chest;
    private int _index;
    private GameObject _currentCard;
    private Action _onCloseEvent;
    private ChestType _type;
    /// <summary>
    /// Set once the extra card has been taken, which hides the button until the next Init.
    /// </summary>
    private bool _getAddition;
    private float _timer;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Starting at 1 makes the first Update refresh the button at once.
        _timer = 1f;
    }

    private void Update()
    {
        // Time accumulates and resets to 0, so the button refreshes about once per second of
        // unscaled time.
        _timer += Time.unscaledDeltaTime;
        if(_timer<1f) return;
        _timer = 0f;
        // Shown only for non-PVE chests whose extra card has not been taken, once the best stage
        // reaches the configured stage.
        additionButton.gameObject.SetActive(
            _type != ChestType.PVE && !_getAddition && UserDataManager.BestStage >= GameConfig.Instance.additionCardStage);
        if (additionButton.gameObject.activeInHierarchy)
        {
            // Usable while uses are below the maximum, e.g. max 3 with 1 used shows 2 remaining.
            additionButton.interactable = UserDataManager.AdditionCnt < GameConfig.Instance.additionMax;
            additionText.text = $"附加卡(剩余{GameConfig.Instance.additionMax - UserDataManager.AdditionCnt}次)";
        }
    }

    public void InitWithChestType(ChestType chestType, Action closeEvent = null)
    {
        // ChestManager supplies the contents, and the reveal then follows the same path as given
        // contents.
        InitWithChestContent(chestType,ChestManager.inst.OpenChest(chestType), closeEvent);
    }

    public void InitWithChestContent(ChestType chestType, List<ChestContentDetail> content, Action closeEvent = null)
    {
        SoundManager.share.PlaySound("ChestPopup");
        _onCloseEvent = closeEvent;
        _index = 0;
        _contents = content;
        _type = chestType;
        _getAddition = false;

        // A chest from an earlier opening is removed before the new one is created.
        if (_chest)
        {
            Destroy(_chest.gameObject);
            _chest = null;
        }

        var chestObject = Instantiate(ItemManager.Instance.GetChestItem(chestType).prefab, transform);
        chestObject.transform.position = chestPivot.position;
        chestObject.transform.localScale = Vector3.one;
        _chest = chestObject.GetComponent<Chest>();
        // The chest's popup event drives the card reveal, one entry per event.
        _chest.PopupEvent = OnChestPopupEvent;
        // The grid's parent stays hidden until every entry has been revealed.
        cardGroup.transform.parent.gameObject.SetActive(false);
        InitCardGroup();
    }

    /// <summary>
    /// Reveals the entry at _index. Entries whose id finds no item show no card but still advance
    /// _index.
    /// </summary>
    public void OnChestPopupEvent()
    {
        if(_index >= _contents.Count)
            return;
        var content = _contents[_index];
        var item = ItemManager.Instance.GetItem(content.itemId);
        if (item)
        {
            SoundManager.share.PlaySound("ChouKa");
            if (_currentCard)
            {
                Destroy(_currentCard);
                _currentCard = null;
            }

            _currentCard = Instantiate(cardPrefabs.Find(x => x.type == item.itemType).prefab, transform);
            _currentCard.transform.position = chestPivot.position;
            _currentCard.transform.localScale = Vector3.one;
            _currentCard.GetComponent<CardBase>().Init(content);
            _currentCard.transform.localScale = 1.5f * Vector3.one;
            // From() animates the scale from 0 up to the 1.5 set just before. SetUpdate(true) runs
            // the tween on unscaled time, so it also plays while timeScale is 0.
            _currentCard.transform.DOScale(0f, 0.2f).From().SetUpdate(true).SetAutoKill(true);
            _currentCard.transform.DOMove(cardMoveEnd.position, 0.2f).SetUpdate(true).SetAutoKill(true);
        }
        _index++;
    }

    /// <summary>
    /// Before the last reveal, a click asks the chest to pop; after it, the chest and last card are
    /// hidden and the grid shown.
    /// </summary>
    public void Click()
    {
        if (_index >= _contents.Count)
        {
            if (_chest)
                _chest.gameObject.SetActive(false);
            if (_currentCard)
            {
                Destroy(_currentCard);
                _currentCard = null;
            }
            cardGroup.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            if(_chest)
                _chest.Popup();
        }
    }

    /// <summary>
    /// Sizes the grid to a square-ish layout. The row count starts at height/(cell.y+20) and grows
    /// until its square holds every card. Example: height 700 with cell height 224 gives 2; 10
    /// cards raise it to 4, giving scale 700/4/224, about 0.78.
    /// </summary>
    private void InitCardGroup()
    {
        for (int i = 0; i < cardGroup.transform.childCount; i++)
            Destroy(cardGroup.transform.GetChild(i).gameObject);
        var cellCnt = _contents.Count;
        var parentRect = cardGroup.GetComponent<RectTransform>().rect;
        var numH = (int)(parentRect.height / (cellSize.y + 20));
        while (cellCnt > numH * numH)
            numH++;
        // The scale is capped at 1. With no contents numH can stay 0, and the division then yields
        // infinity, which the cap turns into 1.
        var scale = parentRect.height / numH / cellSize.y;
        if (scale > 1f) scale = 1f;
        cardGroup.cellSize = scale * cellSize;
        foreach (var content in _contents)
        {
            var item = ItemManager.Instance.GetItem(content.itemId);
            if (item)
            {
                // Each card sits in a plain holder so the grid positions the holder while the card
                // carries its own scale.
                var holder = new GameObject();
                holder.AddComponent<RectTransform>();
                holder.transform.SetParent(cardGroup.transform);
                holder.transform.localPosition = Vector3.zero;
                holder.transform.localScale = Vector3.one;
                var card = Instantiate(cardPrefabs.Find(x => x.type == item.itemType).prefab, holder.transform);
                card.transform.localPosition = Vector3.zero;
                card.transform.localScale = scale * Vector3.one;
                card.GetComponent<CardBase>().Init(content);
            }
        }
    }

    public void CloseClick()
    {
        SoundManager.PlayButton();
        gameObject.SetActive(false);
        // The new-turret check runs before the caller's close callback.
        ChestManager.inst.CheckUnlockNewTurret();
        _onCloseEvent?.Invoke();
    }

    public void AdditionCardClick()
    {
        SoundManager.PlayButton();
        // The extra card is credited to the item at once and appended to the contents. The grid is
        // rebuilt and the chest shown again. Since _index now sits one below Count, Click pops the
        // chest to reveal the added card.
        AdManager.GetInstance().ShowVideo("附加卡", () =>
        {
            _getAddition = true;
            UserDataManager.AdditionCnt++;
            var additionCard = ChestManager.inst.GetAdditionCard(_type);
            var item = ItemManager.Instance.GetItem(additionCard.itemId);
            if (item)
            {
                item.Amount += additionCard.count;
            }
            _contents.Add(additionCard);
            cardGroup.transform.parent.gameObject.SetActive(false);
            InitCardGroup();
            _chest.gameObject.SetActive(true);
            Click();
        });
    }
}
