// Stand-in for Unity's built-in components that the scripts use: Camera, Canvas, CanvasGroup,
// Animator (plays one clip when enabled and sends the clip's end event), AudioSource, renderers,
// ParticleSystem, 2D circle colliders and the immediate-mode GUI label.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main { get { return Engine.LiveObjects(false).SelectMany(g => g.components).OfType<Camera>().FirstOrDefault(c => c.enabled); } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public float orthographicSize { get; set; } = 5f;
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	/// Plays its one clip each time it is enabled or triggered; at the clip's end it sends the
	/// clip's event method to the object, as the animation's event would.
	public class Animator : Behaviour
	{
		public float clipLength = 1f;
		public string clipEvent;
		float _time;
		bool _playing;
		readonly Dictionary<string, int> _integers = new Dictionary<string, int>();

		void OnEnable() { _time = 0; _playing = true; }

		void Update()
		{
			if (!_playing) return;
			_time += Time.deltaTime;
			if (_time < clipLength) return;
			_playing = false;
			if (clipEvent != null) SendMessage(clipEvent);
		}

		public void SetInteger(string name, int value) { _integers[name] = value; }
		public int GetInteger(string name) { int v; return _integers.TryGetValue(name, out v) ? v : 0; }
		public void SetTrigger(string name) { _time = 0; _playing = true; }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public bool loop { get; set; } = true;
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Emit(int count) { particleCount += count; }
	}

	public class Collider2D : Behaviour
	{
		internal virtual float Radius { get { return 0; } }

		/// Whether another active collider overlaps this one.
		public bool IsTouchingLayers(int layerMask = ~0)
		{
			Vector3 centre = transform.position;
			float radius = Radius * transform.lossyScale.x;
			return Engine.LiveObjects(false).SelectMany(g => g.components).OfType<Collider2D>()
				.Any(c => c != this && c.enabled && Vector3.Distance(new Vector3(c.transform.position.x, c.transform.position.y, centre.z), centre) < radius + c.Radius * c.transform.lossyScale.x);
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override float Radius { get { return radius; } }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// The labels drawn in this frame's OnGUI calls.
		public static readonly List<string> labels = new List<string>();
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}
}
