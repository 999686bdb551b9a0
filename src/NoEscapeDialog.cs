/// <summary>
/// Handles a blocked escape: closing ends the stage in defeat once the dialog has closed, while a
/// completed video instead sends the enemy back to its start point.
/// </summary>
public class NoEscapeDialog : DialogBase
{

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        CloseDialog(()=>{StageModeController.inst.Defeat();});
    }

    public void VideoBtnClick()
    {
        SoundManager.PlayButton();
        AdManager.GetInstance().ShowVideo("禁止逃脱", () =>
        {
            CloseDialog(() =>
            {       
                StageModeController.inst.SendEnemyToStartPoint();
            });
        });
    }
}
