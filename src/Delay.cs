/*
 * Delays an object's appearance. Enabling hides the object and re-enables it after delayTime
 * seconds. canInvoke stops that re-enable from restarting the delay.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class Delay : MonoBehaviour
{
    bool canInvoke = true;
    public float delayTime = 1;


    private void OnEnable()
    {
        if (canInvoke)
        {
            gameObject.SetActive(false);
            // The delay is scheduled after SetActive(false), because the OnDisable it triggers
            // cancels all pending invokes.
            Invoke("DelayFunc", delayTime);
        }
    }


    private void DelayFunc()
    {
        canInvoke = false;
        gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        canInvoke = true;
        CancelInvoke();
    }
}
