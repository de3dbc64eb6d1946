// Stand-in for Unity's UI package (UnityEngine.UI): the widgets the service screens read and
// write. Nothing is drawn; a host delivers clicks and values as a pointer would.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public UnityEvent onClick = new UnityEvent();
		public bool interactable = true;
		public Graphic targetGraphic;

		/// <summary>
		/// A pointer click: fires onClick only on an active, enabled and interactable button.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable)
			{
				onClick.Invoke();
			}
		}
	}

	/// <summary>
	/// Values run 0..1, so the value is its normalized value. Setting it from code notifies no one;
	/// a host passes the user's changes to onValueChanged.
	/// </summary>
	public class Slider : Behaviour
	{
		public float normalizedValue;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
	}

	public class InputField : Behaviour
	{
		public string text = "";
		public UnityEvent<string> onEndEdit = new UnityEvent<string>();
	}
}
