// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): texts, images, sliders
// and buttons hold their state; nothing is drawn. Not Unity.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveAllListeners() => listeners.Clear();
		public int listenerCount => listeners.Count;
		public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public float fillAmount = 1;
	}

	public class Slider : Behaviour
	{
		public float minValue, maxValue = 1;
		float current;
		/// <summary>
		/// Changing minValue or maxValue later leaves the stored value unclamped here, whereas
		/// Unity clamps it again.
		/// </summary>
		public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;
	}
}
