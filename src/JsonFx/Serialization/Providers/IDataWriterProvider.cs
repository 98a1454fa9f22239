/*
 * Declares finding readers by content-type header, and writers by extension or by accept and
 * content-type headers, with a default writer.
 */
using System;

namespace JsonFx.Serialization.Providers
{
	#region interface IDataReaderProvider

	public interface IDataReaderProvider
	{
		IDataReader Find(String contentTypeHeader);
	}

	#endregion interface IDataReaderProvider

	#region interface IDataWriterProvider

	public interface IDataWriterProvider
	{
		IDataWriter DefaultDataWriter { get; }

		IDataWriter Find(String extension);

		IDataWriter Find(String acceptHeader, String contentTypeHeader);
	}

	#endregion interface IDataWriterProvider
}
