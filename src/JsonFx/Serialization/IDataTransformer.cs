/*
 * Declares mapping a sequence of tokens of one kind to tokens of another kind.
 */
using System.Collections;
using System.Collections.Generic;

namespace JsonFx.Serialization
{
	#region interface IDataTransformer<TIn, TOut>

	public interface IDataTransformer<TIn, TOut>
	{
		IEnumerable<Token<TOut>> Transform(IEnumerable<Token<TIn>> input);
	}
	#endregion interface IDataTransformer<TIn, TOut>
}
