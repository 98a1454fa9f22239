using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using JsonFx.IO;

namespace JsonFx.Serialization
{
	#region interface ITextTokenizer<T>

	public interface ITextTokenizer<T> : System.IDisposable
	{
		#region Properties

		/// <summary>
		/// Gets the character position of the current reader.
		/// </summary>
		int Column { get; }

		/// <summary>
		/// Gets the line number of the current reader.
		/// </summary>
		int Line { get; }

		/// <summary>
		/// Gets the index of the character being read from the current stream.
		/// </summary>
		long Index { get; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Line, Column and Index track the current read, so they reflect the position only while
		/// the tokens are being enumerated.
		/// </summary>
		IEnumerable<Token<T>> GetTokens(TextReader reader);

		IEnumerable<Token<T>> GetTokens(string text);

		#endregion Methods
	}

	#endregion interface ITextTokenizer<T>
}
