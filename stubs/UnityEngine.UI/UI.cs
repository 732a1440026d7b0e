// Stand-in for Unity's UI components (UnityEngine.UI): they hold their values, and a Button runs
// its onClick calls when tapped.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		string _text = string.Empty;
		public string text { get { return _text; } set { _text = value ?? string.Empty; } }
	}

	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite;
		public Sprite overrideSprite;
		public bool preserveAspect;
		public Type type;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour { }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		string _text = string.Empty;
		public string text { get { return _text; } set { _text = value ?? string.Empty; } }
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public float horizontalNormalizedPosition;
		public float verticalNormalizedPosition;
	}

	public class CanvasScaler : MonoBehaviour
	{
		/// <summary>
		/// Defaults to 1080 by 1920 in this stub, where Unity's CanvasScaler defaults to 800 by
		/// 600.
		/// </summary>
		public Vector2 referenceResolution = new Vector2(1080, 1920);
	}
}
