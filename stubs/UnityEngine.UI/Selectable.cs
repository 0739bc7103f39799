// Stand-in for UnityEngine.UI's Selectable, Button, Toggle and Slider (the engine cannot be had
// here): plain state and events. The host presses a Button by invoking onClick and flips a Toggle
// by setting isOn, when the control is active and enabled, as a mouse click would.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick => m_OnClick;
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;

		// Setting a new value raises onValueChanged; setting the same value does nothing.
		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class Slider : Selectable
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		[SerializeField] float m_Value;

		public float value
		{
			get => m_Value;
			set => m_Value = Mathf.Clamp(value, minValue, maxValue);
		}
	}
}
