/*
 * Caches the Camera on this GameObject, fetching it in Awake and again whenever the property finds
 * it null.
 */
using UnityEngine;

public class FreebieCameraHookupScript : MonoBehaviour
{
    Camera securityCamera;
    public Camera SecurityCamera
    {
        get
        {
            if (securityCamera == null)
            {
                GetCameraReference();
            }
            return securityCamera;
        }
    }

    void Awake()
    {
        GetCameraReference();
    }

    void GetCameraReference()
    {
        securityCamera = GetComponent<Camera>();
    }
}
