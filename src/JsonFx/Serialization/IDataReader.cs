/*
 * Declares reading from a TextReader or a string in four shapes each: generic, generic with an
 * inference sample, untyped, and by runtime Type. ReadMany returns a non-generic sequence and
 * takes only a TextReader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace JsonFx.Serialization
{
	#region interface IDataReader
	public interface IDataReader
	{
		IEnumerable<string> ContentType { get; }

		DataReaderSettings Settings { get; }

		TResult Read<TResult>(TextReader input, TResult ignored);

		TResult Read<TResult>(TextReader input);

		object Read(TextReader input);

		object Read(TextReader input, Type targetType);

		TResult Read<TResult>(string input, TResult ignored);

		TResult Read<TResult>(string input);

		object Read(string input);

		object Read(string input, Type targetType);

		IEnumerable ReadMany(TextReader input);
	}
	#endregion interface IDataReader
}
