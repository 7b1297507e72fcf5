/*
 * Serializable pairing of a cursor state with its sprite, layer mask and texture.
 */
using UnityEngine;

[System.Serializable]
public class CursorSprite {

	public CursorState cursorState;
	public Sprite mosueSprite;
	public LayerMask layerMask;
	[HideInInspector]
	public Texture2D mouseTexture;
}
