using UnityEngine;

// Screen-space helpers for XScaleModifayer.
public static class PreviewScreenUtil {
	// The object's renderer bounds as Camera.main shows them, in screen pixels: the rectangle
	// around the screen points of the eight corners of the bounds.
	public static Rect getObjectBounds(GameObject obj) {
		Bounds b = obj.GetComponent<Renderer>().bounds;
		Camera cam = Camera.main;
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		for (int i = 0; i < 8; i++) {
			Vector3 rog = b.center + new Vector3((i & 1) == 0 ? -b.extents.x : b.extents.x, (i & 2) == 0 ? -b.extents.y : b.extents.y, (i & 4) == 0 ? -b.extents.z : b.extents.z);
			Vector3 p = cam.WorldToScreenPoint(rog);
			xMin = Mathf.Min(xMin, p.x);
			yMin = Mathf.Min(yMin, p.y);
			xMax = Mathf.Max(xMax, p.x);
			yMax = Mathf.Max(yMax, p.y);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
