/*
 * The turret panel: it registers itself as the static inst on Awake, scrolls to the top each time
 * it is shown, and on Start fills the scroll content with one card container for each of the four
 * turret types. The return button only hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurretPanel : MonoBehaviour
{
    public static TurretPanel  inst;
    public        Transform    builder;
    public        Transform    location;
    public        GameObject   cardContainerPrefab;
    public        ScrollRect   view;
    public        List<TurretCardContainer> cardContainers = new List<TurretCardContainer>();

    private void OnEnable()
    {
        // A value of 1 is the top of the scroll view.
        view.verticalNormalizedPosition = 1f;
    }

    private void Awake()
    {
        // If more than one panel wakes, the last one becomes inst.
        inst = this;
    }

    private void Start()
    {
        // One card container is made for each type from Type_1 to Type_4 inclusive, so these enum
        // values must stay contiguous.
        for (var i = (int) TurretType.Type_1; i <= (int) TurretType.Type_4; i++)
        {
            var go = Instantiate(cardContainerPrefab, view.content);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale    = Vector3.one;

            var card = go.GetComponent<TurretCardContainer>();
            card.InitWithType((TurretType) i);
            cardContainers.Add(card);
        }
    }

    public void ReturnBtnClick()
    {
        SoundManager.PlayButtonClose();
        // The panel is hidden, not destroyed, so its cards stay built for the next time it opens.
        gameObject.SetActive(false);
    }
}
