/*
 * General helpers: array slicing, null-or-empty checks, in-place shuffling, string reads from a
 * string-to-object dictionary, finding the nth occurrence of a substring, and destroying a
 * MeshFilter's mesh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public static class Extensions
{
	public static T[] SubArray<T>(this T[] data, int index, int length)
	{
		T[] result = new T[length];
		// Array.Copy throws when index plus length runs past the end of data.
		Array.Copy(data, index, result, 0, length);
		return result;
	}	

	public static bool IsNullOrEmpty(this Array array)
	{
		return (array == null || array.Length == 0);
	}

	public static bool IsNullOrEmpty<T>(this List<T> list)
	{
		return (list == null || list.Count == 0);
	}

	public static void Shuffle<T>( this System.Random rng, T[] array )
	{
		int n = array.Length;
		while( n > 1 )
		{
			// Next receives the old n, so k lies in 0..n after the decrement; each slot from the
			// end swaps with itself or an earlier slot.
			int k = rng.Next( n-- );
			T temp = array[n];
			array[n] = array[k];
			array[k] = temp;
		}
	}

	public static string GetString(this Dictionary<string,object> dict, string key)
	{
		object obj = null;
		if(dict.TryGetValue(key, out obj))
			return obj as string;		
		return null;
	}

	/// <summary>
	/// Returns true whenever the key exists, even if the value is not a string and stringRef ends
	/// up null.
	/// </summary>
	public static bool TryGetString(this Dictionary<string,object> dict, string key, out string stringRef)
	{
		object obj = null;
		if(dict.TryGetValue(key, out obj))
		{
			stringRef = obj as string;
			return true;
		}
		stringRef = null;
		return false;		
	}

	public static int NthIndexOf(this string target, string value, int n)
	{
		// Matches value followed by the shortest gap n times; group 2 keeps one capture per
		// occurrence, so for "a,b,c" with "," and n = 2 it returns 3.
		Match m = Regex.Match(target, "((" + Regex.Escape(value) + ").*?){" + n + "}");

		if (m.Success)
			return m.Groups[2].Captures[n - 1].Index;
		else
			return -1;
	}

	public static void DestroyMesh(this MeshFilter meshFilter)
	{
		// Only runs in play mode or a build, the same case in which GetMeshForEdit uses the
		// filter's own mesh.
		if (!Application.isEditor || Application.isPlaying)
			UnityEngine.Object.DestroyImmediate(meshFilter.mesh);
	}
}
