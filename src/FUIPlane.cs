using UnityEngine;

public class FUIPlane : MonoBehaviour
{
	public Color _Color = Color.white;
	public float _Width = 100;
	public float _Height = 100;

	/// <summary>
	/// Builds a quad of _Width x _Height centred on the object, vertex coloured with _Color.
	/// </summary>
	public void CreateMesh()
	{
		Mesh mesh = GetComponent<MeshFilter>().GetMeshForEdit();
		float x = _Width / 2;
		float y = _Height / 2;
		mesh.vertices = new Vector3[] { new Vector3(-x, -y, 0), new Vector3(-x, y, 0), new Vector3(x, y, 0), new Vector3(x, -y, 0) };
		mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		mesh.colors = new Color[] { _Color, _Color, _Color, _Color };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
	}
}
