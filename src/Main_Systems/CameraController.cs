/*
 * Holds the island and jungle cameras that CameraSwitch enables in turn.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public Camera islandCamera;
    public Camera jungleCamera;
}
