// The config tables name [PrimaryKey] and [Ignore] with no using line.
global using SQLite4Unity3d;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of every config row, whether it comes from a text table or from the SQLite database.
/// </summary>
public abstract class ConfigDataBase : IQueryTarget
{
    private Dictionary<string, string> m_line;

    /// <summary>
    /// The row's key in its table.
    /// </summary>
    public abstract int Key { get; }

    /// <summary>
    /// Called when a query by key finds no row.
    /// </summary>
    public virtual void Reset()
    {
    }

    /// <summary>
    /// When true, a text table of this type parses only its first row at load and keeps the rest
    /// in D2TableCacheMgr.
    /// </summary>
    public virtual bool NeedDelayParse()
    {
        return false;
    }

    /// <summary>
    /// The column whose cell is the row's key: by default the first field that is not a list, an
    /// array or a Vector3, as BaseRefDataMgr.LoadGenericLine takes it.
    /// </summary>
    public virtual string GetFirstKeyName()
    {
        FieldInfo field = GetType().GetFields().FirstOrDefault(f => !f.FieldType.IsGenericType && !f.FieldType.IsArray && f.FieldType != typeof(Vector3));
        return field == null ? null : field.Name;
    }

    /// <summary>
    /// Takes one parsed row of a text table, column name to cell, for GetString and GetInt.
    /// </summary>
    public virtual void LoadByLine(Dictionary<string, string> _value, int _line)
    {
        m_line = _value;
    }

    /// <summary>
    /// The cell of the named column in the row given to LoadByLine, trimmed; empty when missing.
    /// </summary>
    protected string GetString(string _name)
    {
        string value;
        if (m_line == null || !m_line.TryGetValue(_name, out value) || value == null)
        {
            return string.Empty;
        }
        return value.Trim();
    }

    /// <summary>
    /// The cell as an int; an empty cell is 0, and a cell that is not a number is logged and 0.
    /// </summary>
    protected int GetInt(string _name)
    {
        string value = GetString(_name);
        int result;
        if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && value.Length > 0)
        {
            Debug.LogError(string.Format("表\"{0}\"：{1}列数据填写错误: {2}", GetType().Name, _name, value));
        }
        return result;
    }

    /// <summary>
    /// "x;y;z" as a Vector3; an empty or missing text gives Vector3.zero.
    /// </summary>
    protected static Vector3 String2Vector3(string _value)
    {
        if (string.IsNullOrEmpty(_value))
        {
            return Vector3.zero;
        }
        string[] parts = _value.Split(';');
        if (parts.Length != 3)
        {
            Debug.LogError(string.Format("Vector3 数据填写错误: {0}", _value));
            return Vector3.zero;
        }
        return new Vector3(ParseFloat(parts[0]), ParseFloat(parts[1]), ParseFloat(parts[2]));
    }

    /// <summary>
    /// Fills _list with the items of "a;b;c", each converted to _type; an empty or missing text
    /// gives an empty list.
    /// </summary>
    protected static void String2List<T>(ref List<T> _list, string _value, Type _type)
    {
        if (_list == null)
        {
            _list = new List<T>();
        }
        _list.Clear();
        if (string.IsNullOrEmpty(_value))
        {
            return;
        }
        foreach (string part in _value.Split(';'))
        {
            _list.Add((T)Convert.ChangeType(part.Trim(), _type, CultureInfo.InvariantCulture));
        }
    }

    private static float ParseFloat(string _value)
    {
        float result;
        float.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        return result;
    }
}
