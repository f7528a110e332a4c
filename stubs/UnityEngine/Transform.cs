// Stand-in for UnityEngine.Transform: parent and children, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = new Vector3(0f, 0f, 0f);
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = new Vector3(1f, 1f, 1f);

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		/// <summary>Moves this under another parent (null: a root); worldPositionStays keeps the world values.</summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, parentTransform))
			{
				return;
			}
			for (Transform t = newParent; t is not null; t = t.parentTransform)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: a transform can't be its own ancestor");
					return;
				}
			}
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = owner.activeInHierarchy;
			if (parentTransform is not null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent is not null)
			{
				newParent.children.Add(this);
				if (newParent.owner.isAsset != owner.isAsset)
				{
					PlayerLoop.SetAssetTree(this, newParent.owner.isAsset);
				}
			}
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
				localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			bool isActive = owner.activeInHierarchy;
			if (wasActive != isActive)
			{
				PlayerLoop.HierarchyActiveChanged(owner, isActive);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform is not null)
				{
					t = t.parentTransform;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		/// <summary>The child at that index; a placeholder makes blank children up to it, as the prefab would hold them.</summary>
		public Transform GetChild(int index)
		{
			// Unity throws for an index at or past childCount. In this stub, that only happens
			// when the owner is not a placeholder (or is destroyed), and then the list indexer
			// throws ArgumentOutOfRangeException.
			while (index >= children.Count && owner.placeholder && !owner.destroyed)
			{
				Placeholders.MakeChild(this, "Child" + children.Count);
			}
			return children[index];
		}

		/// <summary>The child at that path ("a/b/c"); on a placeholder, missing children are made as placeholders.</summary>
		public Transform Find(string name)
		{
			if (name is null)
			{
				return null;
			}
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				foreach (Transform c in t.children)
				{
					if (c.owner.name == part && !c.owner.destroyed)
					{
						next = c;
						break;
					}
				}
				if (next is null && t.owner.placeholder && !t.owner.destroyed)
				{
					next = Placeholders.MakeChild(t, part);
				}
				if (next is null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}

		/// <summary>This transform and all below it, depth first.</summary>
		internal IEnumerable<Transform> AllInTree()
		{
			yield return this;
			foreach (Transform c in children.ToArray())
			{
				foreach (Transform d in c.AllInTree())
				{
					yield return d;
				}
			}
		}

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

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTransform is null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform is null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale
		{
			get { return parentTransform is null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
		}

		/// <summary>A point of this transform's space in world space.</summary>
		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRot * Vector3.Scale(localScl, point) + localPos;
			return parentTransform is null ? p : parentTransform.TransformPoint(p);
		}

		/// <summary>A world point in this transform's space.</summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform is null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
				return parentTransform is null ? m : parentTransform.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 inv = new Vector3(Div(1f, localScl.x), Div(1f, localScl.y), Div(1f, localScl.z));
				Matrix4x4 m = Matrix4x4.Scale(inv) * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRot), Vector3.one) * Matrix4x4.TRS(-localPos, Quaternion.identity, Vector3.one);
				return parentTransform is null ? m : m * parentTransform.worldToLocalMatrix;
			}
		}
	}
}
