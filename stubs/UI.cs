// Stand-in for Unity's UI: UnityEvent, the EventSystem and pointer events, the uGUI components, and IMGUI (GUI, GUIStyle, GUILayoutUtility, Event).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Listeners added from code; not serialized, carried over by Instantiate through CopyListeners.
		readonly List<Delegate> listeners = new List<Delegate>();

		internal void AddDelegate(Delegate d) { listeners.Add(d); }
		internal Delegate[] Delegates() { return listeners.ToArray(); }

		internal void CopyListeners(UnityEventBase from, Dictionary<object, object> map)
		{
			foreach (Delegate d in from.listeners)
			{
				object clone;
				if (d.Target is UnityEngine.Object && map.TryGetValue(d.Target, out clone))
					listeners.Add(Delegate.CreateDelegate(d.GetType(), clone, d.Method));
				else
					listeners.Add(d);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }
		public void Invoke() { foreach (Delegate d in Delegates()) ((UnityAction)d)(); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
		public void Invoke(T0 arg0) { foreach (Delegate d in Delegates()) ((UnityAction<T0>)d)(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerClick = 4 }

	public class EventSystem : MonoBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }

		// Host: the UI object the pointer is over, or null.
		public static GameObject pointerOver;

		public bool IsPointerOverGameObject() { return pointerOver != null && pointerOver.activeInHierarchy; }

		void OnEnable() { systems.Add(this); }
		void OnDisable() { systems.Remove(this); }

		// Host: the pointer enters, leaves or clicks target; every active handler on it receives the event.
		public static void SendPointer(GameObject target, EventTriggerType kind)
		{
			if (kind == EventTriggerType.PointerEnter) pointerOver = target;
			var data = new PointerEventData(current);
			foreach (Component c in target.GetComponents<IEventSystemHandler>())
			{
				var b = c as Behaviour;
				if (c.destroyed || (b != null && !b.isActiveAndEnabled)) continue;
				try
				{
					if (kind == EventTriggerType.PointerEnter && c is IPointerEnterHandler) ((IPointerEnterHandler)c).OnPointerEnter(data);
					else if (kind == EventTriggerType.PointerExit && c is IPointerExitHandler) ((IPointerExitHandler)c).OnPointerExit(data);
					else if (kind == EventTriggerType.PointerClick && c is IPointerClickHandler) ((IPointerClickHandler)c).OnPointerClick(data);
				}
				catch (Exception e) { Debug.LogException(e); }
			}
			if (kind == EventTriggerType.PointerExit) pointerOver = null;
		}
	}

	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] List<Entry> m_Delegates = new List<Entry>();
		public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in m_Delegates.ToArray())
				if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
		}

		public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f),
					highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
					pressedColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 1f),
					disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f)
				};
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite highlightedSprite;
		public Sprite pressedSprite;
		public Sprite disabledSprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public SpriteState spriteState;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
		public virtual bool IsInteractable() { return interactable; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!isActiveAndEnabled || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
	}

	public class Slider : Selectable
	{
		public RectTransform fillRect;
		[SerializeField] float m_MinValue;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }

		/// <summary>
		/// Only the stored value is clamped in this stub. fillRect is never resized and no change
		/// event fires, unlike Unity's Slider.
		/// </summary>
		void Set(float input) { m_Value = Mathf.Clamp(input, m_MinValue, m_MaxValue); }
	}
}

namespace UnityEngine
{
	public static class GUI
	{
		public class Drawing
		{
			public string kind;
			public Rect position;
			public string text;
			public Texture image;
			public override string ToString() { return kind + " " + position + (text != null ? " \"" + text + "\"" : "") + (image != null ? " " + image.name : ""); }
		}

		// Host: what OnGUI drew this frame.
		public static readonly List<Drawing> drawn = new List<Drawing>();

		internal static void BeginFrame() { drawn.Clear(); }

		/// <summary>
		/// The text comes back unchanged because there is no keyboard editing here, whereas Unity
		/// returns the text as edited by the user.
		/// </summary>
		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			drawn.Add(new Drawing { kind = "TextArea", position = position, text = text });
			return text;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			drawn.Add(new Drawing { kind = "DrawTexture", position = position, image = image });
		}
	}

	[Serializable]
	public class GUIStyle
	{
		/// <summary>
		/// Any string gives a blank style in this stub, whereas Unity looks up the style of that
		/// name in the current GUI skin.
		/// </summary>
		public static implicit operator GUIStyle(string str) { return new GUIStyle(); }
	}

	[Serializable]
	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public static class GUILayoutUtility
	{
		// Text measured as about 7 px per character and 20 px per line.
		public static Rect GetRect(GUIContent content, GUIStyle style)
		{
			string[] lines = (content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Rect(0f, 0f, longest * 7f, lines.Length * 20f);
		}
	}

	public sealed class Event
	{
		/// <summary>
		/// A fresh Event carrying only the mouse position is made on every read here. Unity returns
		/// the event currently being processed, with its type, key and button.
		/// </summary>
		public static Event current { get { return new Event(); } }
		// GUI coordinates: y runs down from the top of the screen.
		public Vector2 mousePosition { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }
	}
}
