/*
 * Destroys its whole GameObject when the mouse is pressed over its collider.
 */
using UnityEngine;

public class RemoveOnMouseClick : MonoBehaviour 
{
    private void OnMouseDown()
    {
        Destroy(gameObject);
    }
}
