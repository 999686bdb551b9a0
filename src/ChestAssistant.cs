/*
 * Holds a static, shared map from chest type to chest profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestAssistant : MonoBehaviour
{
    public static Dictionary<ChestType, ChestProfile> profiles = new Dictionary<ChestType, ChestProfile>();

    void Start()
    {
    }

    void Update()
    {
    }
}
