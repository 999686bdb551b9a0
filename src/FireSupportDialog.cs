/*
 * Rebuilds the fire-support list for one turret type. It clears the old cells, sets the title from
 * the type data, and creates one cell per fire-support entry from a prefab, each filled through
 * its own component. When no type data is found, the old cells are still removed and the title
 * keeps its previous text.
 */
using UnityEngine;
using UnityEngine.UI;

public class FireSupportDialog : DialogBase
{
    public Text titleText;
    public Transform cellParent;
    public GameObject cellPrefab;

    public void InitWithType( TurretType t )
    {
        // Destroy is deferred until the end of the frame, so childCount does not shrink during
        // this loop and every index stays valid.
        for ( int i = 0; i < cellParent.childCount; ++i )
        {
            Destroy( cellParent.GetChild( i ).gameObject );
        }

        var turretTypeData = TurretManager.Instance.GetTypeData( t );
        if ( turretTypeData != null )
        {
            titleText.text = turretTypeData.displayName;

            foreach ( var fireSupport in turretTypeData.fireSupports )
            {
                // Each new cell's local position, rotation and scale are reset, so it takes its
                // layout from the parent rather than from the prefab's transform.
                GameObject cell = Instantiate( cellPrefab, cellParent );
                cell.transform.localPosition = Vector3.zero;
                cell.transform.localRotation = Quaternion.identity;
                cell.transform.localScale = Vector3.one;
                cell.GetComponent<FireSupportPropertyCell>().InitWithData( t, fireSupport );
            }
        }
    }
}
