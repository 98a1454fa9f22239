/*
 * String key/value settings read through the Singleton<RefDataMgr>.Instance.general dictionary.
 * Each getter parses the stored text into the requested type and, when the key is absent, logs a
 * warning and returns the default. GetListValue splits the text on ';' and parses each part.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class RefGeneral : CatConfigDataBase<RefGeneral>
{
	/// <summary>
	/// Rows have no primary key field; values are reached by Key through the general dictionary.
	/// </summary>
	public string Key;
	public string Value;
	
	public static bool GetBoolValue(string key , bool defaultValue = false)
	{
		if(Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
		{
			string value = Singleton<RefDataMgr>.Instance.general[key].Value;
			// bool.Parse accepts only true or false in any letter case and throws otherwise; only
			// a missing key falls back to defaultValue.
			return bool.Parse(value);
		}	
		CatDebugger.LogWarning("RefGeneral.GetBoolValue: not find key = " + key);
		
		return defaultValue;
	}
	
	public static int GetIntValue(string key , int defaultValue = 0)
	{
		if(Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
		{
			string value = Singleton<RefDataMgr>.Instance.general[key].Value;
			// int.Parse throws on non-integer text rather than returning defaultValue.
			return int.Parse(value);
		}
		CatDebugger.LogWarning("RefGeneral.GetIntValue: not find key = " + key);
		
		return defaultValue;
	}

	/// <summary>
	/// float.Parse uses the invariant culture, so the decimal separator is always '.'.
	/// </summary>
	public static float GetFloatValue(string key , float defaultValue = 0.0f)
	{
		if (Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
		{
			string value = Singleton<RefDataMgr>.Instance.general[key].Value;
			return float.Parse(value, CultureInfo.InvariantCulture);
		}
		CatDebugger.LogWarning("RefGeneral.GetFloatValue: not find key = " + key);

		return defaultValue;
	}

	public static string GetStringValue(string key , string defaultValue = "")
	{
		if(Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
		{
			return Singleton<RefDataMgr>.Instance.general[key].Value;
		}
		CatDebugger.LogWarning("RefGeneral.GetStringValue: not find key = " + key);
		
		return defaultValue;
	}
	
	public static List<T> GetListValue<T>(string key) where T : struct
	{
		List<T> allList = null;
		
		Type type = typeof(T);
		if (Singleton<RefDataMgr>.Instance.general.ContainsKey(key))
		{
			// Example: "1;2;3" with T int gives [1, 2, 3]; an empty part makes the parse throw.
			string [] strArray = Singleton<RefDataMgr>.Instance.general[key].Value.Split(';');
			allList = new List<T>();
			
			for ( int i = 0 ; i < strArray.Length ; ++i )
			{
				// A type matching none of the branches adds nothing, so the result is an empty
				// list.
				if(type == typeof(int))
				{
					allList.Add((T)Convert.ChangeType(int.Parse(strArray[i]) , type));
				}
				else if (type == typeof(float))
				{
					allList.Add((T)Convert.ChangeType(float.Parse(strArray[i], CultureInfo.InvariantCulture), type));
				}
				else if(type == typeof(string))
				{
		
					allList.Add((T)Convert.ChangeType(strArray[i], type));
				}
			}

		}
		else
		{
			CatDebugger.LogWarning("RefGeneral.GetStringValue: not find key = " + key);
		}

		// A missing key returns null rather than an empty list.
		return allList;
	}
}
