/*
 * Moves a UI element each frame toward a target's anchored position and hands itself back to
 * FlyingItemManager's pool once within 3 units; without a target set through SetTargetPosition it
 * stays still.
 */
using UnityEngine;
using UnityEngine.UI;


public class FlyingItem : MonoBehaviour {

	public ResourceType type;
	public RectTransform rectTransform;
	private RectTransform target;
	private float movementSpeed = 5f;

	// Use this for initialization
	void Awake () {

		rectTransform = GetComponent<RectTransform>();
	
	}
	
	// Update is called once per frame
	void Update () {

		if (rectTransform == null || target == null) {
			return;
		}

		// Each frame covers deltaTime × 5 of the remaining gap (about 8% at 60 fps), so the item
		// slows as it nears the target.
		rectTransform.anchoredPosition = Vector3.Lerp(rectTransform.anchoredPosition, target.anchoredPosition, Time.deltaTime * movementSpeed);

		float distance = Vector3.Distance(rectTransform.anchoredPosition, target.anchoredPosition);

		if (distance <= 3f) {
			FlyingItemManager.instance.ReturnToPool(this);
		}
	}

	public void SetTargetPosition(RectTransform targetPosition) {
		target = targetPosition;
	}
}
