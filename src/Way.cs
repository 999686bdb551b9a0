/*
 * Holds an ordered waypoint path for ground or sky enemies, whose first point is the spawn point,
 * and draws it in the editor as red lines.
 */
using UnityEngine;

public class Way : MonoBehaviour
{
    public enum WayType
    {
        GROUND,
        SKY
    }

    public WayType type;

    public Transform[] wayPoints;

    public Transform SpawnPoint
    {
        get { return wayPoints[0]; }
    }

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor; it fills the waypoints
    /// from the child transforms in hierarchy order.
    /// </summary>
    private void Reset()
    {
        wayPoints = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            wayPoints[i] = transform.GetChild(i);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        for (int i = 1; i < wayPoints.Length; i++)
        {
            if (wayPoints[i] != null && wayPoints[i - 1] != null)
            {
                Gizmos.DrawLine(wayPoints[i].position, wayPoints[i - 1].position);
            }
        }
    }
}
