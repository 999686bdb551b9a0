/*
 * Sends the login request with account, password, version, platform and channel, and turns the
 * JSON reply into fields that LoginPanel.OnLogin reads. A reply code of 0 marks success and
 * supplies the account type and possibly a birthday; any other code is kept in failurestate. A
 * network failure leaves isSuccess false and failurestate 0, which the panel shows as a connection
 * failure.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using SimpleJSON;

public class LogInAction : DataAction
{
    public bool isSuccess;
    public int AccountType { get; set; }

    /// <summary>
    /// True only when the server returned a birthday longer than four characters; LoginPanel then
    /// skips the verification dialog.
    /// </summary>
    public bool isAntiAddiction;
    public string birthday { get; set; }

    /// <summary>
    /// 1:参数错误
    /// -1:账号不存在
    /// -2:密码不对
    /// -3:没有验证
    /// 2：登陆控制
    /// </summary>
    public int failurestate=0;
    public string downloadurl;

    public string m_accountID;
    public string m_password;

    public LogInAction(string accountID, string password, Action<DataAction> call)
    {
        dataActionType = DataActionType.LogIn;
        callback = call;
        isSuccess = false;
        isAntiAddiction = false;
        this.birthday = "";

        m_accountID = accountID;
        m_password = password;
    }

    public override IEnumerator DoAction()
    {
        // The fetched time is not used by the login request itself; DateTime simply holds it
        // afterwards.
        yield return GetDateTime();
        isSuccess = false;
        failurestate = 0;
        isAntiAddiction = false;

        JSONClass jsonOb = new JSONClass();
        jsonOb.Add("action", new JSONData("login"));
        jsonOb.Add("account", new JSONData(m_accountID));
        jsonOb.Add("pd", new JSONData(m_password));
        // Dots are removed, for example version "1.2.3" is sent as "123".
        jsonOb.Add("version", new JSONData(Application.version.Replace(".","")));

        if (Application.platform == RuntimePlatform.Android)
        {
            jsonOb.Add("platform", new JSONData("android"));
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            jsonOb.Add("platform", new JSONData("ios"));
        }
        else
        {
            // Every platform other than iOS reports itself as android.
            jsonOb.Add("platform", new JSONData("android"));
        }

        
        jsonOb.Add("channel", new JSONData("test"));

        using UnityWebRequest uwr = new UnityWebRequest(serverurl, "POST");
        byte[] jsonToSend = new UTF8Encoding().GetBytes(jsonOb.ToString());
        uwr.uploadHandler = new UploadHandlerRaw(jsonToSend);
        uwr.SetRequestHeader("Content-Type", "application/json");
        uwr.downloadHandler = new DownloadHandlerBuffer();
        uwr.timeout = 10;
        yield return uwr.SendWebRequest();
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            JSONClass jsonret = JSON.Parse(uwr.downloadHandler.text) as JSONClass;
            if (jsonret!=null)
            {
                if (jsonret.HasKey("ec"))
                {
                    if (jsonret["ec"].AsInt == 0)
                    {
                        AccountType = jsonret["type"].AsInt;
                        isSuccess = true;
                        if (jsonret.HasKey("birthday"))
                        {
                            // The node's ToString keeps JSON quotes, so they are stripped to get
                            // the raw value.
                            birthday = jsonret["birthday"].ToString().Replace("\"", "");
                            if (birthday != null && birthday.Length > 4)
                            {
                                isAntiAddiction = true;
                            }
                        }
                    }
                    else
                    {
                        failurestate = jsonret["ec"].AsInt;
                    }
                }

                // Read whether or not the login succeeded; when missing it is set to an empty
                // string.
                if (jsonret.HasKey("downloadurl"))
                {
                    downloadurl = jsonret["downloadurl"].ToString().Replace("\"", "");
                }
                else
                {
                    downloadurl = "";
                }
            }
        }
        reslt = true;
        yield return null;
    }
}
