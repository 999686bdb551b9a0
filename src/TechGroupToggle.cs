/*
 * Passes the Toggle's value changes, tagged with this object's techGroup, to the
 * inspector-assigned event, which has the shape of TechBagPanel.OnGroupToggleValueChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class TechGroupToggle : MonoBehaviour {
    public TechGroup techGroup;
    public TechGroupToggleEvent onGroupToggleEvent;

    void Start() {
        // The listener is added in Start, so changes made before Start runs are not passed on.
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(bool isOn) {
        onGroupToggleEvent?.Invoke(isOn, techGroup);
    }

    [System.Serializable]
    public class TechGroupToggleEvent : UnityEvent<bool, TechGroup> { }
}
