using JsonFx.Json.Resolvers;
using JsonFx.Serialization.GraphCycles;
using JsonFx.Serialization.Resolvers;

namespace JsonFx.Serialization
{
	#region class DataWriterSettings
	/// <summary>
	/// MaxDepth counts nested objects and arrays; 0 leaves the depth unbounded. With GraphCycles
	/// Ignore an object met again inside itself is written as null, with Reference it throws, and
	/// with MaxDepth only the depth limit stops a cycle.
	/// </summary>
	public class DataWriterSettings
	{
		public int MaxDepth { get; set; }

		public GraphCycleType GraphCycles { get; set; }

		public ResolverCache ResolverCache { get; private set; }

		public DataWriterSettings()
		{
			ResolverCache = new ResolverCache(new JsonResolverStrategy());
		}
	}
	#endregion class DataWriterSettings
}
