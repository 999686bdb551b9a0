using Sirenix.OdinInspector;
using UnityEngine;

public class Test : MonoBehaviour
{
    public Transform cube;
    public Transform sphere;

    public Vector3 offset;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        var midPoint = (transform.position + cube.position) * 0.5f;
        print(midPoint);
        // Lowering the midpoint by one unit bends the path downward.
        midPoint -= new Vector3(0, 1, 0);
        print(midPoint);
        var upperArc = transform.position - midPoint;
        var bottomArc = cube.position - midPoint;
        print(upperArc);
        print(bottomArc);
        // Slerp works on offsets from the midpoint; the midpoint is added back on the next line.
        transform.position = Vector3.Slerp(upperArc, bottomArc, Time.deltaTime);
        transform.position += midPoint;
    }
}
