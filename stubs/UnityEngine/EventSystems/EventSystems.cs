// Stand-in for the Unity engine (UnityEngine.EventSystems): the pointer handler interfaces and PointerEventData.
namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	/// <summary>What the host's event system hands to the handlers: the pressed object and the screen position.</summary>
	public class PointerEventData
	{
		public GameObject rawPointerPress;
		public Vector2 position;
	}
}
