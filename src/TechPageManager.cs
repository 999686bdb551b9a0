/*
 * Empty component: Start and Update have no body, so it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechPageManager : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
