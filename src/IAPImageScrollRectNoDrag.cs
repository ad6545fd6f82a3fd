/*
 * A ScrollRect whose drag handlers do nothing, so its content only moves when code sets the
 * position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IAPImageScrollRectNoDrag : ScrollRect {

	// Override methods to remove dragging
	public override void OnBeginDrag(PointerEventData eventData) { }
	public override void OnDrag(PointerEventData eventData) { }
	public override void OnEndDrag(PointerEventData eventData) { }
}
