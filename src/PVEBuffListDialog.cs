/*
 * Fills the dialog with the current PVE buffs each time it is enabled. Each prefab instance goes
 * inside a plain RectTransform holder under content and is shown at three-quarters scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVEBuffListDialog : DialogBase
{
    public Transform content;
    public GameObject buffPrefab;

    void OnEnable()
    {
        base.OnEnable();
        Refresh();
    }

    public void Refresh()
    {
        List<PVEBuff> buffList = PVEModeController.inst.GetCurrentBuffs();
        // Starting at content.childCount means only buffs past the existing holders get new items.
        // For example, 2 holders and 5 buffs create items for indices 2 to 4, and the earlier
        // holders keep what they were given before.
        for (int i = content.childCount; i < buffList.Count; i++)
        {
            RectTransform holder = new GameObject("Item Parent").AddComponent<RectTransform>();
            holder.transform.SetParent(content);
            holder.transform.localPosition = Vector3.zero;
            holder.transform.localRotation = Quaternion.identity;
            holder.transform.localScale = Vector3.one;

            GameObject buffItemObj = GameObject.Instantiate(buffPrefab, holder.transform);
            buffItemObj.transform.localPosition = Vector3.zero;
            buffItemObj.transform.localRotation = Quaternion.identity;
            buffItemObj.transform.localScale = 0.75f * Vector3.one;
            buffItemObj.GetComponent<PVEBuffItem>().Init(buffList[i]);
        }
    }
}
