/*
 * Declares a stream you can peek and pop with chunk capture, and a char form of it that adds line,
 * column and index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace JsonFx.IO
{
	#region interface IStream<T>
	public interface IStream<T> : System.IDisposable
	{
		bool IsCompleted { get; }

		bool IsChunking { get; }

		int ChunkSize { get; }

		T Peek();

		T Pop();

		void BeginChunk();

		IEnumerable<T> EndChunk();
	}
	#endregion interface IStream<T>

	#region interface ITextStream
	public interface ITextStream : System.IDisposable, IStream<char>
	{
		int Column { get; }

		int Line { get; }

		long Index { get; }

		/// <summary>
		/// Hides the base EndChunk, which differs only by return type, so an implementer must
		/// supply both, one of them explicitly.
		/// </summary>
		string EndChunk();

		void EndChunk(StringBuilder buffer);
	}
	#endregion interface ITextStream
}
