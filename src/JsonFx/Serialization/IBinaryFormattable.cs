/*
 * Lets a value write itself through a binary formatter and writer, returning an int.
 */
using System.IO;

namespace JsonFx.Serialization
{
	#region interface IBinaryFormattable<T>
	public interface IBinaryFormattable<T>
	{
		int Format(IBinaryFormatter<T> formatter, BinaryWriter writer);
	}
	#endregion interface IBinaryFormattable<T>
}
