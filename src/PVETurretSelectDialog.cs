/*
 * Dialog that lists one turret container per turret type and starts a PVE game. Start builds the
 * containers once, and StartGameClick sets the game mode before loading the PVE scene and finishes
 * the PVE guide.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVETurretSelectDialog : DialogBase
{

    public ScrollRect scrollRect;
    public Transform content;
    public GameObject containerPrefab;
    public GameObject startBtn;
    void OnEnable()
    {
        base.OnEnable();
        // Scrolls back to the top each time the dialog opens.
        scrollRect.verticalNormalizedPosition = 1;
    }

    void Start()
    {
        base.Start();
        // One container per TurretType from Type_1 to Type_4 inclusive, so this relies on those enum
        // values being contiguous.
        for (var i = (int)TurretType.Type_1; i <= (int)TurretType.Type_4; i++)
        {
            var go = Instantiate(containerPrefab, content);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;

            go.GetComponent<PVECardContainer>().Init((TurretType)i);
        }
    }
    

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void StartGameClick()
    {
        SoundManager.PlayButton();
        TrackingManager.GetInstance().ClickPveStartButton();
        // The mode is set before the scene load begins.
        GameManager.mode = GameMode.PVE;
        LoadingScene.LoadPVE();
        GuideManager.inst.FinishGuide(GuideType.PVE);
    }
}
