using UnityEngine;

public static class SaveData
{
    private static LoginAccount currentAccount = GetAccount();
    /// <summary>
    /// This clears PlayerPrefs only. Easy Save files written by Save and SaveAccountData are not
    /// touched.
    /// </summary>
    public static void DeleteAllSaved()
    {
        PlayerPrefs.DeleteAll();
    }

    private const string accountFile = "AccountData.es3";


    /// <summary>
    /// Every per-account call uses the current account's file: from the start the last account
    /// logged in, after SetAccount that one. With no login yet, the call goes to the default file.
    /// </summary>
    public static bool KeyExists(string key)
    {
        if (currentAccount != null)
            return ES3.KeyExists(key, currentAccount.FileName);

        return ES3.KeyExists(key);
    }

    public static bool IsAccountInit()
    {
        if (currentAccount != null)
            return ES3.FileExists(currentAccount.FileName);

        return ES3.FileExists();
    }

    public static void RemoveData(string key)
    {
        if (currentAccount != null)
            ES3.DeleteKey(key, currentAccount.FileName);
        else
            ES3.DeleteKey(key);
    }

    public static T Load<T>(string key, T defaultValue)
    {
        if (currentAccount!=null)
            return ES3.Load (key, currentAccount.FileName, defaultValue);

        return ES3.Load (key, defaultValue);
    }

    public static void Save<T>(string key, T value)
    {
        if (currentAccount != null)
            ES3.Save(key, value, currentAccount.FileName);
        else
            ES3.Save(key, value);
    }

    /// <summary>
    /// The account file is shared by all accounts. It stores which account is current, not gameplay
    /// data.
    /// </summary>
    public static T LoadAccountData<T>(string key, T defaultValue)
    {
        return ES3.Load(key, accountFile, defaultValue);
    }

    public static void SaveAccountData<T>(string key, T value)
    {
        ES3.Save(key, value, accountFile);
    }

    /// <summary>
    /// This only reads the stored record; currentAccount starts from it.
    /// </summary>
    public static LoginAccount GetAccount()
    {
        return LoadAccountData<LoginAccount>("CurrentAccount", null);
    }

    public static void SetAccount(string account, string password, int type)
    {
        currentAccount = new LoginAccount() {
            account = account,
            password = password,
            type = type,
        };

        SaveAccountData("CurrentAccount", currentAccount);
    }
}
