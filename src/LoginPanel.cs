/*
 * Login screen that fills its fields from the saved account and starts registration or login
 * requests through DataActionManager. After a successful login it saves the credentials, selects
 * the anti-addiction record and either opens the verification dialog or checks the play-time state
 * before loading the main scene. Failures map the server code to a tip message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoginPanel : MonoBehaviour
{
    public static LoginPanel inst;
    public InputField accountField;
    public InputField passwordField;

    private void Awake()
    {
        inst = this;
    }

    private void Start()
    {
        // Prefills the fields from the last saved login, if any.
        LoginAccount account = SaveData.GetAccount();
        if (account != null)
        {
            accountField.text = account.account;
            passwordField.text = account.password;
        }
    }

    public void SetAccount(string account, string password)
    {
        accountField.text = account;
        passwordField.text = password;
    }
    public void RegisterClick()
    {
        // Registration needs no input; the server creates the account and OnRegister shows the
        // credentials in a dialog.
        DataActionManager.GetIns().AddAction(new RegisteredAction(this, OnRegister));
    }

    private void OnRegister(DataAction action)
    {
        RegisteredAction registeredAction = action as RegisteredAction;
        // A failed or refused registration shows nothing.
        if (registeredAction.isSuccess)
        {
            AADialogManager.inst.ShowRegisterDialog(registeredAction.accountID, registeredAction.password);
        }
    }

    public void LoginClick()
    {
        DataActionManager.GetIns().AddAction(new LogInAction(accountField.text, passwordField.text, OnLogin));
    }

    private void OnLogin(DataAction action)
    {
        LogInAction data = action as LogInAction;
        
        if (data.isSuccess)
        {
            // Saved before the verification dialog opens, because VerifyDialog reads the account
            // from SaveData.
            SaveData.SetAccount(data.m_accountID,data.m_password,data.AccountType);
            AntiAddiction.GetIns().SetCurrentGameAccount(data.m_accountID, data.isAntiAddiction,data.birthday);
            // Accounts without a birthday from the server must verify first; VerifyDialog then
            // loads the game itself.
            if (!data.isAntiAddiction)
            {
                AADialogManager.inst.ShowVerifyDialog();
            }
            else
            {
                PlayerTimeState state = AntiAddiction.GetIns().GetPlayerTimeState(DateTime.Now);
                switch (state)
                {
                    case PlayerTimeState.Normal:
                        GoGame();
                        break;
                    case PlayerTimeState.NotTimeInterval:
                        AADialogManager.inst.ShowTipDialog(null, 6);
                        break;
                    case PlayerTimeState.NotEnoughTime:
                        AADialogManager.inst.ShowTipDialog(null, 9);
                        break;
                }
            }
        }
        else
        {
            string tipstr = "网络连接失败";
            // failurestate 0, from a network error, keeps the default connection-failure text, as
            // does any unlisted code.
            switch (data.failurestate)
            {
                case -1:
                    tipstr = "账号不存在";
                    break;
                case -2:
                    tipstr = "密码不正确";
                    break;
                case -3:
                    tipstr = "没有验证";
                    break;
                case 1:
                    tipstr = "参数错误";
                    break;
                case 2:
                    tipstr = "登陆控制验证不通过";
                    break;
            }

            TipManager.GetInst().ShowTip(tipstr);

        }

        void GoGame()
        {
            //判断是否是更新后第一次登陆
            if (!SaveData.IsAccountInit())
            {
                if (AccountManager.inst != null)
                {
                    AccountManager.inst.InitGameData(data.AccountType);
                }
            }
            AgeStep step = AntiAddiction.GetIns().GetAgeStep(DateTime.Now);
            // Minors see tip 5, then tip 7 with their remaining daily time in hours, minutes and
            // seconds, and only then does the main scene load.
            if (step <= AgeStep.Over16Less18)
            {
                AADialogManager.inst.ShowTipDialog(()=> {
                    AADialogManager.inst.ShowTipDialog(() =>
                    {
                        LoadingScene.LoadStage(UIController.PanelType.Main);
                    },7, TimeManager.ConvertSecondsToHms((int)AntiAddiction.GetIns().GetLastTime(DateTime.Now)));
                }, 5);
            }
            else
            {
                LoadingScene.LoadStage(UIController.PanelType.Main);
            }
        }

    }
}
