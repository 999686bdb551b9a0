/*
 * Registers its inspector-set ChestProfile in ChestAssistant.profiles under the profile's type,
 * replacing any earlier profile, then destroys its GameObject.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class ChestSetting : MonoBehaviour
{
    [HideLabel]
    public ChestProfile profile;

    private void Awake()
    {
        if (!ChestAssistant.profiles.ContainsKey(profile.type))
        {
            ChestAssistant.profiles.Add(profile.type, profile);
        }
        else
        {
            ChestAssistant.profiles[profile.type] = profile;
        }
        Destroy(gameObject);
    }
}
