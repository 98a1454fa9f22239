/*
 * Serializes an object graph to compact JSON by recursion: WriteValue chooses a form for each
 * value by its type, and WriteName and WriteString emit quoted, escaped text. Scalars are
 * formatted with the invariant culture. Dictionaries, sequences and other objects recurse one
 * level deeper. That recursion is bounded by the settings' MaxDepth and GraphCycles and by a
 * per-call set of the objects on the current path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

using JsonFx.Serialization;
using JsonFx.Serialization.GraphCycles;
using JsonFx.Serialization.Resolvers;

namespace JsonFx.Json
{
	#region class JsonWriter
	/// <summary>
	/// Writes compact JSON: dictionaries as objects, other sequences as arrays, enums by name and
	/// any other object by its public fields and properties.
	/// </summary>
	public class JsonWriter : IDataWriter
	{
		private readonly DataWriterSettings m_settings;

		public JsonWriter(DataWriterSettings settings)
		{
			if (settings == null)
				throw new ArgumentNullException("settings");
			m_settings = settings;
		}

		public Encoding ContentEncoding { get { return Encoding.UTF8; } }

		public IEnumerable<string> ContentType { get { return new string[] { "application/json" }; } }

		public IEnumerable<string> FileExtension { get { return new string[] { ".json" }; } }

		public DataWriterSettings Settings { get { return m_settings; } }

		public void Write(object data, TextWriter output)
		{
			// Each call starts at depth 0 with a fresh ancestor set that compares by reference.
			WriteValue(output, data, 0, new HashSet<object>(ReferenceEqualityComparer.Instance));
		}

		public string Write(object data)
		{
			StringWriter output = new StringWriter(CultureInfo.InvariantCulture);
			Write(data, output);
			return output.ToString();
		}

		private void WriteValue(TextWriter output, object value, int depth, HashSet<object> ancestors)
		{
			if (value == null)
			{
				output.Write("null");
				return;
			}
			// This is checked before the primitive case, so a char is written quoted and an enum
			// is written as its name.
			if (value is string || value is char || value is Enum)
			{
				WriteString(output, value.ToString());
				return;
			}
			if (value is bool)
			{
				output.Write((bool)value ? "true" : "false");
				return;
			}
			if (value is float || value is double)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				// JSON has no NaN or infinity.
				output.Write(double.IsNaN(d) || double.IsInfinity(d) ? "null" : ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture));
				return;
			}
			if (value.GetType().IsPrimitive || value is decimal)
			{
				output.Write(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
				return;
			}

			// Only containers and objects reach this check, so scalars never count toward the
			// limit. With MaxDepth 2 the root container is depth 0, a nested one is depth 1, and
			// one nested deeper is depth 2 and throws. A MaxDepth of 0 or less disables the limit.
			if (m_settings.MaxDepth > 0 && depth >= m_settings.MaxDepth)
				throw new SerializationException("Maximum depth " + m_settings.MaxDepth + " exceeded at " + value.GetType().Name);
			// Add fails when value already sits on the path from the root. Reference mode then
			// throws, and the other tracking modes write null in its place. In MaxDepth mode
			// nothing is tracked here.
			if (m_settings.GraphCycles != GraphCycleType.MaxDepth && !ancestors.Add(value))
			{
				if (m_settings.GraphCycles == GraphCycleType.Reference)
					throw new SerializationException("Graph cycle at " + value.GetType().Name);
				output.Write("null");
				return;
			}

			// Dictionaries are tested first because every IDictionary is also an IEnumerable.
			IDictionary dictionary = value as IDictionary;
			IEnumerable sequence = value as IEnumerable;
			bool first = true;
			if (dictionary != null)
			{
				output.Write('{');
				foreach (DictionaryEntry entry in dictionary)
				{
					WriteName(output, Convert.ToString(entry.Key, CultureInfo.InvariantCulture), ref first);
					WriteValue(output, entry.Value, depth + 1, ancestors);
				}
				output.Write('}');
			}
			else if (sequence != null)
			{
				output.Write('[');
				foreach (object item in sequence)
				{
					if (!first)
						output.Write(',');
					first = false;
					WriteValue(output, item, depth + 1, ancestors);
				}
				output.Write(']');
			}
			else
			{
				output.Write('{');
				foreach (MemberMap map in m_settings.ResolverCache.LoadMaps(value.GetType()).Values)
				{
					WriteName(output, map.DataName.LocalName, ref first);
					WriteValue(output, map.GetValue(value), depth + 1, ancestors);
				}
				output.Write('}');
			}
			// Leaving the path lets a shared object be written again as a sibling without counting
			// as a cycle.
			ancestors.Remove(value);
		}

		private static void WriteName(TextWriter output, string name, ref bool first)
		{
			if (!first)
				output.Write(',');
			first = false;
			WriteString(output, name);
			output.Write(':');
		}

		private static void WriteString(TextWriter output, string value)
		{
			output.Write('"');
			foreach (char c in value)
			{
				switch (c)
				{
					case '"': output.Write("\\\""); break;
					case '\\': output.Write("\\\\"); break;
					case '\b': output.Write("\\b"); break;
					case '\f': output.Write("\\f"); break;
					case '\n': output.Write("\\n"); break;
					case '\r': output.Write("\\r"); break;
					case '\t': output.Write("\\t"); break;
					default:
						if (c < ' ')
							output.Write("\\u" + ((int)c).ToString("x4"));
						else
							output.Write(c);
						break;
				}
			}
			output.Write('"');
		}
	}
	#endregion class JsonWriter
}
