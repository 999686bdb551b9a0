/*
 * Forwards the string from each OnAnimEvent animation event to the listeners wired on animEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimEvent : MonoBehaviour
{
    [System.Serializable]
    public class OnStringEvent : UnityEvent<string> { };

    public OnStringEvent animEvent;

    void OnAnimEvent(string data)
    {
        animEvent.Invoke(data);
    }
}
