using System;
using System.Linq;
using System.Reflection;
using Prinovio;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// The scene editor's part, as code: objects, labels, wired buttons, blank art, and Fill, which
	/// makes a child object for each unassigned reference of a component, named after its field.
	public static class Build
	{
		public static GameObject Object(string name, Transform parent = null, bool active = true)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		/// An object carrying T, with T's references filled.
		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			T component = Object(name, parent).AddComponent<T>();
			Fill(component);
			return component;
		}

		public static Text Label(Transform parent, string name, string text)
		{
			Text label = Object(name, parent).AddComponent<Text>();
			label.text = text;
			return label;
		}

		public static Sprite Blank(string name, int width, int height)
		{
			return Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
		}

		public static Image Picture(Transform parent, string name, Sprite sprite)
		{
			Image image = Object(name, parent).AddComponent<Image>();
			image.sprite = sprite;
			return image;
		}

		/// A button wired, as in the editor, to the public method of the target (with the argument
		/// it takes, if any); named after the method.
		public static Button Button(Transform parent, UnityEngine.Object target, string method, UnityEngine.Object argument = null)
		{
			Button button = Object(method, parent).AddComponent<Button>();
			Label(button.transform, "Text", method);
			button.onClick.AddPersistentListener(target, method, argument);
			return button;
		}

		public static void Buttons(Component target, params string[] methods)
		{
			foreach (string method in methods) Button(target.transform, target, method);
		}

		/// The root of a prefab carrying T, its references filled after setUp; with a clip, its
		/// Animator sends clipEvent when the clip ends.
		public static T Prefab<T>(string name, Action<T> setUp = null, float clip = 0, string clipEvent = null, bool active = true) where T : Component
		{
			GameObject root = Object(name);
			T component = root.AddComponent<T>();
			if (clip > 0)
			{
				Animator animator = root.AddComponent<Animator>();
				animator.clipLength = clip;
				animator.clipEvent = clipEvent;
			}
			if (setUp != null) setUp(component);
			Fill(component);
			root.SetActive(active);
			return component;
		}

		public static void Fill(Component component)
		{
			foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type type = field.FieldType;
				if (field.GetValue(component) is UnityEngine.Object assigned && assigned) continue;
				if (type == typeof(GameObject)) field.SetValue(component, Object(field.Name, component.transform));
				else if (typeof(Transform).IsAssignableFrom(type)) field.SetValue(component, Object(field.Name, component.transform).transform);
				else if (typeof(TableViewCell).IsAssignableFrom(type))
				{
					GameObject cell = Engine.BuildAsset(() =>
					{
						GameObject template = Object(type.Name);
						((RectTransform)template.transform).rect = new Rect(0, 0, 600, 100);
						Fill(template.AddComponent(type));
						return template;
					});
					field.SetValue(component, cell.GetComponent(type));
				}
				else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Canvas))
				{
					GameObject child = Object(field.Name, component.transform);
					Component c = child.AddComponent(type);
					if (c is Button) Label(child.transform, "Text", field.Name);
					foreach (Component each in child.GetComponents<Component>().ToList()) Fill(each);
					field.SetValue(component, c);
				}
			}
		}
	}
}
