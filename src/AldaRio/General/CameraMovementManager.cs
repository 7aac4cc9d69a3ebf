/*
 * Moves the camera to one of a serialized set of tagged poses by blending position and rotation
 * over moveDuration seconds, one step per frame. MoveCameraToPositionAsync looks up the pose by
 * tag and awaits PerformCameraMovement. The shared isMoving flag makes a request that arrives
 * during a move return at once. Awake falls back to Camera.main when no camera is assigned.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace AldaRio.General {
public class CameraMovementManager : MonoBehaviour {
    [SerializeField] private CameraPosition[] positions;
    [SerializeField] private Camera mainCamera;

    [SerializeField] private float moveDuration = 4f;
    [SerializeField] private AnimationCurve movementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private bool isMoving = false;

    private void Awake() {
        if (mainCamera == null) {
            mainCamera = Camera.main;
        }
    }

    public async Task MoveCameraToPositionAsync(CameraPositionTag targetTag) {
        if (isMoving) {
            Debug.LogWarning("Camera is already moving. Ignoring new movement request.");
            return;
        }

        var targetPosition = GetCameraPosition(targetTag);
        await PerformCameraMovement(targetPosition.Value.Transform);
    }

    private async Task PerformCameraMovement(Transform targetTransform) {
        isMoving = true;

        var startPosition = mainCamera.transform.position;
        var startRotation = mainCamera.transform.rotation;

        var targetPosition = targetTransform.position;
        var targetRotation = targetTransform.rotation;

        float elapsedTime = 0;

        // Example: moveDuration 4 and elapsedTime 1 give normalizedTime 0.25, which the curve maps
        // to the blend factor used for both position and rotation.
        while (elapsedTime < moveDuration) {
            float normalizedTime = elapsedTime / moveDuration;
            float curveValue = movementCurve.Evaluate(normalizedTime);

            mainCamera.transform.position = Vector3.Lerp(startPosition, targetPosition, curveValue);
            mainCamera.transform.rotation = Quaternion.Slerp(startRotation, targetRotation, curveValue);

            elapsedTime += Time.deltaTime;

            await Task.Yield();
        }

        // The loop exits before normalizedTime reaches 1, so the exact target pose is set here
        // before the flag is cleared.
        mainCamera.transform.position = targetPosition;
        mainCamera.transform.rotation = targetRotation;
        isMoving = false;
    }

    private CameraPosition? GetCameraPosition(CameraPositionTag tag) {
        foreach (var position in positions) {
            if (position.CameraPositionTag == tag) return position;
        }

        return null;
    }

    public void StopMovement() {
        isMoving = false;
    }

    public bool IsMoving => isMoving;
}
}
