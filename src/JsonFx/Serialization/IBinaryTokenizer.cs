using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using JsonFx.IO;

namespace JsonFx.Serialization
{
	#region interface IBinaryTokenizer<T>

	public interface IBinaryTokenizer<T> : System.IDisposable
	{
		#region Properties

		/// <summary>
		/// Gets the index of the character being read from the current stream.
		/// </summary>
		long Index { get; }

		#endregion Properties

		#region Methods

		IEnumerable<Token<T>> GetTokens(Stream stream);

		/// <summary>
		/// Both overloads return IEnumerable. If an implementation yields lazily, no bytes are read
		/// until enumeration starts.
		/// </summary>
		IEnumerable<Token<T>> GetTokens(byte[] bytes);

		#endregion Methods
	}

	#endregion interface IBinaryTokenizer<T>
}
