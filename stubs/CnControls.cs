// Stands in for the CnControls touch-input package: its joystick and buttons read the engine's Input.
using UnityEngine;

namespace CnControls
{
	public static class CnInputManager
	{
		public static float GetAxis(string name) { return Input.GetAxis(name); }
		public static bool GetButtonDown(string name) { return Input.GetButtonDown(name); }
	}
}
