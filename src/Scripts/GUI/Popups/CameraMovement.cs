/*
 * Centres the main camera over a world point in x and z while keeping its current height.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public void SetCameraPositionToWorldPosition(Vector3 worldPosition)
    {
        Transform cameraTransform = Camera.main.transform;
        cameraTransform.position = new Vector3(worldPosition.x, cameraTransform.position.y, worldPosition.z);
    }
}
