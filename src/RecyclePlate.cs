/*
 * Toggles a highlight effect while something is dragged over it, playing a sound only when the
 * effect switches on.
 */
using UnityEngine;
public class RecyclePlate : MonoBehaviour
{
    public GameObject effect1;
    public GameObject effect2;

    public void DragIn(bool isIn)
    {
        if (isIn && !effect1.activeInHierarchy)
        {
            SoundManager.PlayAudioClip("DelTurretStart");
        }

        effect1.SetActive(isIn);
    }
}
