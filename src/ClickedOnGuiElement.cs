/*
 * Sets the shared GlobalVariables.clickedOnGUI flag while a pointer press or drag is on this
 * element, and clears it when the drag ends or the pointer is released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickedOnGuiElement : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler {

	public void OnBeginDrag (PointerEventData eventData)
	{
		GlobalVariables.clickedOnGUI = true;
    }

	public void OnEndDrag(PointerEventData eventData)
	{
		GlobalVariables.clickedOnGUI = false;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		GlobalVariables.clickedOnGUI = true;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// A release during a drag leaves the flag set, so OnEndDrag clears it instead.
		if (!eventData.dragging)
		{
			GlobalVariables.clickedOnGUI = false;
		}
	}
}
