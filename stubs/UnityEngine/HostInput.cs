// Stands in for the device and the UI event system: the host's screen, input, pointer events and animation lengths.
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Host
	{
		static partial void ResetMedia()
		{
			Screen.width = 1920;
			Screen.height = 1080;
			Input.Clear();
			PlayerPrefs.DeleteAll();
			Animator.lengths.Clear();
		}

		public static void SetScreen(int w, int h) { Screen.width = w; Screen.height = h; }
		public static void SetAxis(string name, float v) { Input.axes[name] = v; }
		// GetButtonDown / GetButtonUp are true during the next frame
		public static void SetButton(string name, bool down) { Input.SetButton(name, down); }
		public static void SetMouse(Vector3 pos) { Input.mouse = pos; }
		public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }
		public static void SetStateLength(string state, float seconds) { Animator.lengths[state] = seconds; }

		// calls the handler on the enabled MonoBehaviours of go (EventTrigger among them)
		static void Handle<T>(GameObject go, PointerEventData data, Action<T, PointerEventData> call) where T : class
		{
			if (go == null || !go.activeInHierarchy)
				return;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				if (mb is T h && mb.enabled)
					call(h, data);
		}

		static PointerEventData Pointer()
		{
			return new PointerEventData { position = Input.mousePosition };
		}

		public static void Press(GameObject go) { Handle<IPointerDownHandler>(go, Pointer(), (h, d) => h.OnPointerDown(d)); }
		public static void Release(GameObject go) { Handle<IPointerUpHandler>(go, Pointer(), (h, d) => h.OnPointerUp(d)); }

		// moves the pointer by delta, then begins and continues a drag of go
		public static void Drag(GameObject go, Vector2 delta)
		{
			Input.mouse += (Vector3)delta;
			PointerEventData data = Pointer();
			Handle<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
			Handle<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
		}

		// drops dragged on target, then ends the drag on dragged
		public static void Drop(GameObject target, GameObject dragged)
		{
			PointerEventData data = Pointer();
			Handle<IDropHandler>(target, data, (h, d) => h.OnDrop(d));
			Handle<IEndDragHandler>(dragged, data, (h, d) => h.OnEndDrag(d));
		}

		public static void Click(Button button)
		{
			if (button.interactable)
				button.onClick.Invoke();
		}
	}
}
