/*
 * Lets a value write itself as text through a given formatter and writer.
 */
using System.IO;

namespace JsonFx.Serialization
{
	#region interface ITextFormattable<T>
	public interface ITextFormattable<T>
	{
		void Format(ITextFormatter<T> formatter, TextWriter writer);
	}
	#endregion interface ITextFormattable<T>
}
