using UnityEngine;

/// <summary>
/// An area on the water: a polygon whose corners lie on the x/z plane, given relative to this
/// object's position (a corner's y is world z, as in Swimming).
/// </summary>
public class FlatPolygon : MonoBehaviour {

	public Vector2[] points;

	/// <summary>
	/// A random point inside the polygon, in world x/z; the first corner if 100 tries miss.
	/// </summary>
	public Vector2 GetRandomPoint() {
		float minX = points[0].x, maxX = minX, minY = points[0].y, maxY = minY;
		for (int i = 1; i < points.Length; i++) {
			minX = Mathf.Min(minX, points[i].x);
			maxX = Mathf.Max(maxX, points[i].x);
			minY = Mathf.Min(minY, points[i].y);
			maxY = Mathf.Max(maxY, points[i].y);
		}

		Vector2 point = points[0];
		for (int tries = 0; tries < 100; tries++) {
			Vector2 candidate = new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY));
			if (Contains(candidate)) {
				point = candidate;
				break;
			}
		}

		Vector3 origin = transform.position;
		return new Vector2(origin.x + point.x, origin.z + point.y);
	}

	// even-odd rule on local points
	private bool Contains(Vector2 p) {
		bool inside = false;
		for (int i = 0, j = points.Length - 1; i < points.Length; j = i++) {
			Vector2 a = points[i], b = points[j];
			if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
				inside = !inside;
		}
		return inside;
	}
}
