/*
 * Small Unity helpers: vectors and colours with one component replaced, upward searches for a
 * component, prefab children reset to the parent's origin, query-string building, and meshes
 * prepared for rewriting. Vector3 and Color are structs, so the With methods return new values and
 * leave the original unchanged.
 */
using UnityEngine;
using System;

public static class CUtils
{
	// Get Vector3 with new 'x' value
		public static Vector3 WithX(this Vector3 vector, float x)
	{
		return new Vector3(x, vector.y, vector.z);
	}

	// Get Vector3 with new 'y' value
	public static Vector3 WithY(this Vector3 vector, float y)
	{
		return new Vector3(vector.x, y, vector.z);
	}

	// Get Vector3 with new 'z' value
	public static Vector3 WithZ(this Vector3 vector, float z)
	{
		return new Vector3(vector.x, vector.y, z);
	}
		
	// Get Vector3 with new 'XY' value
	public static Vector3 WithXY(this Vector3 vector, float x, float y)
	{
		return new Vector3(x, y, vector.z);
	}

	// Get Color with new 'alpha' value
	public static Color WithAlpha(this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}
	
	
	// Find parent(or this) of requested type
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		// The search starts at go itself and climbs parent by parent to the root, returning the
		// first match or null.
		Transform t = go.transform;
		T rv = null;
		
		while ( rv == null && t != null) 
		{
			rv = t.GetComponent<T>();
			t = t.parent;
		}
		
		return rv;
	}

	// Find parent(or this) of requested type with additional predicate criteria
	public static T FindInParents<T>(GameObject go, Predicate<T> predicate) where T : Component
	{
		Transform t = go.transform;
		
		// Every T on each object is tested, nearest object first, and the first component that
		// passes the predicate is returned.
		while( t != null )
		{
			foreach (T comp in t.GetComponents<T>())
				if (predicate(comp))
					return comp;

			t = t.parent;
		}

		return null;
	}
	    
	public static T InstantiateIndexedChild<T>(this Transform parent, GameObject prefab, int index, string name="Item") where T : Component
	{
		GameObject child = UnityEngine.Object.Instantiate(prefab) as GameObject;
		// This is null when the prefab has no T, although the child is still created.
		var component = child.GetComponent<T>();
		
		// For example, name "Item" and index 7 give "Item 007".
		child.name = string.Format("{0} {1:000}", name, index);
		// Reparenting keeps world placement, so local position and scale are reset afterwards;
		// rotation is set in world space.
		child.transform.parent = parent;
		child.transform.rotation = Quaternion.identity;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		return component;
	}
	
	public static T InstantiateNamedChild<T>(this Transform parent, GameObject prefab, string name="Item") where T : Component
	{
		GameObject child = UnityEngine.Object.Instantiate(prefab) as GameObject;
		var component = child.GetComponent<T>();

		child.name = name;
		child.transform.parent = parent;
		child.transform.rotation = Quaternion.identity;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		return component;
	}
	
	public static string CreateGetUrl(string url, params object[] args)
	{
		string outURL = url;		
		bool first = true;

		// args alternates key and value, and pairs whose value is null are skipped: ("list",
		// "page", 2, "q", null) gives "list?page=2".
		for(int index = 0; index < args.Length; index += 2)
		{			
			var key = args[index] as string;
			var value = args[index+1];

			if(value != null)
			{			
				outURL += string.Format("{0}{1}={2}", first ? "?" : "&", key, WWW.EscapeURL(value.ToString()));
				first = false;
			}
		}

		return outURL;
	}	

	public static Mesh GetMeshForEdit(this MeshFilter meshFilter)
	{
		// In edit mode the shared mesh is replaced by a copy or a new mesh, so the asset is left
		// unchanged; in play mode the filter's own mesh is cleared for the caller to rebuild.
		if (Application.isEditor && !Application.isPlaying)
		{
			Mesh mesh = null;
			if (meshFilter.sharedMesh == null)
				mesh = new Mesh();
			else
				mesh = UnityEngine.Object.Instantiate(meshFilter.sharedMesh) as Mesh;
			
			meshFilter.sharedMesh = mesh;
			return mesh;
		}
		else
		{
			Mesh mesh = meshFilter.mesh;
			mesh.Clear();
			return mesh;
		}
	}
}
