/*
 * Makes sprites sort along world y, so objects higher on screen draw behind lower ones.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    private Camera _camera;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        _camera.transparencySortMode = TransparencySortMode.CustomAxis;
        _camera.transparencySortAxis = Vector3.up;
    }
}
