/*
 * Dictionary helpers that set or read a key without throwing on an existing or missing key.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public static class ExtensionDictionary {

	// true add,false reset
	public static bool TrySetValue<T,U>(this Dictionary<T,U> dic ,T key , U value){
		if(dic.ContainsKey(key)){
			dic[key] = value;
			return false;
		}
		dic.Add(key,value);
		return true;
	}

	/// <summary>
	/// Returns defaultValue when the key is absent. Because of the Optional attribute, callers may
	/// omit defaultValue.
	/// </summary>
	public static U TryGetValue<T,U>(this Dictionary<T,U> dic ,T key , [Optional]U defaultValue){
		if(dic.ContainsKey(key)){
			return dic[key];
		}
		return defaultValue;
	}
}
