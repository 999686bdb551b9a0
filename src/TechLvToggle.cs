/*
 * Passes the Toggle's value changes, tagged with this object's level, to the inspector-assigned
 * event, which has the shape of TechBagPanel.OnTechLvValueChanged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class TechLvToggle : MonoBehaviour {
    public int lv;
    public TechLvToggleEvent onLvToggleEvent;

    void Start() {
        // Changes made before Start runs are not passed on.
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    void OnValueChanged(bool isOn) {
        onLvToggleEvent?.Invoke(isOn, lv);
    }

    [System.Serializable]
    public class TechLvToggleEvent : UnityEvent<bool, int> { }
}
