/*
 * Runs at most one DataAction at a time on a persistent, lazily created GameObject. AddAction
 * either starts the action's DoAction as a coroutine or, if one is already running, answers the
 * new action at once through its callback with reslt false. When the running action ends, its
 * callback runs and only then is the slot freed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数据管理
/// </summary>
public class DataActionManager : MonoBehaviour
{
    private static DataActionManager sIns;
    public static DataActionManager GetIns()
    {
        if (sIns == null)
        {
            sIns = new GameObject("DataActionManager").AddComponent<DataActionManager>();
            DontDestroyOnLoad(sIns.gameObject);
        }
        return sIns;
    }


    private DataAction m_dataAction = null;
    /// <summary>
    /// 添加新的action
    /// </summary>
    /// <param name="dataAction"></param>
    public void AddAction(DataAction dataAction)
    {
        if (m_dataAction == null)
        {
            m_dataAction = dataAction;
            StartCoroutine(DataAction());
        }
        else
        {
            // The refused action never runs DoAction, so its own result fields keep their
            // constructor values.
            dataAction.reslt = false;
            dataAction.callback?.Invoke(dataAction);
        }
    }
    /// <summary>
    /// 事件处理
    /// </summary>
    private IEnumerator DataAction()
    {
        // Waits one frame before starting, so the caller's current frame finishes first.
        yield return null;
        if (m_dataAction != null)
        {
            yield return StartCoroutine(m_dataAction.DoAction());
        }
        yield return null;
        // The slot is cleared only after the callback, so an action added from inside the callback
        // is refused.
        m_dataAction.callback?.Invoke(m_dataAction);
        m_dataAction = null;
    }
}
