/*
 * Each physics step casts a ray from the mouse into the scene. It clears the hover outline, then
 * outlines the hit object if that object has a SelectionOutline. It also sets the cursor to the
 * texture of the first CursorSprite whose layer mask contains the hit object. Start copies each
 * sprite's region of its source texture into a standalone Texture2D for the cursor.
 */
using UnityEngine;

public class CursorBehavior : MonoBehaviour
{
    public OutlineManager outlineManager;
    public LayerMask layerMask;

    public CursorSprite[] cursorSprites;

    void Start()
    {
        foreach (CursorSprite c in cursorSprites)
        {
            c.mouseTexture = new Texture2D((int)c.mosueSprite.rect.width, (int)c.mosueSprite.rect.height);
            Color[] pix = c.mosueSprite.texture.GetPixels((int)c.mosueSprite.textureRect.x,
                                                    (int)c.mosueSprite.textureRect.y,
                                                    (int)c.mosueSprite.textureRect.width,
                                                    (int)c.mosueSprite.textureRect.height);

            c.mouseTexture.SetPixels(pix);
            c.mouseTexture.Apply();
        }
    }

    void FixedUpdate()
    {
        ShootRay();
    }

    void ShootRay()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        //Nullify the hover effect.
        outlineManager.UpdateOutlines(null);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
        {
            ChangeMouseSprite(hit);

            //Attempet to find an outline script on the hit object.
            SelectionOutline outline = hit.transform.gameObject.GetComponent<SelectionOutline>();


            //If there is an outline script (thus hit an object we can outline)
            //Tell the outline manager to outline the object.
            if (outline != null)
            {
                outlineManager.UpdateOutlines(outline);
            }
        }
    }

    void ChangeMouseSprite(RaycastHit hit)
    {
        // The third entry is the fallback, so cursorSprites needs at least three items.
        Texture2D changeTo = cursorSprites[2].mouseTexture; //Default sprite.
        CursorMode cursorMode = CursorMode.Auto;
        Vector2 hotSpot = Vector2.zero;

        foreach (CursorSprite c in cursorSprites)
        {
            if (IsInLayerMask(hit.collider.gameObject, c.layerMask))
            {
				Settler settler = hit.collider.gameObject.GetComponent<Settler>();
				// An undamaged settler does not take this sprite, so the loop goes on to later
				// matches or keeps the default. Damaged settlers and any other matching object
				// take it.
				if(settler != null && !settler.IsDamaged()){
				}else{
					changeTo = c.mouseTexture;
					break;
				}

            }
        }

        Cursor.SetCursor(changeTo, hotSpot, cursorMode);
    }

    bool IsInLayerMask(GameObject obj, LayerMask layerMask)
    {
        int objLayerMask = (1 << obj.layer);
        // Example: an object on layer 8 gives bit 256, so the mask must contain that bit.
        if ((layerMask.value & objLayerMask) > 0)  // Extra round brackets required!
            return true;
        return false;
    }
}
