/*
 * Holds the container's TurretPlate children: in the editor, Unity's Reset fills the array in
 * child order and gives each plate its sibling index as its id.
 */
using UnityEngine;

public class TurretContainer : MonoBehaviour
{
    public TurretPlate[] plates;

    private void Reset()
    {
        plates = new TurretPlate[transform.childCount];
        for (var i = 0; i < transform.childCount; i++)
        {
            plates[i] = transform.GetChild(i).GetComponent<TurretPlate>();
            plates[i].id = plates[i].transform.GetSiblingIndex();
        }
    }
}
