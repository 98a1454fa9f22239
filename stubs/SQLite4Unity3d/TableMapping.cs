// Stand-in for sqlite-net's table mapping, attributes and row interface: a class's public fields as the columns of a table named after the class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace SQLite4Unity3d
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }

    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1,
        ReadWrite = 2,
        Create = 4
    }

    [Flags]
    public enum CreateFlags
    {
        /// <summary>
        /// Only None is defined here; sqlite-net's CreateFlags also has flags for implicit primary
        /// keys, implicit indexes and auto-increment keys.
        /// </summary>
        None = 0
    }

    /// <summary>A row object that reads its own columns, in table order, from a stepped statement.</summary>
    public interface IDirectSQLiteData
    {
        void OnGetValue(IntPtr stmt);
    }

    /// <summary>A row object that the connection resets when a primary-key query finds no row.</summary>
    public interface IQueryTarget
    {
        void Reset();
    }

    public class TableMapping
    {
        public Type MappedType { get; private set; }
        public string TableName { get; private set; }
        public Column[] Columns { get; private set; }
        public Column PK { get; private set; }

        public TableMapping(Type type)
        {
            MappedType = type;
            TableName = type.Name;
            // This stub maps public instance fields as the columns, where sqlite-net maps public
            // properties, so the two see different members of the same type.
            Columns = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => !f.IsDefined(typeof(IgnoreAttribute), true))
                .Select(f => new Column(f)).ToArray();
            PK = Columns.FirstOrDefault(c => c.IsPK);
        }

        public string GetMaxKeySql
        {
            get { return string.Format("select max(\"{0}\") from \"{1}\"", PK.Name, TableName); }
        }

        internal string WherePK
        {
            get
            {
                if (PK == null)
                    throw new NotSupportedException("Table " + TableName + " has no primary key");
                return string.Format(" where \"{0}\" = ?", PK.Name);
            }
        }

        internal string SelectSql
        {
            get { return string.Format("select * from \"{0}\"", TableName); }
        }

        /// <summary>A new object of the mapped type filled from the current row, by column name.</summary>
        internal object Read(IntPtr stmt)
        {
            object obj = Activator.CreateInstance(MappedType);
            if (obj is IDirectSQLiteData direct)
            {
                direct.OnGetValue(stmt);
                return obj;
            }
            int count = SQLite3.ColumnCount(stmt);
            for (int i = 0; i < count; i++)
            {
                string name = SQLite3.ColumnName(stmt, i);
                Column column = Columns.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                if (column != null)
                    column.SetValue(obj, column.Read(stmt, i));
            }
            return obj;
        }

        public class Column
        {
            readonly FieldInfo m_field;

            public string Name { get; private set; }
            public Type ColumnType { get; private set; }
            public bool IsPK { get; private set; }

            internal Column(FieldInfo field)
            {
                m_field = field;
                Name = field.Name;
                ColumnType = field.FieldType;
                IsPK = field.IsDefined(typeof(PrimaryKeyAttribute), true);
            }

            public object GetValue(object obj)
            {
                return m_field.GetValue(obj);
            }

            public void SetValue(object obj, object value)
            {
                m_field.SetValue(obj, value);
            }

            /// <summary>The declaration of this column in a create statement.</summary>
            internal string Declaration
            {
                get
                {
                    Type t = ColumnType;
                    string sqlType = IsInteger(t) ? "integer" : t == typeof(float) || t == typeof(double) ? "float" : "varchar";
                    return string.Format("\"{0}\" {1}{2}", Name, sqlType, IsPK ? " primary key not null" : "");
                }
            }

            /// <summary>The field's value as stored: enums by name, vectors as "x;y;z", lists as items joined by ';'.</summary>
            internal object StoredValue(object obj)
            {
                return ToStored(GetValue(obj));
            }

            internal object Read(IntPtr stmt, int index)
            {
                if (SQLite3.ColumnType(stmt, index) == SQLite3.Null)
                    return ColumnType == typeof(string) ? null : FromText(string.Empty, ColumnType);
                if (IsInteger(ColumnType))
                    return ColumnType == typeof(bool) ? SQLite3.ColumnInt64(stmt, index) != 0 : Convert.ChangeType(SQLite3.ColumnInt64(stmt, index), ColumnType);
                if (ColumnType == typeof(float) || ColumnType == typeof(double))
                    return Convert.ChangeType(SQLite3.ColumnDouble(stmt, index), ColumnType);
                return FromText(SQLite3.ColumnString(stmt, index), ColumnType);
            }

            static bool IsInteger(Type t)
            {
                return t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte) || t == typeof(bool);
            }
        }

        internal static object ToStored(object value)
        {
            // Enums are stored by name in this stub; sqlite-net stores an enum as its integer
            // value unless told otherwise.
            if (value is Enum)
                return value.ToString();
            // This stub packs Vector3 and list values into text joined by ';'; sqlite-net knows
            // neither type and throws NotSupportedException when it builds a table with such a
            // column.
            if (value is Vector3 v)
                return string.Join(";", new[] { v.x, v.y, v.z }.Select(f => f.ToString(CultureInfo.InvariantCulture)));
            if (value is IList list && !(value is string))
                return string.Join(";", list.Cast<object>().Select(o => Convert.ToString(ToStored(o), CultureInfo.InvariantCulture)));
            return value;
        }

        /// <summary>The value of a text cell; an empty cell is the type's default, and an empty list for a list.</summary>
        static object FromText(string text, Type type)
        {
            if (type == typeof(string))
                return text;
            if (text.Length == 0 && !type.IsGenericType)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (type == typeof(Vector3))
            {
                float[] parts = text.Split(';').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                return new Vector3(parts[0], parts[1], parts[2]);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type itemType = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                if (text.Length > 0)
                {
                    foreach (string part in text.Split(';'))
                        list.Add(FromText(part, itemType));
                }
                return list;
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
