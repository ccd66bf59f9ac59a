// Stand-in for Unity's UI and event system (UnityEngine.UI Text, Slider and Button; UnityEngine.EventSystems
// EventSystem): plain state that scripts set and the host reads. No pointer is ever over a UI element here.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Slider : Behaviour
	{
		float current;

		public float value
		{
			get { return current; }
			set { current = Mathf.Clamp(value, 0f, 1f); }
		}
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject currentSelectedGameObject;

		void OnEnable()
		{
			current = this;
		}

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}
	}
}
