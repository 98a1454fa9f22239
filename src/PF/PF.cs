/*
 * Enums for target kind, detour direction constraint and moving state, plus a struct pairing a
 * polygon node with a point list.
 */
using System.Collections.Generic;

namespace PF
{
	internal enum TargetType
	{
		None,
		Object,
		Position
	}

	public enum DetourConstraint
	{
		None,
		ForceCW,
		ForceCCW
	}

	public enum MovingState
	{
		UnInit,
		Stop,
		Move,
		DetourCW,
		DetourCCW,
		HemInWait
	}

	internal struct PolySegmentInfo
	{
		public PolygonNode _node;
		public List<Vector> _pts;
	}
}
