using System;
using System.Collections.Generic;

namespace PF
{
	/// <summary>
	/// A closed outline on the ground, its points in either turning direction.
	/// </summary>
	public class Polygon
	{
		public List<Vector> _pts;

		public Polygon(List<Vector> pts)
		{
			_pts = new List<Vector>(pts);
		}

		/// <summary>
		/// Points on the outline count as inside.
		/// </summary>
		public bool IncludePoint(Vector pt)
		{
			bool inside = false;
			for (int i = 0, j = _pts.Count - 1; i < _pts.Count; j = i++)
			{
				Vector a = _pts[j];
				Vector b = _pts[i];
				if (new Line(a, b).Distance(pt) < 1e-4f)
					return true;
				if ((a._z > pt._z) != (b._z > pt._z) &&
					pt._x < a._x + (pt._z - a._z) * (b._x - a._x) / (b._z - a._z))
				{
					inside = !inside;
				}
			}
			return inside;
		}

		/// <summary>
		/// Twice the enclosed area, positive when the points turn counter-clockwise.
		/// </summary>
		public float SignedArea2()
		{
			float area = 0;
			for (int i = 0, j = _pts.Count - 1; i < _pts.Count; j = i++)
				area += Vector.CrossProduct(_pts[j], _pts[i]);
			return area;
		}

		/// <summary>
		/// Reads outlines stored flat: counts[i] points for the i-th polygon, and their x, z one
		/// after another in vertices.
		/// </summary>
		public static List<Polygon> ReadAll(int[] counts, float[] vertices, string name)
		{
			List<Polygon> result = new List<Polygon>();
			int v = 0;
			foreach (int count in counts ?? new int[0])
			{
				if (count < 3 || vertices == null || v + count * 2 > vertices.Length)
					throw new ArgumentException("Bad polygon data in " + name);
				List<Vector> pts = new List<Vector>(count);
				for (int i = 0; i < count; i++, v += 2)
					pts.Add(new Vector(vertices[v], vertices[v + 1]));
				result.Add(new Polygon(pts));
			}
			if (vertices != null && v != vertices.Length)
				throw new ArgumentException("Bad polygon data in " + name);
			return result;
		}
	}

	/// <summary>
	/// One walkable polygon of the path finder's map.
	/// </summary>
	public class PolygonNode
	{
		public Polygon _polygon;

		public PolygonNode(Polygon polygon)
		{
			_polygon = polygon;
		}
	}
}
