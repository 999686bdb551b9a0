/*
 * One row of the fusion list, standing for a single card stack. The player toggles the row, then
 * sets how many copies to feed with plus and minus buttons, which repeat while held. The owning
 * dialog polls Exp every frame, and increases are gated by the dialog's CanAddExp. After a fusion,
 * Fusion deducts the consumed copies and either reports the stack empty or resets the row to
 * unselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretFusionItem : MonoBehaviour
{
    public Image itemImage;
    public Text amountText;
    public Text selectNumText;
    public GameObject mask;
    [HideInInspector]
    public bool selected;

    private int _selectedNum;

    private TurretFusionDialog _dialog;
    private bool _addDown;
    private bool _subDown;
    /// <summary>
    /// One timer is shared by add and sub holds. Each Down call resets it to zero.
    /// </summary>
    private float _dt;

    public TurretItem Data { get; private set; }

    public int SelectedNum
    {
        get
        {
            return _selectedNum;
        }

        set
        {
            _selectedNum = value;
            // Shows the selected count against the number of cards owned.
            selectNumText.text = string.Format("<color=#ffff00>{0}</color>/{1}", _selectedNum, Data.Amount);
        }
    }

    public int Exp
    {
        get
        {
            // This ignores the selected flag, so the dialog checks selected before counting it.
            return _selectedNum * Data.Exp;
        }
    }

    void Update()
    {
        if (_addDown)
        {
            _dt += Time.unscaledDeltaTime;
            // Unscaled time keeps the repeat at one step every 0.2 s even when the game's
            // timeScale is changed.
            if (_dt >= 0.2f)
            {
                _dt = 0;
                AddClick();
            }
        }
        if (_subDown)
        {
            _dt += Time.unscaledDeltaTime;
            if (_dt >= 0.2f)
            {
                _dt = 0;
                SubClick();
            }
        }
    }

    public void InitWithItemData(TurretItem item, TurretFusionDialog dialog)
    {
        Data = item;
        _dialog = dialog;
        itemImage.sprite = Data.icon;
        selected = false;
        mask.SetActive(false);
        amountText.gameObject.SetActive(true);
        amountText.text = "拥有:" + Data.Amount;
    }

    public void Select(int num)
    {
        // A row that is already selected is not changed once the dialog's bar is full.
        if (selected && !_dialog.CanAddExp)
        {
            return;
        }
        selected = true;
        mask.SetActive(selected);
        amountText.gameObject.SetActive(!selected);
        if (selected)
        {
            SelectedNum = num;
        }
    }

    public void Click()
    {
        // Deselecting is always allowed, but selecting needs CanAddExp. A newly selected row
        // starts at one card.
        if (!selected && !_dialog.CanAddExp)
        {
            return;
        }
        selected = !selected;
        mask.SetActive(selected);
        amountText.gameObject.SetActive(!selected);
        if (selected)
        {
            SelectedNum = 1;
        }
    }

    public void AddClick()
    {
        if (_selectedNum < Data.Amount)
        {
            if (_dialog.CanAddExp)
            {
                SelectedNum++;
            }
        }
    }

    public void AddDown()
    {
        _dt = 0;
        _addDown = true;
    }

    public void AddUp()
    {
        _addDown = false;
    }

    public void SubClick()
    {
        // Never goes below one. Clearing a row is done through Click.
        if (_selectedNum > 1)
        {
            SelectedNum--;
        }
    }

    public void SubDown()
    {
        _dt = 0;
        _subDown = true;
    }

    public void SubUp()
    {
        _subDown = false;
    }

    public bool Fusion()
    {
        if (selected && SelectedNum > 0)
        {
            Data.Amount -= SelectedNum;
        }

        // When true, the caller removes and destroys this row.
        if (Data.Amount == 0)
        {
            return true;
        }

        // Re-initialising clears the selected flag and mask and refreshes the owned count for the
        // next round.
        InitWithItemData(Data, _dialog);
        return false;
    }
}
