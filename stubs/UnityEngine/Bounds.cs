// Stand-in for Unity's Bounds (engine math), written for this project's scripts.
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 _center, _extents;

		public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

		public Vector3 center => _center;
		public Vector3 extents => _extents;
		public Vector3 size => _extents * 2f;
		public Vector3 min => _center - _extents;
		public Vector3 max => _center + _extents;

		// Touching counts as intersecting.
		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
	}
}
