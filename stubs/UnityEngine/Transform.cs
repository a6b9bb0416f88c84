// Stand-in for the Unity engine's Transform and RectTransform: a parent chain with local and world
// position, rotation and scale, computed with System.Numerics.
using System.Collections;
using System.Collections.Generic;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return _parent; }
		}

		public Transform root
		{
			get { return _parent == null ? this : _parent.root; }
		}

		/// <summary>
		/// With worldPositionStays the world position and rotation are kept, else the local ones.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			if (_parent != null)
			{
				_parent.children.Remove(this);
			}
			_parent = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			// Unity also keeps the world scale as far as it can, while this stub keeps only the
			// world position and rotation.
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		private Numerics.Matrix4x4 localToWorld
		{
			get
			{
				Numerics.Matrix4x4 local = Numerics.Matrix4x4.CreateScale(localScale.ToNumerics()) * Numerics.Matrix4x4.CreateFromQuaternion(localRotation.ToNumerics()) * Numerics.Matrix4x4.CreateTranslation(localPosition.ToNumerics());
				return _parent == null ? local : local * _parent.localToWorld;
			}
		}

		public Vector3 position
		{
			get { return TransformPoint(0, 0, 0); }
			set
			{
				Numerics.Matrix4x4 inverse;
				Numerics.Matrix4x4.Invert(_parent == null ? Numerics.Matrix4x4.Identity : _parent.localToWorld, out inverse);
				localPosition = Vector3.FromNumerics(Numerics.Vector3.Transform(value.ToNumerics(), inverse));
			}
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return Vector3.FromNumerics(Numerics.Vector3.Transform(new Numerics.Vector3(x, y, z), localToWorld));
		}

		public Transform FindChild(string name)
		{
			return children.Find(c => c.name == name);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		/// <summary>
		/// The rectangle of sizeDelta around the pivot at its centre.
		/// </summary>
		public Rect rect
		{
			// Anchors and pivot play no part in this stub, unlike Unity's rect.
			get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
		}
	}
}
