// Stands in for UnityEngine.EventSystems: pointer event data, the handler interfaces and EventTrigger.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

	/// <summary>
	/// Has only seven of Unity's trigger types, and EventTrigger here has no click handler, so
	/// PointerClick entries never run, unlike Unity, which runs them on a click.
	/// </summary>
	public enum EventTriggerType { PointerDown, PointerUp, PointerClick, Drag, Drop, BeginDrag, EndDrag }

	// Runs its entries of the matching type when its object gets a pointer event.
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
	{
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		void Run(EventTriggerType type, BaseEventData data)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == type)
					e.callback.Invoke(data);
		}

		public void OnPointerDown(PointerEventData eventData) { Run(EventTriggerType.PointerDown, eventData); }
		public void OnPointerUp(PointerEventData eventData) { Run(EventTriggerType.PointerUp, eventData); }
		public void OnBeginDrag(PointerEventData eventData) { Run(EventTriggerType.BeginDrag, eventData); }
		public void OnDrag(PointerEventData eventData) { Run(EventTriggerType.Drag, eventData); }
		public void OnEndDrag(PointerEventData eventData) { Run(EventTriggerType.EndDrag, eventData); }
		public void OnDrop(PointerEventData eventData) { Run(EventTriggerType.Drop, eventData); }
	}
}
