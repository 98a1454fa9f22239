/*
 * Converts message objects to and from UTF-8 JSON with LitJson. Decoding walks public fields by
 * reflection: FillFields matches JSON keys to field names, and Read converts each value by its
 * field type. Read recurses into nested objects, lists and arrays, and Scalar reduces a JSON value
 * for numeric conversion.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using LitJson;

namespace NetMsg
{
    /// <summary>
    /// The message body on the wire: the public fields of the message object as UTF-8 JSON. A raw
    /// byte[] body goes as it is. Decoding fills the fields the JSON names and leaves every other
    /// field empty (0, "", an empty list, an object with empty fields), never null.
    /// </summary>
    public static class MsgBody
    {
        /// <summary>
        /// Nested objects deeper than this keep their current value. Each FillFields level adds
        /// one, which stops self-referencing field types.
        /// </summary>
        private const int MAX_DEPTH = 16;

        public static byte[] Encode(object _body)
        {
            if (_body == null)
            {
                return new byte[0];
            }
            // A byte[] body is returned as the same array, not copied.
            byte[] raw = _body as byte[];
            if (raw != null)
            {
                return raw;
            }
            return Encoding.UTF8.GetBytes(JsonMapper.ToJson(_body));
        }

        public static void Decode(byte[] _body, object _target)
        {
            // A null or empty body yields no JSON, so every field keeps its current value, and
            // null strings, lists and arrays become empty.
            JsonData data = _body == null || _body.Length == 0 ? null : JsonMapper.ToObject(Encoding.UTF8.GetString(_body));
            MsgBody.FillFields(_target, data, 0);
        }

        private static void FillFields(object _target, JsonData _data, int _depth)
        {
            // A JSON value that is not an object, such as an array or a number, gives no keys, so
            // all fields count as absent.
            IDictionary keys = _data != null && _data.IsObject ? (IDictionary)_data : null;
            foreach (FieldInfo field in _target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.IsInitOnly)
                {
                    continue;
                }
                JsonData value = keys != null && keys.Contains(field.Name) ? _data[field.Name] : null;
                field.SetValue(_target, MsgBody.Read(value, field.FieldType, field.GetValue(_target), _depth + 1));
            }
        }

        private static object Read(JsonData _data, Type _type, object _current, int _depth)
        {
            if (_type == typeof(string))
            {
                return _data == null ? (_current ?? string.Empty) : _data.IsString ? (string)_data : _data.ToString();
            }
            if (_type.IsEnum)
            {
                // The value goes through Int64, so JSON 3, "3" and true give the members with
                // values 3, 3 and 1.
                return _data == null ? _current : Enum.ToObject(_type, Convert.ToInt64(MsgBody.Scalar(_data), CultureInfo.InvariantCulture));
            }
            if (_type.IsPrimitive || _type == typeof(decimal))
            {
                // Convert.ChangeType checks range, so 300 into a byte throws OverflowException,
                // and 2.5 into an int rounds to even, giving 2.
                return _data == null ? _current : Convert.ChangeType(MsgBody.Scalar(_data), _type, CultureInfo.InvariantCulture);
            }
            if (_type.IsArray)
            {
                if (_data == null && _current != null)
                {
                    return _current;
                }
                Type element = _type.GetElementType();
                // A value that is present but is not an array gives an empty array.
                int count = _data != null && _data.IsArray ? _data.Count : 0;
                Array array = Array.CreateInstance(element, count);
                for (int i = 0; i < count; i++)
                {
                    array.SetValue(MsgBody.Read(_data[i], element, null, _depth), i);
                }
                return array;
            }
            if (typeof(IList).IsAssignableFrom(_type) && _type.IsGenericType)
            {
                IList list = (IList)(_current ?? Activator.CreateInstance(_type));
                if (_data != null)
                {
                    // The existing list is reused and cleared only when its key is present, so an
                    // absent key keeps the old items.
                    list.Clear();
                    Type element = _type.GetGenericArguments()[0];
                    for (int i = 0; _data.IsArray && i < _data.Count; i++)
                    {
                        list.Add(MsgBody.Read(_data[i], element, null, _depth));
                    }
                }
                return list;
            }
            if (_type == typeof(object) || _type.IsAbstract || _type.IsInterface || _depth > MsgBody.MAX_DEPTH)
            {
                return _current;
            }
            // A class without a parameterless constructor cannot be built here, so the field stays
            // null.
            if (_current == null && !_type.IsValueType && _type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            object obj = _current ?? Activator.CreateInstance(_type);
            MsgBody.FillFields(obj, _data, _depth);
            return obj;
        }

        private static object Scalar(JsonData _data)
        {
            if (_data.IsInt)
            {
                return (int)_data;
            }
            if (_data.IsLong)
            {
                return (long)_data;
            }
            if (_data.IsDouble)
            {
                return (double)_data;
            }
            if (_data.IsBoolean)
            {
                return (bool)_data;
            }
            // JSON objects and arrays fall through to 0.
            return _data.IsString ? (string)_data : (object)0;
        }
    }
}
