// Stand-in for DG.Tweening.DOTweenPath (DOTween Pro): a component that only holds its waypoints.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        /// <summary>The waypoints, in world space.</summary>
        public List<Vector3> wps = new List<Vector3>();
    }
}
