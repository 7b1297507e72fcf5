/*
 * Drives the main camera while the game is in the Loadout state. When busy it eases toward the
 * building's camera point; otherwise it eases back to the stored entry pose and ends the state
 * once the camera is near that pose.
 */
using UnityEngine;

public class LoadoutBuilding : MonoBehaviour
{
    public Collider interactionCollider;
    public Transform loadoutPoint;
    public Transform exitPoint;
    public Transform cameraPoint;

    [HideInInspector]
    public Vector3 cameraEntryPosition;
    [HideInInspector]
    public Quaternion cameraEntryRotation;

    [HideInInspector]
    public bool busy = false;

    public float movementSpeed = 1;
    public float rotateSpeed = 1;

    private void Update()
    {
        if (GameManager.GetGameState() == GameState.Loadout)
        {
            Transform mainCamera = Camera.main.transform;

            if (busy)
            {
                // Lerp with deltaTime times speed closes a fraction of the remaining gap each
                // frame. At speed 1 and 60 fps, the camera moves about 1.7 percent per frame, so
                // it slows as it nears the target.
                mainCamera.position = Vector3.Lerp(mainCamera.position, cameraPoint.position, Time.deltaTime * movementSpeed);
                mainCamera.rotation = Quaternion.Lerp(mainCamera.rotation, cameraPoint.rotation, Time.deltaTime * rotateSpeed);
            }
            else
            {
                mainCamera.position = Vector3.Lerp(mainCamera.position, cameraEntryPosition, Time.deltaTime * movementSpeed);
                mainCamera.rotation = Quaternion.Lerp(mainCamera.rotation, cameraEntryRotation, Time.deltaTime * rotateSpeed);
                float dist = Vector3.Distance(mainCamera.position, cameraEntryPosition);
                if (dist <= 0.5f)
                {
                    GameManager.SetGameState(GameState.Default, true);
                }
            }
        }
    }
}
