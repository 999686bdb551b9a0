/*
 * Map node that shows locked or unlocked art and its chapter's stage range on enable; clicking it
 * closes the map only when it is the current chapter's map.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPivot : MonoBehaviour
{
    public string mapId;
    public GameObject lockedTag;
    public GameObject unlockedTag;
    public Text stageText;
    private void Reset()
    {
        var index = transform.GetSiblingIndex();
        // Reset names pivots from their sibling order in a three-column grid, e.g. index 4 gives
        // "Map 2_2"; child 0 must be the locked art and child 1 the unlocked art.
        var row = index / 3 + 1;
        var col = index % 3 + 1;
        mapId = $"Map {row}_{col}";
        lockedTag = transform.GetChild(0).gameObject;
        unlockedTag = transform.GetChild(1).gameObject;
    }

    private void OnEnable()
    {
        var unlocked = StageManager.IsMapOpened(mapId);
        lockedTag.SetActive(!unlocked);
        unlockedTag.SetActive(unlocked);

        var chapter = StageManager.GetChapter(mapId);
        stageText.text = string.Format("{0}~{1}", chapter.from, chapter.to);
    }

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(Click);
    }

    public void Click()
    {
        var chapter = StageManager.GetCurrentChapter();
        if (mapId==chapter.map)
        {
            UIController.share.CloseMap();
        }
    }
}
