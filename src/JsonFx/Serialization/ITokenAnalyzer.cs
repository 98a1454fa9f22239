/*
 * Declares four Analyze overloads that turn a token sequence into a result sequence: untyped,
 * generic, generic with an inference sample, or by runtime Type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace JsonFx.Serialization
{
	public interface ITokenAnalyzer<T>
	{
		DataReaderSettings Settings { get; }

		IEnumerable Analyze(IEnumerable<Token<T>> tokens);

		IEnumerable<TResult> Analyze<TResult>(IEnumerable<Token<T>> tokens);

		IEnumerable<TResult> Analyze<TResult>(IEnumerable<Token<T>> tokens, TResult ignored);

		IEnumerable Analyze(IEnumerable<Token<T>> tokens, Type targetType);
	}
}
