/*
 * Rotates the object by rotationPerSecond degrees per second, scaled by frame time.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    [SerializeField] Vector3 rotationPerSecond;
    void Update()
    {
        transform.Rotate(rotationPerSecond * Time.deltaTime);
    }
}
