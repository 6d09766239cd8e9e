// Plain stand-in for VertexColorStream (the vertex painting asset's per-object colour stream):
// holds a mesh's vertices and their painted colours in arrays set in the scene.
using UnityEngine;

public class VertexColorStream : MonoBehaviour
{
	public Vector3[] vertices = new Vector3[0];
	public Color[] colors = new Color[0];

	public Vector3[] getVertices() { return vertices; }

	public Color[] getColors() { return colors; }
}
