/*
 * Map screen: opening it pauses the game through PanelBase and points the arrow at the map pivot
 * of the current chapter.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class MapPanel : PanelBase
{
    public List<MapPivot> pivots;
    public Transform arrow;

    private void Reset()
    {
        pivots = GetComponentsInChildren<MapPivot>().ToList();
    }

    private void OnEnable()
    {
        base.OnEnable();

        var chapter = StageManager.GetCurrentChapter();
        
        var target = pivots.Find(x => x.mapId == chapter.map);
        // If no pivot has the chapter's map id, the arrow keeps its previous position.
        if (target)
        {
            arrow.localPosition = target.transform.localPosition;
        }
    }

    public void ReturnClick()
    {
      SoundManager.PlayButtonClose();
      gameObject.SetActive(false);
    }
}
