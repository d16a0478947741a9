/*
 * Sets the EventSystem on this object to a drag threshold proportional to screen DPI, never below
 * 5 pixels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThreshholdSetter : MonoBehaviour
{
	private void Start ()
	{
		EventSystem eventSystem = GetComponent<EventSystem> ();
		
		int originalDragThreshhold = eventSystem.pixelDragThreshold;
		
		eventSystem.pixelDragThreshold = Mathf.FloorToInt (0.015723271f * Screen.dpi);
		
		// Low or unknown DPI would give a tiny or zero threshold, so 5 pixels is the floor.
		if (eventSystem.pixelDragThreshold < 5)
		{
			eventSystem.pixelDragThreshold = 5;
		}
	}
}
