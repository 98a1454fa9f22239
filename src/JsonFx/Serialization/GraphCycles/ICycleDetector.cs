/*
 * Names three cycle-handling options and declares a contract to add tracked objects, with a bool
 * result, and to remove them.
 */
namespace JsonFx.Serialization.GraphCycles
{
	#region enum GraphCycleType
	public enum GraphCycleType
	{
		Ignore,
		Reference,
		MaxDepth
	}
	#endregion enum GraphCycleType

	#region interface ICycleDetector
	public interface ICycleDetector
	{
		bool Add(object item);

		void Remove(object item);
	}
	#endregion interface ICycleDetector
}
