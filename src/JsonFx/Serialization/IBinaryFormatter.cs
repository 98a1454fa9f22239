/*
 * Declares writing a token sequence as binary, either into a caller's stream or into a returned
 * byte array.
 */
using System.Collections.Generic;
using System.IO;

namespace JsonFx.Serialization
{
	#region interface IBinaryFormatter

	public interface IBinaryFormatter<T>
	{
		void Format(IEnumerable<Token<T>> tokens, Stream stream);

		byte[] Format(IEnumerable<Token<T>> tokens);
	}

	#endregion interface IBinaryFormatter
}
