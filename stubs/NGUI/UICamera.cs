// Stand-in for NGUI's UICamera: which kind of colliders it sends touches to; touches themselves
// are delivered by whoever drives the input.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum EventType
	{
		UI_3D,
		UI_2D,
	}

	public EventType eventType = EventType.UI_3D;
}
