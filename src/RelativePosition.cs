/*
 * Each frame pins the object at its parent's position plus its starting local offset, ignoring
 * parent rotation.
 */
using UnityEngine;

public class RelativePosition : MonoBehaviour
{
    private Vector3 _deltaPosition;
    
    private void Awake()
    {
        _deltaPosition = transform.localPosition;
    }

    private void Update()
    {
        var t = transform;
        t.position = t.parent.position + _deltaPosition;
        t.rotation = Quaternion.identity;
    }
}
