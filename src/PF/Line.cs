using System;

namespace PF
{
	/// <summary>
	/// A segment from _start to _end; its direction matters only for PointInLineRight.
	/// </summary>
	public struct Line
	{
		public Vector _start;
		public Vector _end;

		public Line(Vector start, Vector end)
		{
			_start = start;
			_end = end;
		}

		public Vector GetVector()
		{
			return Vector.MakeVector(_start, _end);
		}

		public float GetLength()
		{
			return GetVector().Length();
		}

		/// <summary>
		/// True when pt lies strictly to the right of the line looking from its start to its end.
		/// </summary>
		public static bool PointInLineRight(Vector pt, Line line)
		{
			return Vector.CrossProduct(line.GetVector(), Vector.MakeVector(line._start, pt)) < 0;
		}

		/// <summary>
		/// The shortest distance from pt to the segment between the line's ends.
		/// </summary>
		public float Distance(Vector pt)
		{
			Vector d = GetVector();
			Vector v = Vector.MakeVector(_start, pt);
			float ll = d.LengthSquare();
			float t = ll > 0 ? Vector.DotProduct(v, d) / ll : 0;
			if (t < 0)
				t = 0;
			else if (t > 1)
				t = 1;
			return new Vector(v._x - d._x * t, v._z - d._z * t).Length();
		}

		/// <summary>
		/// The shortest distance between two segments; 0 when they cross or touch.
		/// </summary>
		public float Distance(Line other)
		{
			Vector d = GetVector();
			Vector e = other.GetVector();
			float c1 = Vector.CrossProduct(d, Vector.MakeVector(_start, other._start));
			float c2 = Vector.CrossProduct(d, Vector.MakeVector(_start, other._end));
			float c3 = Vector.CrossProduct(e, Vector.MakeVector(other._start, _start));
			float c4 = Vector.CrossProduct(e, Vector.MakeVector(other._start, _end));
			if (((c1 > 0 && c2 < 0) || (c1 < 0 && c2 > 0)) && ((c3 > 0 && c4 < 0) || (c3 < 0 && c4 > 0)))
				return 0;
			return Math.Min(Math.Min(Distance(other._start), Distance(other._end)),
				Math.Min(other.Distance(_start), other.Distance(_end)));
		}
	}
}
