using System;
using System.Collections.Generic;
using UnityEngine;

namespace PF
{
	/// <summary>
	/// Finds the shortest way for a round unit across the walkable map, the union of the loaded
	/// polygons. Polygons join where they share a whole edge (the same two points); every other
	/// edge is a wall. A path bends only at corners that stick into the walkable area, kept a
	/// radius away from them, and each leg keeps the unit's radius from every wall, or, where an
	/// end of the leg is already closer, no closer than that end.
	/// </summary>
	public class PathFinder
	{
		private const float Margin = 0.01f;
		private const float Tolerance = 1e-4f;

		public static PathFinder Instance { get { return Singleton<PathFinder>.Instance; } }

		public List<PolygonNode> _nodes = new List<PolygonNode>();

		/// <summary>
		/// The last path found: the points to pass after the start, the goal last.
		/// </summary>
		public List<Vector> _result = new List<Vector>();

		private List<Line> _walls = new List<Line>();
		private List<Corner> _corners = new List<Corner>();
		private Dictionary<float, Graph> _graphs = new Dictionary<float, Graph>();

		/// <summary>
		/// _in and _out are the unit directions of the wall reaching the corner and the one leaving.
		/// </summary>
		private struct Corner
		{
			public Vector _pt;
			public Vector _in;
			public Vector _out;
		}

		/// <summary>
		/// The corner points a unit of one radius can stand on, and which of them see each other:
		/// 0 not known yet, 1 clear, 2 blocked.
		/// </summary>
		private class Graph
		{
			public List<Vector> _pts = new List<Vector>();
			public byte[] _sight;
		}

		public void Load_ScriptableObject(PathFinderData data)
		{
			Load_ScriptableObject(data, data.name);
		}

		/// <summary>
		/// path names the data in errors only.
		/// </summary>
		public void Load_ScriptableObject(PathFinderData data, string path)
		{
			_nodes.Clear();
			_walls.Clear();
			_corners.Clear();
			_graphs.Clear();
			_result.Clear();

			HashSet<(long, long, long, long)> edges = new HashSet<(long, long, long, long)>();
			List<Line> lines = new List<Line>();
			foreach (Polygon polygon in Polygon.ReadAll(data.verticesCount, data.vertices, path))
			{
				_nodes.Add(new PolygonNode(polygon));
				List<Vector> pts = polygon._pts;
				bool ccw = polygon.SignedArea2() > 0;
				for (int i = 0; i < pts.Count; i++)
				{
					Vector a = pts[i];
					Vector b = pts[(i + 1) % pts.Count];
					Line line = ccw ? new Line(a, b) : new Line(b, a);
					lines.Add(line);
					edges.Add(Key(line._start, line._end));
				}
			}

			// Walls keep the walkable side on their left.
			foreach (Line line in lines)
			{
				if (!edges.Contains(Key(line._end, line._start)))
					_walls.Add(line);
			}

			// A corner sticks into the walkable area where one wall turns right into the next.
			foreach (Line into in _walls)
			{
				foreach (Line from in _walls)
				{
					if (Key(into._end, into._end) != Key(from._start, from._start))
						continue;
					Vector d1 = into.GetVector();
					Vector d2 = from.GetVector();
					if (Vector.CrossProduct(d1, d2) >= 0 || d1.Normalize() == 0 || d2.Normalize() == 0)
						continue;
					Corner corner = new Corner();
					corner._pt = into._end;
					corner._in = d1;
					corner._out = d2;
					_corners.Add(corner);
				}
			}
		}

		public bool FindPath(Vector3 start, Vector3 end, float r)
		{
			return FindPath(new Vector(start.x, start.z), new Vector(end.x, end.z), r);
		}

		/// <summary>
		/// A* over the corners; false when start or end is off the map or no way joins them.
		/// </summary>
		public bool FindPath(Vector start, Vector end, float r)
		{
			_result.Clear();
			if (!IsWalkable(start) || !IsWalkable(end))
				return false;
			if (IsClear(start, end, r))
			{
				_result.Add(end);
				return true;
			}

			Graph graph = GetGraph(r);
			int count = graph._pts.Count;
			int from = count;
			int to = count + 1;
			float[] cost = new float[count + 2];
			int[] parent = new int[count + 2];
			bool[] done = new bool[count + 2];
			for (int i = 0; i < cost.Length; i++)
				cost[i] = float.MaxValue;
			cost[from] = 0;
			PriorityQueue<int, float> open = new PriorityQueue<int, float>();
			open.Enqueue(from, 0);

			while (open.Count > 0)
			{
				int current = open.Dequeue();
				if (done[current])
					continue;
				done[current] = true;
				if (current == to)
					break;
				Vector pt = current == from ? start : graph._pts[current];
				for (int next = 0; next <= to; next++)
				{
					if (done[next] || next == from)
						continue;
					Vector target = next == to ? end : graph._pts[next];
					float g = cost[current] + Vector.MakeVector(pt, target).Length();
					if (g >= cost[next] || !CanSee(graph, current, next, pt, target, from, to, r))
						continue;
					cost[next] = g;
					parent[next] = current;
					open.Enqueue(next, g + Vector.MakeVector(target, end).Length());
				}
			}
			if (!done[to])
				return false;

			for (int i = to; i != from; i = parent[i])
				_result.Add(i == to ? end : graph._pts[i]);
			_result.Reverse();
			return true;
		}

		private bool CanSee(Graph graph, int a, int b, Vector pa, Vector pb, int from, int to, float r)
		{
			if (a == from || a == to || b == from || b == to)
				return IsClear(pa, pb, r);
			int index = a * graph._pts.Count + b;
			if (graph._sight[index] == 0)
			{
				byte sight = IsClear(pa, pb, r) ? (byte)1 : (byte)2;
				graph._sight[index] = sight;
				graph._sight[b * graph._pts.Count + a] = sight;
			}
			return graph._sight[index] == 1;
		}

		/// <summary>
		/// A corner of 90 degrees or more gets one point on its outer bisector, a radius and a
		/// margin from both walls' lines; a sharper one gets two, one past its tip along each wall.
		/// </summary>
		private Graph GetGraph(float r)
		{
			Graph graph;
			if (_graphs.TryGetValue(r, out graph))
				return graph;
			graph = new Graph();
			float d = r + Margin;
			foreach (Corner corner in _corners)
			{
				Vector n1 = new Vector(-corner._in._z, corner._in._x);
				Vector n2 = new Vector(-corner._out._z, corner._out._x);
				float dot = Vector.DotProduct(n1, n2);
				if (dot >= 0)
				{
					float k = d / (1 + dot);
					AddCorner(graph, corner._pt, (n1._x + n2._x) * k, (n1._z + n2._z) * k, r);
				}
				else
				{
					AddCorner(graph, corner._pt, (n1._x + corner._in._x) * d, (n1._z + corner._in._z) * d, r);
					AddCorner(graph, corner._pt, (n2._x - corner._out._x) * d, (n2._z - corner._out._z) * d, r);
				}
			}
			graph._sight = new byte[graph._pts.Count * graph._pts.Count];
			_graphs[r] = graph;
			return graph;
		}

		private void AddCorner(Graph graph, Vector corner, float dx, float dz, float r)
		{
			Vector pt = new Vector(corner._x + dx, corner._z + dz);
			if (IsWalkable(pt) && ClearOfWalls(pt, r))
				graph._pts.Add(pt);
		}

		private bool IsWalkable(Vector pt)
		{
			foreach (PolygonNode node in _nodes)
			{
				if (node._polygon.IncludePoint(pt))
					return true;
			}
			return false;
		}

		private bool ClearOfWalls(Vector pt, float r)
		{
			foreach (Line wall in _walls)
			{
				if (wall.Distance(pt) < r - Tolerance)
					return false;
			}
			return true;
		}

		private bool IsClear(Vector a, Vector b, float r)
		{
			Line leg = new Line(a, b);
			float minX = Math.Min(a._x, b._x) - r, maxX = Math.Max(a._x, b._x) + r;
			float minZ = Math.Min(a._z, b._z) - r, maxZ = Math.Max(a._z, b._z) + r;
			foreach (Line wall in _walls)
			{
				if (Math.Max(wall._start._x, wall._end._x) < minX || Math.Min(wall._start._x, wall._end._x) > maxX ||
					Math.Max(wall._start._z, wall._end._z) < minZ || Math.Min(wall._start._z, wall._end._z) > maxZ)
				{
					continue;
				}
				float need = Math.Min(r, Math.Min(wall.Distance(a), wall.Distance(b)));
				if (leg.Distance(wall) < need - Tolerance)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Points are told apart to the millimetre.
		/// </summary>
		private static (long, long, long, long) Key(Vector a, Vector b)
		{
			return ((long)Math.Round(a._x * 1000), (long)Math.Round(a._z * 1000),
				(long)Math.Round(b._x * 1000), (long)Math.Round(b._z * 1000));
		}
	}
}
