// Stand-in for the engine's Object: names, copies (Instantiate) and Destroy, with the engine's "destroyed equals null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if(aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original)
		{
			if(original is GameObject)
				return Cloner.CloneGameObject((GameObject)original);
			if(original is Component)
			{
				Component c = (Component)original;
				GameObject clone = Cloner.CloneGameObject(c.gameObject);
				return clone.components[c.gameObject.components.IndexOf(c)];
			}
			return Cloner.CloneAsset(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = clone is GameObject ? ((GameObject)clone).transform : clone is Component ? ((Component)clone).transform : null;
			if(t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static void Destroy(Object obj)
		{
			if(obj == null)
				return;
			if(obj is GameObject)
				Scene.DestroyGameObject((GameObject)obj);
			else if(obj is Component)
				Scene.DestroyComponent((Component)obj);
			else
				obj.destroyed = true;
		}

		public static void DestroyImmediate(Object obj) { Destroy(obj); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] Types;
		public RequireComponent(Type type) { Types = new[] { type }; }
		public RequireComponent(Type type, Type type2) { Types = new[] { type, type2 }; }
	}

	/// <summary>
	/// Copies a GameObject with its children and components; references into the original point at the copies.
	/// </summary>
	internal static class Cloner
	{
		public static GameObject CloneGameObject(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CreateCopies(original, null, map);
			foreach(KeyValuePair<Object, Object> pair in map)
			{
				if(pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			}
			root.name = original.name + "(Clone)";
			Scene.SyncTree(root);
			return root;
		}

		private static GameObject CreateCopies(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name);
			copy.active = original.active;
			copy.tag = original.tag;
			map[original] = copy;
			map[original.transform] = copy.transform;
			if(parent != null)
				copy.transform.Attach(parent);
			foreach(Component c in original.components)
			{
				if(c is Transform)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach(Transform child in original.transform.children)
				CreateCopies(child.gameObject, copy.transform, map);
			return copy;
		}

		private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for(Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			if(value is Object)
			{
				Object o;
				if(map.TryGetValue((Object)value, out o))
					return o;
				if(value is Material || value is Mesh)
					return CloneAsset((Object)value);
				return value;
			}
			if(value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				for(int i = 0; i < a.Length; i++)
					a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if(value is IList && value.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value)
					list.Add(Remap(item, map));
				return list;
			}
			return value;
		}

		public static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name;
			return copy;
		}
	}
}
