/*
 * Panel with turret and hero tabs: on open it picks which tab to show and advances the guide, and
 * while open it refreshes currency counts and upgrade markers once per unscaled second.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretHeroPanel : PanelBase
{
    public Text gemsText;
    public Text unitsText;
    public Text heroFragText;
    public GameObject turretUpgradeTag;
    public GameObject heroUpgradeTag;

    public GameObject turretPanel;
    public GameObject heroPanel;

    public Toggle turretToggle;
    public Toggle heroToggle;
    /// <summary>
    /// Starts at 1, so the first Update refreshes at once.
    /// </summary>
    private float _timer = 1.0f;

    private void OnEnable()
    {
        base.OnEnable();
        // && binds tighter than ||, so the hero tab opens when the turret cannot upgrade but the
        // hero can, or when the guide is on its hero step.
        if ((!TurretManager.Instance.CanUpgrade() && HeroManager.inst.CanUpgrade())||GuideManager.inst.Guiding && GuideManager.inst.GuideType == GuideType.Hero)
        {
            heroToggle.isOn = true;
            turretToggle.isOn = false;
            heroPanel.SetActive(true);
            turretPanel.SetActive(false);
            GuideManager.inst.Guide(GuideType.Hero,1);
        }
        else
        {
            heroToggle.isOn = false;
            turretToggle.isOn = true;
            heroPanel.SetActive(false);
            turretPanel.SetActive(true);
            GuideManager.inst.Guide();
        }
    }

    void Update()
    {
        // Unscaled time is needed because PanelBase has set timeScale to 0; MoveTowards caps the
        // timer at 1.
        _timer = Mathf.MoveTowards(_timer, 1.0f, Time.unscaledDeltaTime);
        if (_timer < 1.0f)
        {
            return;
        }

        _timer = 0f;
        gemsText.text = ItemManager.Gems.ToString();
        unitsText.text = ItemManager.Units.ToString();
        heroFragText.text = ItemManager.HeroFragments.ToString();
        turretUpgradeTag.SetActive(TurretManager.Instance.CanUpgrade());
        heroUpgradeTag.SetActive(HeroManager.inst.CanUpgrade());
    }

    public void ReturnBtnClick()
    {
        SoundManager.PlayButtonClose();
        gameObject.SetActive(false);
    }
}
