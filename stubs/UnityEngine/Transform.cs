// Stand-in for UnityEngine's Transform and RectTransform (the engine cannot be had here): local
// position/rotation/scale under a parent, world values worked out through the parent chain,
// children in sibling order. RectTransform's anchoredPosition is the local x/y (centred anchors).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal virtual void CopyFrom(Transform other)
		{
			localPos = other.localPos;
			localRot = other.localRot;
			localScl = other.localScl;
		}

		#region Hierarchy
		public Transform parent => parentTr;

		public void SetParent(Transform parent) => SetParent(parent, true);

		/// <summary>Moves under parent (last sibling), keeping the world placement if asked;
		/// the GameObject's activation follows the new parent.</summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			parentTr?.children.Remove(this);
			parentTr = parent;
			if (parent != null)
			{
				parent.children.Add(this);
				gameObject.SetKept(parent.gameObject.kept);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				localScl = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			Engine.HierarchyChanged(gameObject, wasActive);
		}

		/// <summary>
		/// The enumeration runs over a copy of the child list made when the loop starts, so
		/// reparenting or adding children inside a foreach neither skips nor repeats any child.
		/// Unity's enumerator instead reads the live children by index, so there, removing a child
		/// during the loop skips the next one.
		/// </summary>
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		#endregion

		#region Local values
		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Quaternion localRotation
		{
			get { return localRot; }
			set { localRot = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}
		#endregion

		#region World values
		public Vector3 position
		{
			get { return parentTr != null ? parentTr.TransformPoint(localPos) : localPos; }
			set { localPos = parentTr != null ? parentTr.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentTr != null ? parentTr.rotation * localRot : localRot; }
			set { localRot = parentTr != null ? Quaternion.Inverse(parentTr.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale => parentTr != null ? Vector3.Scale(parentTr.lossyScale, localScl) : localScl;

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
			return parentTr != null ? parentTr.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTr != null ? parentTr.InverseTransformPoint(point) : point;
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(p.x / localScl.x, p.y / localScl.y, p.z / localScl.z);
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		#endregion
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
