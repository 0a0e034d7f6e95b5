// Stand-in for the Unity engine (UnityEngine.UI): Selectable with Button and Toggle, which answer the pointer click.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		protected bool IsPressable()
		{
			return isActiveAndEnabled && interactable;
		}
	}

	/// <summary>A click raises onClick when the button is active and interactable.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		public UnityEvent onClick = new UnityEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsPressable())
			{
				onClick.Invoke();
			}
		}
	}

	/// <summary>Setting isOn to a new value raises onValueChanged; a click flips it when active and interactable.</summary>
	public class Toggle : Selectable, IPointerClickHandler
	{
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn != value)
				{
					m_IsOn = value;
					onValueChanged.Invoke(m_IsOn);
				}
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsPressable())
			{
				isOn = !isOn;
			}
		}
	}
}
