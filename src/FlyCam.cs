/*
 * Flies the camera in a loop through WaypointCam's static waypoint list and does nothing while
 * that list is empty. Each frame it turns gradually toward the current waypoint and moves forward
 * at moveSpeed. Once that waypoint lies within magnitudeMax, it moves on to the next one, wrapping
 * from the last back to the first.
 */
using UnityEngine;

public class FlyCam : MonoBehaviour {

    //MOVE
    public float rotateSpeed = 1f;
    public float moveSpeed = 10f;
    int currentWaypoint = 0;
    public float magnitudeMax = 10f;
    void Update()
    {
        if (WaypointCam.waypoints.Length != 0)
        {
            // The offset is taken in local space before this frame's move, so the switch check
            // uses the previous position.
            Vector3 posWaypointNow = transform.InverseTransformPoint(new Vector3(WaypointCam.waypoints[currentWaypoint].position.x, WaypointCam.waypoints[currentWaypoint].position.y, WaypointCam.waypoints[currentWaypoint].position.z));
            Quaternion quaternionNow = Quaternion.LookRotation(new Vector3(WaypointCam.waypoints[currentWaypoint].position.x, WaypointCam.waypoints[currentWaypoint].position.y, WaypointCam.waypoints[currentWaypoint].position.z) - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, quaternionNow, Time.deltaTime * rotateSpeed);
            
            Vector3 forward = transform.TransformDirection(Vector3.forward);
            // The camera moves along its current facing rather than straight at the waypoint, so
            // it curves into turns at a rate set by rotateSpeed.
            transform.position += forward * moveSpeed * Time.deltaTime;

            if (posWaypointNow.magnitude < magnitudeMax)
            {
                currentWaypoint++;
                if (currentWaypoint >= WaypointCam.waypoints.Length)
                {
                    currentWaypoint = 0;
                }
            }
        }
    }
}
