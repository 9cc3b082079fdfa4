// Stand-in for the engine's UI (UnityEngine.UI, UnityEngine.EventSystems): the graphics keep their
// state (text, sprite, colour, value); drawing is not done. A Text's preferred width is half its
// font size a character.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>An event of the UI: Invoke calls each listener.</summary>
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.EventSystems
{

	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		/// <summary>Whether the graphic catches the pointer.</summary>
		public bool raycastTarget = true;

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);

		public Texture texture;

		public Rect uvRect
		{
			get { return m_UVRect; }
			set { m_UVRect = value; }
		}
	}

	public class Text : MaskableGraphic
	{
		public Font font;
		[SerializeField] string m_Text = "";
		[SerializeField] int m_FontSize = 14;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public float preferredWidth
		{
			get { return m_Text.Length * m_FontSize * 0.5f; }
		}

		/// <summary>Redraws the text after its font's texture changed: nothing to redraw here.</summary>
		public void FontTextureChanged()
		{
		}
	}

	/// <summary>Clips its children to its graphic's rectangle; nothing is drawn, so it keeps its settings.</summary>
	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic = true;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Button : Selectable
	{
		public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
	}

	public class Slider : Selectable
	{
		[SerializeField] float m_Value;

		public float value
		{
			get { return m_Value; }
			set { m_Value = Mathf.Clamp01(value); }
		}
	}

	/// <summary>A mesh effect on a graphic: it rewrites the graphic's vertices.</summary>
	public abstract class BaseVertexEffect : UIBehaviour
	{
		public abstract void ModifyVertices(List<UIVertex> verts);
	}
}
