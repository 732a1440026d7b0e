// Stand-in for Unity's Transform and RectTransform: local position, rotation and scale under a
// parent, world values through it. Every transform here is a RectTransform with a fixed rect.
using System.Collections;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		internal N.Matrix4x4 LocalToWorld
		{
			get
			{
				N.Matrix4x4 local = N.Matrix4x4.CreateScale(localScale.Num) * N.Matrix4x4.CreateFromQuaternion(localRotation.Num)
					* N.Matrix4x4.CreateTranslation(localPosition.Num);
				return _parent == null ? local : local * _parent.LocalToWorld;
			}
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get
			{
				if (_parent == null) return localScale;
				Vector3 p = _parent.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}

		public Vector3 TransformPoint(Vector3 point) { return Vector3.From(N.Vector3.Transform(point.Num, LocalToWorld)); }
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			N.Matrix4x4 inverse;
			N.Matrix4x4.Invert(LocalToWorld, out inverse);
			return Vector3.From(N.Vector3.Transform(point.Num, inverse));
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (_parent != null) _parent.children.Remove(this); else Engine.RemoveRoot(gameObject);
			_parent = parent;
			if (_parent != null) _parent.children.Add(this); else Engine.AddRoot(gameObject);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 p = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(worldScale.x / p.x, worldScale.y / p.y, worldScale.z / p.z);
			}
			Engine.Refresh(gameObject);
		}

		/// <summary>
		/// A root gives 0 here, where Unity gives its place among the scene's roots;
		/// SetSiblingIndex likewise does nothing on a root, where Unity reorders the roots.
		/// </summary>
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			if (_parent == null) return;
			_parent.children.Remove(this);
			_parent.children.Insert(System.Math.Max(0, System.Math.Min(index, _parent.children.Count)), this);
		}
	}

	public class RectTransform : Transform
	{
		public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
