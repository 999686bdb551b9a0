/*
 * Page-selection dialog: on its first Start it fills the content with one TechPageBar per entry in
 * pageSettings, passing the index as the page id, and each time it is enabled it scrolls back to
 * the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechPageDialog : DialogBase
{
    public GameObject barPrefab;
    public Transform contentParent;
    public ScrollRect scrollView;

    private void OnEnable()
    {
        base.OnEnable();
        // A normalized vertical position of 1 is the top of the ScrollRect.
        scrollView.verticalNormalizedPosition = 1;
    }

    private void Start()
    {
        base.Start();

        for (int i = 0; i < TechManager.inst.pageSettings.Count; i++)
        {
            GameObject bar = Instantiate(barPrefab, contentParent);
            bar.transform.localPosition = Vector3.zero;
            bar.transform.localScale = Vector3.one;
            bar.transform.localRotation = Quaternion.identity;
            bar.GetComponent<TechPageBar>().InitWithId(i);
        }
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }
}
