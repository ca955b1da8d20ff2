using UnityEngine;
using System.Collections.Generic;

public class FUIEditorGrid : MonoBehaviour
{
	public int _Columns = 1;
	public float _CellWidth;
	public float _CellHeight;

	/// <summary>
	/// Places the active children in name order, row by row from the top left; z is kept.
	/// </summary>
	public void Layout()
	{
		List<Transform> children = new List<Transform>();
		foreach(Transform child in transform)
		{
			if(child.gameObject.activeSelf)
			{
				children.Add(child);
			}
		}
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for(int i = 0; i < children.Count; i++)
		{
			Vector3 position = children[i].localPosition;
			children[i].localPosition = new Vector3((i % _Columns) * _CellWidth, -(i / _Columns) * _CellHeight, position.z);
		}
	}
}
