/*
 * Declares writing a token sequence as text, either to a caller's writer or into a returned
 * string.
 */
using System.Collections.Generic;
using System.IO;

namespace JsonFx.Serialization
{
	#region interface ITextFormatter

	public interface ITextFormatter<T>
	{
		void Format(IEnumerable<Token<T>> tokens, TextWriter writer);

		string Format(IEnumerable<Token<T>> tokens);
	}

	#endregion interface ITextFormatter
}
