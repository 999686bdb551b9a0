/*
 * Publishes this object's transform hierarchy as the static waypoint list that FlyCam follows. In
 * the editor it draws each waypoint as a solid sphere of radius 1 inside a wire sphere of radius
 * 6.
 */
using UnityEngine;

public class WaypointCam : MonoBehaviour {

    public static Transform[] waypoints;
    public Color WaypointsColor = new Color(1, 0, 0, 1);
    public bool draw = true;

    //Перебираем всех потомков Camera 
    void Awake()
    {
        // The list includes this object's own transform, which comes first, so it also counts as a
        // waypoint.
        waypoints = gameObject.GetComponentsInChildren<Transform>();
    }

    //Рисуем
    void OnDrawGizmos()
    {
        if (draw == true)
        {
            waypoints = gameObject.GetComponentsInChildren<Transform>();

            foreach (Transform t in waypoints)
            {
                //ВНУТРЕННИЙ шар
                Gizmos.color = WaypointsColor;
                Gizmos.DrawSphere(t.position, 1);
                //ВНЕШНИЙ шар
                Gizmos.color = WaypointsColor;
                Gizmos.DrawWireSphere(t.position, 6);
            }
        }
    }

}
