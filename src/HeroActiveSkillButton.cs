/*
 * Shows the selected hero's active-skill icon and its charge, which is HeroManager.Mp on a 0–100
 * scale. While charge is below 100, a click offers a video that fills it. At full charge, a click
 * spends it and releases the skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroActiveSkillButton : MonoBehaviour
{
    public Image skillImage;
    public Image processImage;
    public GameObject effect;
    public GameObject videoTag;
    private float _timer = 1f;
    
    private void OnEnable()
    {
        // Subscribing only while enabled, and removing the handler in OnDisable, keeps a disabled
        // button from reacting to hero changes.
        HeroManager.SelectHeroEvent += OnSelectHero;
    }

    private void OnDisable()
    {
        HeroManager.SelectHeroEvent -= OnSelectHero;
    }

    private void OnSelectHero(HeroType t)
    {
        var item = ItemManager.Instance.GetHeroItem(t);
        skillImage.sprite = item.activeSkill.icon;
        skillImage.SetNativeSize();
    }

    private void Start()
    {
        // Start applies the hero already selected, since the event only reports later changes.
        OnSelectHero(HeroManager.SelectedHero);
    }

    // Update is called once per frame
    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer < 1f)
        {
            return;
        }
        
        // Mp 50 gives a half-filled bar; Mp 100 fills it.
        processImage.fillAmount = HeroManager.Mp / 100f;
        effect.SetActive(HeroManager.Mp >= 100f);
        videoTag.SetActive(HeroManager.Mp < 100f);
    }

    public void Click()
    {
        SoundManager.PlayButton();
        if (HeroManager.Mp < 100f)
        {
            // Below full charge the click only plays the video; its callback sets full charge but
            // does not release the skill.
            AdManager.GetInstance().ShowVideo("英雄充能", () =>
            {
                HeroManager.Mp = 100f;
            });
            return;
        }
        // Charge is spent before the skill is released, and the hero-skill guide is marked
        // finished.
        HeroManager.Mp = 0f;
        GuideManager.inst.FinishGuide(GuideType.HeroSkill);
        StageModeController.inst.ReleaseHeroSkill();
    }
}
