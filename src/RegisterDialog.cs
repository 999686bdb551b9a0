/*
 * Dialog showing newly registered credentials; confirming closes it and copies them into the login
 * panel's fields, while closing only dismisses it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterDialog : DialogBase
{
    public InputField accountField;
    public InputField passwordField;

    string _account;
    string _password;

    public void SetAccount(string account,string password)
    {
        _account = account;
        _password = password;
        accountField.text = account;
        passwordField.text = password;
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void ReceiveClick()
    {
        SoundManager.PlayButton();
        // The fields are filled only after the close finishes, and only if a login panel exists.
        CloseDialog(() =>
        {
            if(LoginPanel.inst)
            {
                LoginPanel.inst.SetAccount(_account,_password);
            }
        });
    }
}
