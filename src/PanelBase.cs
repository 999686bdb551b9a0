/*
 * Base for full-screen panels: enabling brings the panel to the front, pauses time and registers
 * it with DialogManager; disabling unregisters it and restores the saved time scale.
 */
using UnityEngine;

public class PanelBase : MonoBehaviour
{
    private float _timeScale;
    protected virtual void OnEnable()
    {
        transform.SetAsLastSibling();
        _timeScale = Time.timeScale;
        Time.timeScale = 0;
        if (DialogManager.Inst != null)
        {
            DialogManager.Inst.ShowDialog(this);
        }
    }

    protected virtual void OnDisable()
    {
        if (DialogManager.Inst != null)
        {
            DialogManager.Inst.HideDialog(this);
        }

        Time.timeScale = _timeScale;
    }

    public void SetTimeScale(float scale)
    {
        // Overrides the scale restored on disable.
        _timeScale = scale;
    }
}
