/*
 * Base class for the server requests that DataActionManager runs one at a time as coroutines.
 * Subclasses override DoAction to talk to the API, set reslt when finished and fill their own
 * result fields, which the callback reads after the manager has run the coroutine. GetDateTime
 * gives every subclass the server's clock from the HTTP Date header, falling back to the local
 * clock.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

/// <summary>
/// 数据类型
/// </summary>
public class DataAction
{
    public const string serverurl = "http://api.game-server.example:10160/api/v1";

    public DataActionType dataActionType;
    public Action<DataAction> callback;

    /// <summary>
    /// Set true by subclasses when DoAction finishes; the manager sets it false when it refuses an
    /// action because another is running.
    /// </summary>
    public bool reslt;
    public DateTime DateTime { get; set; }
    public ErrorType ErrorType { get; set; }
    public IEnumerator GetDateTime()
    {
        // Starts as the local time so callers still get a value if every request fails.
        DateTime = DateTime.Now;
        int sendcount = 0;
        // Up to three attempts, each with a 10-second timeout; after three failures ErrorType
        // stays NetworkError.
        while (sendcount < 3)
        {
            string url = $"{serverurl}?action=stamp";
            using UnityWebRequest uwr = UnityWebRequest.Get(url);
            uwr.timeout = 10;
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
                sendcount++;
                ErrorType = ErrorType.NetworkError;
            }
            else
            {
                // Uses the server's Date response header rather than the body, so it works with
                // any response to the stamp action.
                string dateString = uwr.GetResponseHeader("Date");
                DateTime = DateTime.Parse(dateString);
                ErrorType = ErrorType.None;
                yield break;
            }
        }
    }
    public virtual IEnumerator DoAction()
    {
        yield return null;
    }

}
