/*
 * Request that only fetches the server time through GetDateTime; reslt is true even when every
 * attempt failed, so a caller must check ErrorType.
 */
using System;
using System.Collections;
using UnityEngine;

public class DateTimeAction : DataAction
{
    public DateTimeAction(UnityEngine.Object cobj, Action<DataAction> call)
    {
        dataActionType = DataActionType.DateTime;
        callback = call;
    }

    public override IEnumerator DoAction()
    {
        yield return GetDateTime();
        reslt = true;
    }
}
