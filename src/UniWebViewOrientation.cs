/*
 * Two screen orientations with default values 0 and 1.
 */
using UnityEngine;

public enum UniWebViewOrientation {
	Portrait,
	LandScape,
}
