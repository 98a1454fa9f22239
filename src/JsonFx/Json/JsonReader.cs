/*
 * Parses JSON text into plain .NET values and then converts them to a requested type. Every Read
 * overload ends in Read(string, Type). That method skips whitespace, parses exactly one value with
 * the recursive ParseValue, rejects any text after it, and passes the result to Coerce. Parsing
 * keeps one position index, passed by ref through the helpers, and each helper leaves it just past
 * what it consumed. Coerce walks the parsed tree against the target type and uses the settings'
 * resolver cache for the member maps of plain classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

using JsonFx.Serialization;
using JsonFx.Serialization.Resolvers;

namespace JsonFx.Json
{
	#region class JsonReader
	/// <summary>
	/// Reads JSON. Without a target type objects come back as Dictionary&lt;string, object&gt;,
	/// arrays as object[], and whole numbers as int, or long when they do not fit. With one, the
	/// value is filled into it: enums by name or number, lists, arrays, dictionaries, and other
	/// types through their public fields and properties, ignoring names they lack.
	/// </summary>
	public class JsonReader : IDataReader
	{
		private readonly DataReaderSettings m_settings;

		public JsonReader(DataReaderSettings settings)
		{
			if (settings == null)
				throw new ArgumentNullException("settings");
			m_settings = settings;
		}

		public IEnumerable<string> ContentType { get { return new string[] { "application/json" }; } }

		public DataReaderSettings Settings { get { return m_settings; } }

		/// <summary>
		/// The second argument only fixes TResult; its value is never read.
		/// </summary>
		public TResult Read<TResult>(TextReader input, TResult ignored)
		{
			return Read<TResult>(input);
		}

		public TResult Read<TResult>(TextReader input)
		{
			return (TResult)Read(input, typeof(TResult));
		}

		public object Read(TextReader input)
		{
			return Read(input, null);
		}

		public object Read(TextReader input, Type targetType)
		{
			return Read(input.ReadToEnd(), targetType);
		}

		public TResult Read<TResult>(string input, TResult ignored)
		{
			return Read<TResult>(input);
		}

		public TResult Read<TResult>(string input)
		{
			return (TResult)Read(input, typeof(TResult));
		}

		public object Read(string input)
		{
			return Read(input, null);
		}

		public object Read(string input, Type targetType)
		{
			int pos = 0;
			SkipSpace(input, ref pos);
			// Input that is empty or only whitespace yields null. Coerce turns that null into a
			// default value for non-nullable value types.
			object value = pos < input.Length ? ParseValue(input, ref pos) : null;
			SkipSpace(input, ref pos);
			if (pos < input.Length)
				throw Error(input, pos, "text after the value");
			return Coerce(value, targetType);
		}

		/// <summary>
		/// Values come back parsed but not coerced. Because this is an iterator, the input is read
		/// only when enumeration starts, and a parse error surfaces at the item where it occurs.
		/// </summary>
		public IEnumerable ReadMany(TextReader input)
		{
			string text = input.ReadToEnd();
			int pos = 0;
			SkipSpace(text, ref pos);
			while (pos < text.Length)
			{
				yield return ParseValue(text, ref pos);
				SkipSpace(text, ref pos);
			}
		}

		#region Parsing

		private static object ParseValue(string s, ref int pos)
		{
			if (pos >= s.Length)
				throw Error(s, pos, "end of text");
			char c = s[pos];
			if (c == '{')
			{
				Dictionary<string, object> result = new Dictionary<string, object>();
				if (Open(s, ref pos, '}'))
					return result;
				do
				{
					SkipSpace(s, ref pos);
					// Names must be in double quotes. A trailing comma, as in {"a":1,}, fails
					// here.
					if (pos >= s.Length || s[pos] != '"')
						throw Error(s, pos, "a property name");
					string name = ParseString(s, ref pos);
					SkipSpace(s, ref pos);
					Expect(s, ref pos, ':');
					SkipSpace(s, ref pos);
					// When a name appears twice, the last value wins, since each value is stored
					// by indexer.
					result[name] = ParseValue(s, ref pos);
				}
				while (Next(s, ref pos, '}'));
				return result;
			}
			if (c == '[')
			{
				List<object> items = new List<object>();
				if (!Open(s, ref pos, ']'))
				{
					do
					{
						SkipSpace(s, ref pos);
						// A trailing comma, as in [1,], fails inside ParseValue, which reports the
						// ']' it met.
						items.Add(ParseValue(s, ref pos));
					}
					while (Next(s, ref pos, ']'));
				}
				// Arrays come back as object[]. Coerce uses object[] to recognise a JSON array.
				return items.ToArray();
			}
			if (c == '"')
				return ParseString(s, ref pos);
			if (c == '-' || (c >= '0' && c <= '9'))
				return ParseNumber(s, ref pos);
			// Literal compares exactly and case-sensitively, so True or NULL fall through to the
			// error.
			if (Literal(s, ref pos, "true"))
				return true;
			if (Literal(s, ref pos, "false"))
				return false;
			if (Literal(s, ref pos, "null"))
				return null;
			throw Error(s, pos, "'" + c + "'");
		}

		/// <summary>
		/// Steps over the opening bracket; true when the container is empty.
		/// </summary>
		private static bool Open(string s, ref int pos, char close)
		{
			pos++;
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == close)
			{
				pos++;
				return true;
			}
			return false;
		}

		/// <summary>
		/// After an item: true on a comma, false on the closing bracket.
		/// </summary>
		private static bool Next(string s, ref int pos, char close)
		{
			SkipSpace(s, ref pos);
			if (pos < s.Length && s[pos] == ',')
			{
				pos++;
				return true;
			}
			Expect(s, ref pos, close);
			return false;
		}

		private static void Expect(string s, ref int pos, char c)
		{
			if (pos >= s.Length || s[pos] != c)
				throw Error(s, pos, "'" + c + "' missing");
			pos++;
		}

		private static bool Literal(string s, ref int pos, string word)
		{
			// CompareOrdinal with a length compares only the characters actually present, so a
			// word cut off by the end of the text does not match.
			if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0)
				return false;
			pos += word.Length;
			return true;
		}

		private static string ParseString(string s, ref int pos)
		{
			StringBuilder result = new StringBuilder();
			pos++;
			while (true)
			{
				if (pos >= s.Length)
					throw Error(s, pos, "unterminated string");
				char c = s[pos++];
				if (c == '"')
					return result.ToString();
				if (c != '\\')
				{
					result.Append(c);
					continue;
				}
				if (pos >= s.Length)
					throw Error(s, pos, "unterminated string");
				c = s[pos++];
				switch (c)
				{
					case 'b': result.Append('\b'); break;
					case 'f': result.Append('\f'); break;
					case 'n': result.Append('\n'); break;
					case 'r': result.Append('\r'); break;
					case 't': result.Append('\t'); break;
					case 'u':
						int code;
						if (pos + 4 > s.Length || !int.TryParse(s.Substring(pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
							throw Error(s, pos, "bad \\u escape");
						result.Append((char)code);
						pos += 4;
						break;
					// Any other escaped character stands for itself, which covers \" \\ and \/.
					default: result.Append(c); break;
				}
			}
		}

		private static object ParseNumber(string s, ref int pos)
		{
			int start = pos;
			bool whole = true;
			if (s[pos] == '-')
				pos++;
			for (; pos < s.Length; pos++)
			{
				char c = s[pos];
				// Signs and exponent marks after the first character only mark the number as not
				// whole. The whole span then goes to double.TryParse, so "1-2" is rejected there.
				if (c == '.' || c == 'e' || c == 'E' || c == '+' || c == '-')
					whole = false;
				else if (c < '0' || c > '9')
					break;
			}
			string text = s.Substring(start, pos - start);
			long l;
			// "42" returns int 42, "3000000000" returns a long, and "1.5" or "1e3" returns a
			// double.
			if (whole && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
			{
				if (l >= int.MinValue && l <= int.MaxValue)
					return (int)l;
				return l;
			}
			double d;
			if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				throw Error(s, start, "bad number " + text);
			return d;
		}

		private static void SkipSpace(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos]))
				pos++;
		}

		private static SerializationException Error(string s, int pos, string what)
		{
			// The message names what was expected or found, plus the index. The input text itself
			// is not included.
			return new SerializationException("JSON: " + what + " at " + pos);
		}

		#endregion Parsing

		#region Coercion

		private object Coerce(object value, Type type)
		{
			if (type == null || type == typeof(object))
				return value;
			Type underlying = Nullable.GetUnderlyingType(type);
			if (value == null)
				return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
			if (underlying != null)
				type = underlying;
			// An object[] is returned unchanged only when object[] itself is requested. Every
			// other array or list type is rebuilt item by item below.
			if (type.IsInstanceOfType(value) && !(value is object[] && type != typeof(object[])))
				return value;
			if (type.IsEnum)
			{
				string name = value as string;
				// Strings match enum names ignoring case. Numbers map through Enum.ToObject.
				return name != null ? Enum.Parse(type, name, true) : Enum.ToObject(type, value);
			}
			// The JSON value must be a non-empty string, and its first character is taken.
			if (type == typeof(char))
				return ((string)value)[0];
			// Numbers and strings convert with the invariant culture. An int target receives JSON
			// 2.0 as 2, and a string target receives 5 as "5".
			if (value is IConvertible && (type.IsPrimitive || type == typeof(decimal) || type == typeof(string)))
				return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);

			object[] items = value as object[];
			if (items != null)
			{
				if (type.IsArray)
				{
					Array array = Array.CreateInstance(type.GetElementType(), items.Length);
					for (int i = 0; i < items.Length; i++)
						array.SetValue(Coerce(items[i], type.GetElementType()), i);
					return array;
				}
				// Non-generic list types take object items. An interface target such as IList<int>
				// is filled as a new List<int>.
				Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(itemType) : type);
				foreach (object item in items)
					list.Add(Coerce(item, itemType));
				return list;
			}

			Dictionary<string, object> fields = value as Dictionary<string, object>;
			if (fields == null)
				throw new SerializationException("JSON: cannot read " + value.GetType().Name + " as " + type.Name);
			if (typeof(IDictionary).IsAssignableFrom(type) || (type.IsInterface && type.IsGenericType))
			{
				// Non-generic dictionaries use string keys and object values. Keys are coerced
				// too, so a Dictionary<int, X> turns the key "1" into 1.
				Type[] args = type.IsGenericType ? type.GetGenericArguments() : new Type[] { typeof(string), typeof(object) };
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : type);
				foreach (KeyValuePair<string, object> pair in fields)
					dictionary[Coerce(pair.Key, args[0])] = Coerce(pair.Value, args[1]);
				return dictionary;
			}
			// Plain types are created through Activator.CreateInstance, so they need a public
			// parameterless constructor unless they are structs.
			object result = Activator.CreateInstance(type);
			IDictionary<string, MemberMap> maps = m_settings.ResolverCache.LoadMaps(type);
			foreach (KeyValuePair<string, object> pair in fields)
			{
				MemberMap map;
				// Names with no writable member in the map are skipped without an error.
				if (maps.TryGetValue(pair.Key, out map) && map.CanWrite)
					map.SetValue(result, Coerce(pair.Value, map.Type));
			}
			return result;
		}

		#endregion Coercion
	}
	#endregion class JsonReader
}
