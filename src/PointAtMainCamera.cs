/*
 * Turns the object every late update to face the main camera, caching it on the first frame it is
 * found.
 */
using UnityEngine;

public class PointAtMainCamera : MonoBehaviour
{
    Camera mainCamera;

    void LateUpdate()
    {
        if (mainCamera == null)
        {
            mainCamera = Camera.main;
            return;
        }
        transform.rotation = Quaternion.LookRotation(mainCamera.transform.position - transform.position);

    }
}
