// Stand-in for UnityStandardAssets.ImageEffects.Blur (Unity Standard Assets): a camera effect that
// draws nothing; the game only switches it on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
