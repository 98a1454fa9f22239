using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the text tables: one row a line, cells separated by tabs. The line _nameRow (counted from
/// 1) names the columns, data starts at line _dataRow; the names line is never a data row, and
/// blank lines are skipped. A table maps each row's first cell to the row, column name to cell.
/// </summary>
public static class D2TableMgr
{
    public static Dictionary<string, Dictionary<string, string>> LoadTable(TextAsset _asset, int _nameRow, int _dataRow)
    {
        return LoadTableByText(_asset.name, _asset.text, _nameRow, _dataRow);
    }

    public static IEnumerator CO_LoadTable(Action<Dictionary<string, Dictionary<string, string>>> _callback, TextAsset _asset, int _nameRow, int _dataRow)
    {
        Dictionary<string, Dictionary<string, string>> table = LoadTable(_asset, _nameRow, _dataRow);
        yield return null;
        _callback(table);
    }

    public static Dictionary<string, Dictionary<string, string>> LoadTableByText(string _tableName, string _text, int _nameRow, int _dataRow)
    {
        Dictionary<string, Dictionary<string, string>> table = new Dictionary<string, Dictionary<string, string>>();
        string[] names = null;
        foreach (string[] cells in Rows(_text, _nameRow, _dataRow, ref names))
        {
            if (names == null)
            {
                Debug.LogError(string.Format("表\"{0}\"：缺少列名行 {1}", _tableName, _nameRow));
                break;
            }
            Dictionary<string, string> row = new Dictionary<string, string>();
            for (int i = 0; i < names.Length; i++)
            {
                row[names[i]] = i < cells.Length ? cells[i] : string.Empty;
            }
            table[cells[0]] = row;
        }
        return table;
    }

    /// <summary>
    /// A two-column table, key and text, into _table; a later row with the same key wins.
    /// </summary>
    public static void LoadLanguageTableByText(Dictionary<string, string> _table, string _tableName, string _text, int _nameRow, int _dataRow)
    {
        string[] names = null;
        foreach (string[] cells in Rows(_text, _nameRow, _dataRow, ref names))
        {
            _table[cells[0]] = cells.Length > 1 ? cells[1] : string.Empty;
        }
        Debug.Log(string.Format("LoadTable:<{0}> {1} rows", _tableName, _table.Count));
    }

    /// <summary>
    /// The first cell of each row into _list.
    /// </summary>
    public static void LoadBlockedWordsTableByText(List<string> _list, string _tableName, string _text, int _nameRow, int _dataRow)
    {
        string[] names = null;
        foreach (string[] cells in Rows(_text, _nameRow, _dataRow, ref names))
        {
            _list.Add(cells[0]);
        }
    }

    private static List<string[]> Rows(string _text, int _nameRow, int _dataRow, ref string[] _names)
    {
        List<string[]> rows = new List<string[]>();
        string[] lines = _text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (i + 1 == _nameRow)
            {
                _names = Array.ConvertAll(line.Split('\t'), n => n.Trim());
            }
            else if (i + 1 >= _dataRow && line.Trim().Length > 0)
            {
                rows.Add(line.Split('\t'));
            }
        }
        return rows;
    }
}
