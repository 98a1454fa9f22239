/*
 * Declares writing an object either to a given TextWriter or to a returned string, along with its
 * encoding, content types and file extensions.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JsonFx.Serialization
{
	#region IDataWriter

	public interface IDataWriter
	{
		Encoding ContentEncoding { get; }

		IEnumerable<string> ContentType { get; }

		IEnumerable<string> FileExtension { get; }

		DataWriterSettings Settings { get; }

		void Write(object data, TextWriter output);

		string Write(object data);
	}

	#endregion IDataWriter
}
