/*
 * Shows one buff card. Init fills the name, icon and description from a PVEBuff, picks background
 * sprites by rarity and clears the selected mark. Click passes the card itself to the listener
 * stored by SetListener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PVEBuffItem : MonoBehaviour
{
    public Image nameBg;
    public Sprite[] nameBgSprites;

    public Image lvBg;
    public Sprite[] lvBgSprites;

    public Text nameText;
    public Image iconImage;
    public Text lvText;

    public Text descText;
    public GameObject selectedTag;

    public PVEBuff Buff { get; private set; }

    private Action<PVEBuffItem> _listener;

    public void Init(PVEBuff buff)
    {
        Buff = buff;
        // Rarity is cast to an array index, so nameBgSprites and lvBgSprites each need one sprite
        // per rarity value, in enum order.
        nameBg.sprite = nameBgSprites[(int)buff.rarity];
        nameText.text = buff.displayName;
        iconImage.sprite = buff.icon;
        iconImage.SetNativeSize();
        descText.text = buff.Description;
        lvBg.sprite = lvBgSprites[(int)buff.rarity];
        lvText.text = buff.GetRarityName();
        selectedTag.SetActive(false);
    }
    public void SetListener(Action<PVEBuffItem> listener)
    {
        _listener = listener;
    }

    public void Click()
    {
        // Does nothing until SetListener has stored a listener.
        _listener?.Invoke(this);
    }

    public void SetSelected(bool isSelected)
    {
        selectedTag.SetActive(isSelected);
    }
}
