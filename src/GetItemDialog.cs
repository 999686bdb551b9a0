/*
 * Builds a reward popup from item prefabs. Each Init method first clears the old entries under
 * itemParent and then instantiates one display per item. InitFromChest turns chest entries into
 * item counts by id and then goes through InitWithItems.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetItemDialog : DialogBase
{
    public Transform itemParent;
    public GameObject itemPrefab;
    public GameObject effect;

    protected override void OnEnable()
    {
        base.OnEnable();
        effect.SetActive(true);
        SoundManager.PlayAudioClip("getItem");
    }

    public void InitWithItem(GameItem item, int num)
    {
        // Destroy is deferred until after the current frame, so childCount stays fixed while this
        // loop runs and every old child is reached. The new entries are added beside them until
        // then.
        for (var i = 0; i < itemParent.childCount; i++)
            Destroy(itemParent.GetChild(i).gameObject);

        InitItem(item, num);
    }

    public void InitWithItems(List<GameItemCount> items)
    {
        for (var i = 0; i < itemParent.childCount; i++)
            Destroy(itemParent.GetChild(i).gameObject);

        foreach (var itemCount in items)
            InitItem(itemCount.item, itemCount.count, itemCount.lv);
    }

    public void InitFromChest(List<ChestContentDetail> content)
    {
        var items = new List<GameItemCount>();
        foreach (var detail in content)
        {
            items.Add(new GameItemCount()
            {
                item = ItemManager.Instance.GetItem(detail.itemId),
                count = detail.count,
                lv = detail.lv
            });
        }

        InitWithItems(items);
    }
    
    /// <summary>
    /// Resetting position, scale and rotation makes each entry sit at the parent's origin with unit
    /// scale, whatever the prefab's own transform holds.
    /// </summary>
    private void InitItem(GameItem item, int num, int lv = 0)
    {
        var go = Instantiate(itemPrefab, itemParent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        go.GetComponent<GameItemDisplay>().Init(item, num, lv);
        
    }
}
