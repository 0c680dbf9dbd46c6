/*
 * Maps press queries onto the left mouse button (button 0) and the mouse position, so callers read
 * press input through one place.
 */
using UnityEngine;

public static class PressUtil {

	public static Vector3 PressPosition() {
		return Input.mousePosition;
	}

	public static bool GetPressDown() {
		return Input.GetMouseButtonDown (0);
	}

	public static bool GetPress() {
		return Input.GetMouseButton (0);
	}

	public static bool GetPressUp() {
		return Input.GetMouseButtonUp (0);
	}

}
