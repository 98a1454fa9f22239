/*
 * Declares try-style hooks that read a value from a token stream or write one as tokens, each
 * reporting success as a bool.
 */
using System.Collections;
using System.Collections.Generic;

namespace JsonFx.Serialization.Filters
{
	#region IDataFilter
	public interface IDataFilter<TTokenType>
	{
		bool TryRead(DataReaderSettings settings, JsonFx.IO.IStream<Token<TTokenType>> tokens, out object value);

		bool TryWrite(DataWriterSettings settings, object value, out IEnumerable<Token<TTokenType>> tokens);
	}
	#endregion IDataFilter

	#region IDataFilter<TResult>
	public interface IDataFilter<TTokenType, TResult> : IDataFilter<TTokenType>
	{
		/// <summary>
		/// These overload the base methods rather than hide them, because the value and out types
		/// differ, so implementers provide both sets.
		/// </summary>
		bool TryRead(DataReaderSettings settings, JsonFx.IO.IStream<Token<TTokenType>> tokens,  out TResult value);

		bool TryWrite(DataWriterSettings settings, TResult value, out IEnumerable<Token<TTokenType>> tokens);
	}
	#endregion IDataFilter<TResult>
}
