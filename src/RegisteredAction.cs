/*
 * Asks the server to create an account, sending only the action name, and reads the generated
 * account and password from a reply whose code is 0. LoginPanel.OnRegister shows them in
 * RegisterDialog when isSuccess is true; a network error or non-zero code leaves isSuccess false.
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

public class RegisteredAction : DataAction
{
    public bool isSuccess;
    public string accountID;
    public string password;

    public RegisteredAction(UnityEngine.Object cobj, Action<DataAction> call)
    {
        dataActionType = DataActionType.Registered;
        callback = call;
        isSuccess = false;
    }
    public override IEnumerator DoAction()
    {
        isSuccess = false;
        JSONClass jsonOb = new JSONClass();
        jsonOb.Add("action", new JSONData("register"));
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
            DateTime dateTime = DateTime.Parse(dateString);
            JSONClass jsonret = JSON.Parse(uwr.downloadHandler.text) as JSONClass;
            if (jsonret != null && jsonret.HasKey("ec") && jsonret["ec"].AsInt == 0)
            {
                // The node's ToString keeps JSON quotes, so they are removed to get the plain
                // value.
                accountID = jsonret["account"].ToString().Replace("\"","");
                password = jsonret["pd"].ToString().Replace("\"", "");
                isSuccess = true;
            }
        }
        // Set after either outcome; callers decide by isSuccess.
        reslt = true;
        yield return null;
    }
}
