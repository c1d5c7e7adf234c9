// Stands in for UnityEngine.Transform and RectTransform: the hierarchy and local/world placement.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value.Normalized(); }
		public Vector3 localScale { get => ls; set => ls = value; }

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			for (var t = p; t != null; t = t._parent) if (t == (object)this) return;
			Vector3 pos = position, sc = lossyScale;
			Quaternion rot = rotation;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				localScale = p == null ? sc : Div(sc, p.lossyScale);
			}
			Host.Refresh(gameObject);
		}

		internal void SetParentRaw(Transform p)
		{
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			bool asset = p != null ? p.gameObject.asset : gameObject.assetRoot;
			if (asset != gameObject.asset) foreach (var g in gameObject.Subtree(true)) g.asset = asset;
		}

		// a UI object's Transform replaced by a RectTransform, keeping placement and hierarchy
		internal void ReplaceWith(Transform t)
		{
			t.lp = lp; t.lr = lr; t.ls = ls; t._parent = _parent; t.children = children;
			if (_parent != null) _parent.children[_parent.children.IndexOf(this)] = t;
			foreach (var ch in children) ch._parent = t;
			t._go = _go; t.awoken = awoken; t.on = on;
			_go.components[0] = t;
			destroyed = true;
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject._name == part);
				if (t == null) return null;
			}
			return t;
		}
		internal bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == (object)p) return true; return false; }

		public Vector3 position
		{
			get => _parent == null ? lp : _parent.TransformPoint(lp);
			set => lp = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent == null ? lr : _parent.rotation * lr;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		/// <summary>
		/// Multiplies the parents' scales component by component and ignores any rotation between
		/// them. Unity builds lossyScale from the world matrix, so under a rotated, non-uniformly
		/// scaled parent the two give different values.
		/// </summary>
		public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = lp + lr * Vector3.Scale(ls, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var f = worldPosition - position;
			if (f.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(f, worldUp);
		}

		// about the object's own axes
		public void Rotate(Vector3 eulers) => localRotation = lr * Quaternion.Euler(eulers);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	/// <summary>
	/// This stub keeps only sizeDelta, as a plain field. Unity's RectTransform has it as a property
	/// alongside anchors, pivot and rect, which are absent here.
	/// </summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
	}
}
