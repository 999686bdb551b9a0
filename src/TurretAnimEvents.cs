/*
 * Forwards the animation event named OnShootEvent from the animator's object to the Turret that
 * registered through SetListener.
 */
using UnityEngine;

public class TurretAnimEvents : MonoBehaviour
{
    private Turret _listener;

    public void SetListener(Turret t)
    {
        _listener = t;
    }

    private void OnShootEvent()
    {
        if (_listener)
        {
            _listener.OnShootEvent();
        }
    }
}
