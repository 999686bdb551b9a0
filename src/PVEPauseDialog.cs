/*
 * Pause dialog handlers: close and continue just close it, while exit hides it and forces a game
 * over that skips the fail bonus.
 */
using Sirenix.OdinInspector;

public class PVEPauseDialog : DialogBase
{
    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void ExitClick()
    {
        SoundManager.PlayButton();
        gameObject.SetActive(false);
        PVEModeController.inst.GameOver(true);
    }
    
    public void ContinueClick()
    {
        SoundManager.PlayButton();
        Close();
    }
}
