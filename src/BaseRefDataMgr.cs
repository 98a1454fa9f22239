/*
 * Loads configuration tables from text assets into typed dictionaries, one row object per key.
 * Each loader derives a table name, asks LocalAssetMgr for the asset, has D2TableMgr split it into
 * rows that map column names to cell text, and feeds each row to LoadGenericLine. LoadGenericLine
 * fills the public fields of a new TValue by reflection through ParseValue and stores the object
 * under a key taken from a scalar column. LoadGeneric and Co_LoadGeneric raise the static pendings
 * counter and Co_LoadByTable lowers it when a table is done, so Co_LoadGeneric can wait for it to
 * reach zero. Language and blocked-word tables take a separate path that hands raw text to
 * D2TableMgr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System;

/// <summary>
/// 读表管理，
/// </summary>
public class BaseRefDataMgr<T> : Singleton<T> where T : class ,new()
{
    /// <summary>
    /// Number of tables whose rows are still being parsed by Co_LoadByTable: raised by LoadGeneric
    /// and Co_LoadGeneric, lowered once per finished table. As a static field of a generic class,
    /// each closed BaseRefDataMgr&lt;T&gt; has its own counter.
    /// </summary>
    protected static int pendings;
    /// <summary>
    /// Starts a table load and then yields once per frame until pendings reaches zero, so a caller
    /// that yields on it resumes only after this table and any other table counted for the same T
    /// are parsed. The table name is the value type's name without its first three characters,
    /// lower-cased: RefSkill gives skill.
    /// </summary>
    protected static IEnumerator Co_LoadGeneric<TKey, TValue>(Dictionary<TKey, TValue> _table, bool fromLocal = false) where TValue : ConfigDataBase, new()
    {
        pendings++;
        Type _valueType = typeof(TValue);
        string tableName = _valueType.Name.Substring(3).ToLower();
        Singleton<LocalAssetMgr>.Instance.Load_RefData(tableName, delegate(TextAsset asset)
        {
            // Here the asset is split by the coroutine form of D2TableMgr, whose callback then
            // starts the row parse as another coroutine.
            CoDelegator.Coroutine(D2TableMgr.CO_LoadTable((tableInfo) =>
                {
                    CoDelegator.Coroutine(Co_LoadByTable<TKey, TValue>(_table, tableInfo));
                }
                , asset, 2, 3));
        }, fromLocal);
        // Waits on the shared counter rather than on this table alone, so the loop ends only when
        // every counted load has finished.
        while (pendings > 0)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Fire-and-forget form: the asset is split in one call inside the load callback and only the
    /// row parse runs as a coroutine, so this returns before the table is filled. Raising pendings
    /// lets a waiting Co_LoadGeneric also wait for this table.
    /// </summary>
    public static void LoadGeneric<TKey, TValue>(Dictionary<TKey, TValue> _table, bool fromLocal = false) where TValue : ConfigDataBase, new()
    {
        pendings++;
        Type _valueType = typeof(TValue);
        string tableName = _valueType.Name.Substring(3).ToLower();

        CatDebugger.Log(string.Format("LoadTable:<{0}> start ...", tableName));
        Singleton<LocalAssetMgr>.Instance.Load_RefData(tableName, delegate(TextAsset asset)
        {
            Dictionary<string, Dictionary<string, string>> tableInfo = D2TableMgr.LoadTable(asset, 2, 3);
            CoDelegator.Coroutine(Co_LoadByTable<TKey, TValue>(_table, tableInfo));
        }, fromLocal);
    }

    /// <summary>
    /// Loads the language table for _country into _table. When loading locally for a country other
    /// than the configured default, it first looks for the table in Resources under Game/refdata
    /// and, if it is absent, switches to the default table: a missing language_fr becomes language_
    /// plus Config's LanguageType.
    /// </summary>
    public static void LoadLanguage(Dictionary<string, string> _table, bool fromLocal, string _country)
    {
        string tableName = StringUtil.StringBuild("language_", _country);

        //如果从AB包加载，且不是默认语言，那么验证有没有这个AB包
        if (_country != Config.GetConfig().LanguageType)
        {
            if (fromLocal)
            {
                string tableEditorPath = "Game/refdata/" + tableName;
                TextAsset asset = Resources.Load<TextAsset>(tableEditorPath);
                if (null == asset)
                {
                    tableName = StringUtil.StringBuild("language_", Config.GetConfig().LanguageType);
                }
            }
        }

        CatDebugger.Log(string.Format("LoadTable:<{0}> start ...", tableName));
        Singleton<LocalAssetMgr>.Instance.Load_LanguageData(tableName, delegate(TextAsset asset)
        {
           // Parses the raw text straight into _table; this path does not touch pendings, so
           // Co_LoadGeneric does not wait for it.
           D2TableMgr.LoadLanguageTableByText(_table, tableName, asset.text, 2, 2);
        }, fromLocal);
    }

    /// <summary>
    /// Loads the languageType table, always through the non-local path.
    /// </summary>
    public static void LoadLanguageType(Dictionary<string, string> _table)
    {
        CatDebugger.Log(string.Format("LoadTable:languageType start ..."));
        Singleton<LocalAssetMgr>.Instance.Load_LanguageData("languageType", delegate(TextAsset asset)
        {
            D2TableMgr.LoadLanguageTableByText(_table, "languageType", asset.text, 2, 2);
        }, false);
    }

    /// <summary>
    /// Fills _table with the blocked words of the blockedWords_ table for _country, always through
    /// the non-local path and with no fallback to the default language.
    /// </summary>
    public static void LoadBlockedWords(List<string> _table, string _country)
    {
        string tableName = StringUtil.StringBuild("blockedWords_", _country);
        Singleton<LocalAssetMgr>.Instance.Load_LanguageData(tableName, delegate(TextAsset asset)
        {
            D2TableMgr.LoadBlockedWordsTableByText(_table, tableName, asset.text, 2, 2);
        }, false);
    }

    /// <summary>
    /// Parses the table synchronously inside the asset callback, then sets RefDataMgr's
    /// IsLoadingConfigParseOk. That flag is the only completion signal on this path, since it does
    /// not use pendings.
    /// </summary>
    public static void LoadLoadingLanguage<TKey, TValue>(Dictionary<TKey, TValue> _table, bool fromLocal = false) where TValue : ConfigDataBase, new()
    {
        Type _valueType = typeof(TValue);
        string tableName = _valueType.Name.Substring(3).ToLower();

        CatDebugger.Log(string.Format("LoadTable:<{0}> start ...", tableName));
        Singleton<LocalAssetMgr>.Instance.Load_RefLoadingLanguage(tableName, delegate(TextAsset asset)
        {
            Dictionary<string, Dictionary<string, string>> tableInfo = D2TableMgr.LoadTable(asset, 2, 3);
            LoadByTable<TKey, TValue>(_table, tableInfo);
            Singleton<RefDataMgr>.Instance.IsLoadingConfigParseOk = true;

        }, fromLocal);
    }

    /// <summary>
    /// Parses rows into _table and yields one frame whenever the running row number reaches a
    /// multiple of 100. The number starts at 3, so the first pause comes after 97 rows and then
    /// every 100. An error in a row is logged and parsing goes on with the next row. At the end
    /// pendings is lowered once, which is what releases Co_LoadGeneric.
    /// </summary>
    static public IEnumerator Co_LoadByTable<TKey, TValue>(Dictionary<TKey, TValue> _table, Dictionary<string, Dictionary<string, string>> tableInfo) where TValue : ConfigDataBase, new()
    {
        int lineNumber = 3;
        Type _valueType = typeof(TValue);
        string tableName = _valueType.Name.Substring(3).ToLower();
        bool needDelayParse = false;
        bool hasreturn = false;
        if (needDelayParse)
        {
            D2TableCacheMgr.AddTable(tableName, tableInfo);
        }
        foreach (Dictionary<string, string> line in tableInfo.Values)
        {
            try
            {
                LoadGenericLine<TKey, TValue>(_table, line, lineNumber);
            }
            catch (Exception _e)
            {
                CatDebugger.LogException(_e);
            }

            lineNumber++;
            if (lineNumber % 100 == 0)
            {
                if (needDelayParse && lineNumber >= 3 && !hasreturn)
                {
                    pendings--;
                    hasreturn = true;
                    if (DefineUtily.IsMobile())
                    {
                        yield break;
                    }
                }
                yield return null;
            }
        }

        if (!hasreturn)
        {
            pendings--;
        }
    }

    /// <summary>
    /// Synchronous row parse. If the row type's NeedDelayParse returns true, the loop stops after
    /// the first row, because the incremented row number is already at least 3, and the whole split
    /// table is handed to D2TableCacheMgr under the derived table name. Otherwise every row is
    /// parsed.
    /// </summary>
    static public void LoadByTable<TKey, TValue>(Dictionary<TKey, TValue> _table, Dictionary<string, Dictionary<string, string>> tableInfo) where TValue : ConfigDataBase, new()
    {
        int lineNumber = 3;
        ConfigDataBase cd = new TValue();
        bool needDelayParse = cd.NeedDelayParse();
        foreach (Dictionary<string, string> line in tableInfo.Values)
        {
            try
            {
                LoadGenericLine<TKey, TValue>(_table, line, lineNumber);
            }
            catch (Exception _e)
            {
                CatDebugger.LogException(_e);
            }
            lineNumber++;
            if (needDelayParse && lineNumber >= 3)
            {
                break;
            }
        }
        if (needDelayParse)
        {
            Type _valueType = typeof(TValue);
            string tableName = _valueType.Name.Substring(3).ToLower();
            D2TableCacheMgr.AddTable(tableName, tableInfo);
        }
    }

    /// <summary>
    /// 解析数据表的一行，写入 _value 对应hash表
    /// </summary>
    /// <param name="_table"></param>
    /// <param name="_value"></param>
    /// <param name="_line"></param>
    public static void LoadGenericLine<TKey, TValue>(Dictionary<TKey, TValue> _table, Dictionary<string, string> _value, int _line) where TValue : ConfigDataBase, new()
    {
        // A fresh object per row. A field whose column is missing gets the parse of an empty
        // string, so an int becomes 0 and a string empty, and the row is still kept.
        TValue value = new TValue();
        // GetFields returns the public fields, and the order it returns them in decides which
        // column becomes the key.
        FieldInfo[] fields = typeof(TValue).GetFields();
        TKey key = default(TKey);
        bool initKey = false;
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo fieldInfo = fields[i];
            string strValue = string.Empty;
            // Columns are matched by exact field name; a field without a column is logged and can
            // never supply the key.
            if (!_value.TryGetValue(fieldInfo.Name, out strValue))
            {
                fieldInfo.SetValue(value, ParseValue(string.Empty, fieldInfo.FieldType));
                CatDebugger.LogError(string.Format("can't find key:{0}", fieldInfo.Name));
                CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行第{2}列数据填写错误: {3}", typeof(TValue).Name, _line, fieldInfo.Name, strValue));
                continue;
            }
            if (fieldInfo.FieldType.IsGenericType)
            {
                // Generic fields are handled as lists: the element type is the return type of the
                // list's Find method, and a new List of that type is filled through reflection.
                // Cells split on ';', so "1;2;3" gives three elements and an empty cell gives an
                // empty list. A null from ParseValue is logged and still added, while a parse
                // exception leaves this method and the caller logs it and drops the row.
                Type elementType = fieldInfo.FieldType.GetMethod("Find").ReturnType;
                Type vectorType = typeof(List<>).MakeGenericType(new Type[] { elementType });
                object listObj = Activator.CreateInstance(vectorType);
                MethodInfo addMethod = vectorType.GetMethod("Add");
                if (!strValue.Equals(string.Empty))
                {
                    string[] infos = strValue.Split(';');
                    foreach (var strV in infos)
                    {
                        object v = ParseValue(strV, elementType);
                        if (v == null)
                        {
                            CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行第{2}列数据填写错误: {3}", typeof(TValue).Name, _line, fieldInfo.Name, strValue));
                        }
                        addMethod.Invoke(listObj, new object[] { v });
                    }
                }
                fieldInfo.SetValue(value, listObj);
                continue;
            }
            else if (fieldInfo.FieldType.IsArray)
			{
				//目前不考虑这种类型
				continue;
			}
            else if (fieldInfo.FieldType == typeof(Vector3))
            {
                // A Vector3 cell holds three numbers split on ';', such as "1;2.5;0", and an empty
                // cell leaves the field at its default. A wrong part count is logged; with fewer
                // than three parts the indexing then fails and the catch logs again. A part that
                // does not parse becomes 0.
                if (!string.IsNullOrEmpty(strValue))
                {
                    string[] values = strValue.Split(';');
                    if (values.Length != 3)
                    {
                        CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行第{2}列数据是Vector3, 但是数据填写错误: {3}", typeof(TValue).Name, _line, fieldInfo.Name, strValue));
                    }
                    try
                    {
                        float x;
                        float y;
                        float z;
                        float.TryParse(values[0], out x);
                        float.TryParse(values[1], out y);
                        float.TryParse(values[2], out z);
                        Vector3 v3 = new Vector3(x, y, z);
                        fieldInfo.SetValue(value, v3);
                    }
                    catch (Exception _e)
                    {
                        CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行第{2}列数据填写错误: {3}, 错误信息:{4}", typeof(TValue).Name, _line, fieldInfo.Name, strValue, _e.Message));
                    }
                }
                continue;
            }
            else
            {
				// Scalar fields: a failed parse is logged and the field is left at its default.
				object v = null;
				try
                {
                    v = ParseValue(strValue, fieldInfo.FieldType);
                    if (v == null)
                    {
                        CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行第{2}列数据填写错误: {3}", typeof(TValue).Name, _line, fieldInfo.Name, strValue));
                    }
                    fieldInfo.SetValue(value, v);
                }
                catch
                {
                    CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行第{2}列数据填写错误: {3}", typeof(TValue).Name, _line, fieldInfo.Name, strValue));
                }
                // The key comes from the first scalar field that reaches this branch, parsed again
                // from the raw cell for the key type: int by int.Parse, string as is, an enum by
                // name ignoring case. Any other key type leaves the key at its default. A failed
                // parse is logged and also leaves the default, so an int key becomes 0.
                if (initKey == false)
                {
                    try
                    {
                        if (typeof(TKey) == typeof(int))
                        {
                            int intKey = int.Parse(strValue);
                            key = (TKey)Convert.ChangeType(intKey, typeof(TKey));
                        }
                        else if (typeof(TKey) == typeof(string))
                        {
                            key = (TKey)Convert.ChangeType(strValue, typeof(TKey));
                        }
                        else if (typeof(TKey).IsEnum)
                        {
                            key = (TKey)Enum.Parse(typeof(TKey), strValue, true);
                        }
                    }
                    catch
                    {
                        CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行第{2}列数据填写错误: {3}", typeof(TValue).Name, _line, fieldInfo.Name, strValue));
                    }
                    initKey = true;
                }
            }
        }

        // Rows without a usable key are dropped. The null test matters only for reference-type
        // keys such as string, since a value-type key is never null.
        if (!initKey || key == null)
        {
            CatDebugger.LogError(string.Format("can't find Initialized key"));
            CatDebugger.LogError(string.Format("表\"{0}\"：第{1}行", typeof(TValue).Name, _line));
            return;
        }

        // A duplicate key overwrites the earlier row, so the last row with a given key wins.
        if (_table.ContainsKey(key))
        {
            _table[key] = value;
        }
        else
        {
            _table.Add(key, value);
        }
    }

    /// <summary>
    /// Converts one trimmed cell to _type. Of the primitive types only int, short, float and bool
    /// are handled: an empty cell gives 0 for int and float and false for bool, and float uses the
    /// invariant culture, so "1.5" reads the same under any locale. Strings come back trimmed,
    /// enums are parsed by name ignoring case, and any other type gives null, which callers log.
    /// Malformed numbers or booleans throw from Parse.
    /// </summary>
    static object ParseValue(string _value, Type _type)
    {
        if (_value == null)
        {
            CatDebugger.LogError("_value is null");
            return null;
        }

        _value = _value.Trim();

        //这些类型可以用Convert转换的效率变高
        if (_type.IsPrimitive)
        {
            //int,float, bool string 类型为空的情况下， 填0
            if (string.CompareOrdinal(_value, string.Empty) == 0)
            {
                if (_type == typeof(int) || _type == typeof(float))
                {
                    return 0;
                }
                if (_type == typeof(bool))
                {
                    return false;
                }
            }

            if (_type == typeof(int))
            {
                return Convert.ChangeType(int.Parse(_value), _type);
            }
            if (_type == typeof(short))
            {
                return Convert.ChangeType(short.Parse(_value), _type);
            }

            if (_type == typeof(float))
            {
                return Convert.ChangeType(float.Parse(_value, System.Globalization.CultureInfo.InvariantCulture), _type);
            }
            if (_type == typeof(bool))
            {
                return Convert.ChangeType(bool.Parse(_value), _type);
            }
        }

        if (_type == typeof(string))
        {
            return _value;
        }
        if (_type.IsEnum)
        {
            return Enum.Parse(_type, _value, true);
        }
        return null;
    }
}
