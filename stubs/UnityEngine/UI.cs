// Stand-in of Unity's UI and EventSystem (no registry serves Unity): the state the scripts read and the selection events.
using System.Linq;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }
	public class LayoutElement : MonoBehaviour { }

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		/// <summary>The nearest active selectable above this one.</summary>
		public Selectable FindSelectableOnUp() { return Nearest(1); }
		public Selectable FindSelectableOnDown() { return Nearest(-1); }
		/// <summary>
		/// Only vertical position decides here, and interactable is ignored; Unity's navigation
		/// also weighs direction and each Selectable's navigation settings, and skips
		/// non-interactable ones.
		/// </summary>
		Selectable Nearest(float sign)
		{
			float y = transform.position.y;
			return Host.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Selectable>())
				.Where(s => s != null && s != this && (s.transform.position.y - y) * sign > 0)
				.OrderBy(s => System.Math.Abs(s.transform.position.y - y)).FirstOrDefault();
		}
	}
	public class Button : Selectable { }
	public class InputField : Selectable
	{
		public Text textComponent;
		string _text = "";
		/// <summary>Shown through textComponent.</summary>
		public string text { get { return _text; } set { _text = value ?? ""; if (textComponent != null) textComponent.text = _text; } }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

	public class BaseEventData
	{
		public EventSystem eventSystem;
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
	}
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;
		public GameObject firstSelectedGameObject;
		public GameObject currentSelectedGameObject { get; private set; }
		public GameObject lastSelectedGameObject { get; private set; }
		void OnEnable() { current = this; }
		void Start() { if (firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject); }
		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		/// <summary>The old selection gets OnDeselect, the new one OnSelect.</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selected == currentSelectedGameObject) return;
			GameObject old = currentSelectedGameObject;
			if (old != null) foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
			lastSelectedGameObject = old;
			currentSelectedGameObject = selected;
			if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
		}
	}
}
