/*
 * Process-wide store of split tables, keyed by table name, that LoadByTable fills for row types
 * that delay their parse.
 */
using UnityEngine;
using System.Collections.Generic;

public static class D2TableCacheMgr
{
    private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> caches = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

    /// <summary>
    /// Returns the cached table, or a new empty one that is not stored when the name is unknown.
    /// </summary>
    public  static Dictionary<string, Dictionary<string, string>> LoadTable(string tableName)
    {
        if (caches.ContainsKey(tableName))
        {
            return caches[tableName];
        }
        Dictionary<string, Dictionary<string, string>> tableInfo = new Dictionary<string, Dictionary<string, string>>();
        return tableInfo; 
    }

    /// <summary>
    /// The first table added under a name is kept, and later adds for that name are ignored.
    /// </summary>
    public static void AddTable(string tableName, Dictionary<string, Dictionary<string, string>> table)
    {
        if (caches.ContainsKey(tableName))
        {
            return;
        }
        caches.Add(tableName, table);
    }
}
