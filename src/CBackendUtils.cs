/*
 * Extension helpers for reading decoded backend replies, plus a few string utilities. The
 * Hashtable readers return null, 0 or an empty list when a key is absent, and turn nested JObject
 * and JArray values into CDataObject instances by creating each with new T() and calling Init with
 * its JObject. The JObject overloads do the same for values nested inside already decoded objects.
 * The remaining methods log a table, hash or Base64-encode a string, and join data objects'
 * ToString output.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System;

public static class CBackendUtils 
{
	public static string GetString(this Hashtable ht, string name)
	{
		if(ht.ContainsKey(name))
			return ht[name] as string;
		return null;
	}

	public static int GetInt(this Hashtable ht, string name)
	{
		if(ht.ContainsKey(name))
			return Convert.ToInt32(ht[name]);
		return 0;
	}

	public static long GetLong(this Hashtable ht, string name)
	{
		if(ht.ContainsKey(name))
			return (long)ht[name];
		return 0;
	}

	public static T GetObject<T>(this Hashtable ht, string name="data") where T : CDataObject, new()
	{
		if(ht.ContainsKey(name))
		{
			// A present value that is not a JObject is logged and gives null, the same as a
			// missing key.
			JObject obj = ht[name] as JObject;
			if(obj != null)
			{
				T t = new T();
				t.Init(obj);			
				return t;
			}
			else
				Debug.LogError("GetObject, invalid data!");
		}

		return null;
	}

	public static List<T> GetList<T>(this Hashtable ht, string name="data") where T : CDataObject, new()
	{
		List<T> list = new List<T>();
		// The result is never null; elements that are not JObjects are logged and skipped, so the
		// list can be shorter than the array.
		if(ht.ContainsKey(name))
		{
			JArray array = ht[name] as JArray;
			if(array != null)
			{
				foreach(var item in array) 
				{
					JObject obj = item as JObject;
					if(obj != null)
					{
						T t = new T();
						t.Init(obj);
						list.Add(t);
					}
					else
						Debug.LogError("GetList, invalid data!");
				}
			}
		}
		return list;
	}

	
	public static T GetObject<T>(this JObject jObject, string key) where T : CDataObject, new()
	{
		JToken jToken;
		if (jObject.TryGetValue(key, out jToken))
		{
			JObject obj = jToken as JObject;
			if(obj != null)
			{
				T t = new T();
				t.Init(obj);			
				return t;
			}
			else
				Debug.LogError("GetObject, invalid data!");
		}

		return null;
	}

	public static List<T> GetList<T>(this JObject jObject, string key) where T : CDataObject, new()
	{
		List<T> list = new List<T>();

		JToken jToken;
		if (jObject.TryGetValue(key, out jToken))
		{
			JArray array = jToken as JArray;
			if(array != null)
			{
				foreach(var item in array) 
				{
					JObject obj = item as JObject;
					if(obj != null)
					{
						T t = new T();
						t.Init(obj);
						list.Add(t);
					}
					else
						Debug.LogError("GetList, invalid data!");
				}
			}
		}

		return list;
	}

		
	/// <summary>
	/// Writes one line per entry with its key, value and the value's runtime type; a null value
	/// shows an empty type.
	/// </summary>
	public static void PrintKeysAndValues(this Hashtable myHT)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("\t-KEY-\t-VALUE-");
		foreach (DictionaryEntry de in myHT){
			sb.AppendLine(string.Format("\t{0}:\t{1}\t({2})", de.Key, de.Value, de.Value == null ? null : de.Value.GetType()));				
		}
		Debug.Log(sb.ToString());
	}

	/// <summary>
	/// Hashes the UTF-8 bytes and writes each byte as two uppercase hex digits, giving 64
	/// characters for the 32-byte digest.
	/// </summary>
	public static string GetSHA256Hash(this string password)
	{
		SHA256 sha256Hash = SHA256.Create();

		byte[] bytes = Encoding.UTF8.GetBytes(password);
		byte[] hash = sha256Hash.ComputeHash(bytes);

		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			builder.AppendFormat ("{0:X2}", hash [i]);
		}
		return builder.ToString();
	}
		
	public static string GetBase64String(string input)
	{
		// The text is encoded as UTF-8 first, so "ab" gives "YWI=".
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		return Convert.ToBase64String(bytes);
	}

	public static string DataobjectsToString<T>(this List<T> list) where T : CDataObject
	{
		StringBuilder sb = new StringBuilder();
		foreach(var item in list)
		{
			sb.AppendLine(item.ToString());
		}
		return sb.ToString();
	}
}
