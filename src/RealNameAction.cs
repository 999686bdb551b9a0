/*
 * Sends a real-name check of name and ID number for an account and reduces the server reply to
 * checkState, which VerifyDialog reads. It first fetches the server time and gives up if that
 * fails. On success with a usable birthday it marks the active anti-addiction record verified,
 * using the response's Date header as the new counting start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using System.Text;
using SimpleJSON;

public class RealNameAction : DataAction
{
    /// <summary>
    /// -1 network or unknown failure, 0 verified, 1 already verified, 2 name and ID do not match.
    /// </summary>
    public int checkState;
    string m_name;
    string m_ID;
    string m_account;
    public RealNameAction(string nametext, string idtext, string account, UnityEngine.Object cobj, Action<DataAction> call)
    {
        dataActionType = DataActionType.RealName;
        callback = call;
        checkState = -1;

        m_name = nametext;
        m_ID = idtext;
        m_account = account;
    }

    public override IEnumerator DoAction()
    {
        checkState = -1;
        yield return GetDateTime();
        // Aborts without sending the check when no server time could be fetched; checkState stays
        // -1.
        if (ErrorType == ErrorType.NetworkError)
        {
            reslt = true;
            yield break;
        }
        JSONClass jsonOb = new JSONClass();
        jsonOb.Add("action", new JSONData("verify"));
        jsonOb.Add("account", new JSONData(m_account));
        jsonOb.Add("cardno", new JSONData(m_ID));
        jsonOb.Add("name", new JSONData(m_name));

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
            string dateString = uwr.GetResponseHeader("Date");
            DateTime dateTime;
            // Without a valid Date header there is no time to pass to SetPlayerID, so the result
            // counts as failed.
            if (!DateTime.TryParse(dateString, out dateTime))
            {
                checkState = -1;
            }
            else
            {
                JSONClass jsonret = JSON.Parse(uwr.downloadHandler.text) as JSONClass;
                if (jsonret != null && jsonret.HasKey("ec"))
                {
                    int ec = jsonret["ec"].AsInt;
                    if (ec == 0)
                    {
                        checkState = 0;

                        // A successful reply without a usable birthday still yields checkState 0,
                        // but the local record is not updated.
                        if (jsonret.HasKey("birthday"))
                        {
                            string birthday = jsonret["birthday"].ToString().Replace("\"", "");
                            if (birthday != null && birthday.Length > 4)
                            {
                                AntiAddiction.GetIns().SetPlayerID(m_ID, birthday, dateTime);
                            }
                        }
                    }
                    else if (ec == -1)
                    {
                        checkState = 1; //已经验证过了
                    }
                    else if (ec == -3)
                    {
                        checkState = -1; //没有验证
                    }
                    else
                    {
                        checkState = 2;  //验证不成功，名字和身份证号不匹配
                    }
                }
            }
        }
        reslt = true;
        yield return null;
    }
}
