/*
 * Drives a hero skill button. It shows the controller's hero MP as a fill with a ready effect,
 * releases the skill when MP reaches 100, and then locks the button during a 90-second countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PVEHeroSkillButton : MonoBehaviour
{
    public HeroType type;
    public Image processImage;
    public GameObject effect;
    public Text cdText;

    private Button _button;
    private float _timer;

    private void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(Click);
        processImage.fillAmount = 0;
    }

    private void Update()
    {
        // _timer only grows, so this check delays the first second of display updates; after that
        // the fill refreshes every frame.
        _timer += Time.deltaTime;
        if (_timer < 1)
        {
            return;
        }
        
        // A value of 100 MP counts as full, which is the same level that Click requires.
        processImage.fillAmount = PVEModeController.inst.HeroMp / 100;
        effect.SetActive(PVEModeController.inst.HeroMp >= 100);
    }

    public void Click()
    {
        if (PVEModeController.inst.HeroMp < 100)
        {
            return;
        }

        SoundManager.PlayButton();
        PVEModeController.inst.ReleaseHeroSkill(type);

        StartCoroutine(DoCountDownRoutine());
    }

    IEnumerator DoCountDownRoutine()
    {
        _button.interactable = false;
        cdText.gameObject.SetActive(true);
        var totalTime = 90;
        var wait = new WaitForSecondsRealtime(1);
        // The countdown shows 90 down to 1, one number per realtime second, and then re-enables
        // the button. Click still checks HeroMp after that.
        while (totalTime > 0)
        {
            cdText.text = totalTime.ToString();
            totalTime--;
            yield return wait;
        }

        _button.interactable = true;
        cdText.gameObject.SetActive(false);
        yield return 0;
    }
}
