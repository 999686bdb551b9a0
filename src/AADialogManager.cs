/*
 * Keeps a singleton that survives scene loads and opens three dialogs set in the inspector: each
 * Show method activates its dialog, then passes the arguments to that dialog's component.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class AADialogManager : MonoBehaviour
{
    public static AADialogManager inst;
    public GameObject verifyDialog;
    public GameObject registerDialog;
    public GameObject tipDialog;

    private void Awake()
    {
        inst = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowVerifyDialog()
    {
        // A request is dropped if the dialog is unassigned or already open; nothing is queued, so
        // a second call while it shows is ignored.
        if (verifyDialog == null || verifyDialog.activeInHierarchy)
        {
            return;
        }

        verifyDialog.SetActive(true);
    }

    public void ShowRegisterDialog(string account, string password)
    {
        if (registerDialog == null || registerDialog.activeInHierarchy)
        {
            return;
        }

        registerDialog.SetActive(true);
        registerDialog.GetComponent<RegisterDialog>().SetAccount(account, password);
    }

    public void ShowTipDialog(System.Action call, int idx, params object[] p)
    {
        if (tipDialog == null || tipDialog.activeInHierarchy)
        {
            return;
        }

        tipDialog.SetActive(true);
        tipDialog.GetComponent<AATipDialog>().ShowDialog(call, idx, p);
    }
}
