// Stand-in for the engine's Transform: hierarchy, local and world position (no parent rotation or scale), angles.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		private Vector3 m_euler;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		/// <summary>Reparenting keeps the world position, as the engine does.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 world = position;
				if (m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null)
					value.m_children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}

		/// <summary>Angles read back in 0..360, as the engine gives them.</summary>
		public Vector3 localEulerAngles
		{
			get { return m_euler; }
			set { m_euler = new Vector3(_Wrap(value.x), _Wrap(value.y), _Wrap(value.z)); }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(m_euler); }
			set { localEulerAngles = value.eulerAngles; }
		}

		public int childCount { get { return m_children.Count; } }

		public Transform GetChild(int index) { return m_children[index]; }

		/// <summary>Direct child by name, active or not.</summary>
		public Transform Find(string name)
		{
			foreach (Transform child in m_children)
				if (child.gameObject.name == name)
					return child;
			return null;
		}

		public Transform FindChild(string name) { return Find(name); }

		private static float _Wrap(float angle)
		{
			angle %= 360f;
			return angle < 0 ? angle + 360f : angle;
		}
	}
}
