/*
 * Base class; subclasses override the empty virtual Init to load themselves from JSON.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class CDataObject
{
	public CDataObject()
	{		
	}

	public virtual void Init(JObject json)
	{
	}
}
