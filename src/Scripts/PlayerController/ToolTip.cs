/*
 * On pointer enter, passes its text and 0.5 to GUIManager's tooltip; on exit, clears it with 0 and
 * an empty string.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToolTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public string textTooltip;

	public void OnPointerEnter(PointerEventData eventData) {
		GUIManager.instance.SetToolTipText(0.5f, textTooltip);
	}

	public void OnPointerExit(PointerEventData eventData) {
		GUIManager.instance.SetToolTipText(0f, string.Empty);
	}
}
