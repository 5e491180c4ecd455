// Stand-in for NGUI's UIEventTrigger: keeps delegate lists for a click, a press and a release, and
// runs them on the OnClick and OnPress(bool) messages.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void OnClick() { EventDelegate.Execute(onClick); }

	void OnPress(bool pressed) { EventDelegate.Execute(pressed ? onPress : onRelease); }
}
