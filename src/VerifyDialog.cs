/*
 * Real-name verification dialog: confirming sends the name and ID for the saved account as a
 * RealNameAction, and the callback reacts to its checkState. On success it closes, shows the tip
 * for the player's age group and then loads the main scene; other states show a tip and leave the
 * dialog open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VerifyDialog : DialogBase
{
    public InputField nameField;
    public InputField idField;


    public void ConfirmClick()
    {
        // Depends on LoginPanel having saved the account with SaveData before this dialog opened.
        DataActionManager.GetIns().AddAction(new RealNameAction(nameField.text, idField.text, SaveData.GetAccount().account, this, OnVerify));
    }

    private void OnVerify(DataAction action)
    {
        if ((action as RealNameAction).checkState == 0)
        {
            CloseDialog(() =>
            {
                // RealNameAction has already stored the birthday through SetPlayerID, so the age
                // group reflects the verified data.
                AgeStep ageStep = AntiAddiction.GetIns().GetAgeStep(DateTime.Now);
                switch (ageStep)
                {
                    case AgeStep.Less8:
                        // Tips 0 to 3 match the four age groups in order, and each loads the main
                        // scene after it is dismissed.
                        AADialogManager.inst.ShowTipDialog(()=>
                        {
                            LoadingScene.LoadStage(UIController.PanelType.Main);
                        }, 0);
                        break;
                    case AgeStep.Over8Less16:
                        AADialogManager.inst.ShowTipDialog(() =>
                        {
                            LoadingScene.LoadStage(UIController.PanelType.Main);
                        }, 1);
                        break;
                    case AgeStep.Over16Less18:
                        AADialogManager.inst.ShowTipDialog(() =>
                        {
                            LoadingScene.LoadStage(UIController.PanelType.Main);
                        },2);
                        break;
                    case AgeStep.Over18:
                        AADialogManager.inst.ShowTipDialog(()=>
                        {
                            LoadingScene.LoadStage(UIController.PanelType.Main);
                        }, 3);
                        break;
                }
            });
            
        }
        if ((action as RealNameAction).checkState == 1)
        {
            AADialogManager.inst.ShowTipDialog(null,4);
        }
        // Covers network failures and the server's not-verified code, which RealNameAction also
        // maps to -1.
        if ((action as RealNameAction).checkState == -1)
        {
            TipManager.GetInst().ShowTip("网络错误");
        }
        if ((action as RealNameAction).checkState == 2)
        {
            TipManager.GetInst().ShowTip("身份证姓名不匹配");
        }
    }

    public void CloseClick()
    {
        Close();
    }
}
