/*
 * Static mesh template for a volumetric line: eight vertices, each with a texture coordinate and a
 * 2D offset stored at the same index, plus triangles indexed into them.
 */
using UnityEngine;

namespace VolumetricLines
{
	/// <summary>
	/// Holds the default mesh data of a volumetric line
	/// </summary>
	public static class VolumetricLineVertexData
	{
		public static readonly Vector2[] TexCoords = new Vector2[]
		{
			new Vector2(1f, 1f),
			new Vector2(1f, 0f),
			new Vector2(0.5f, 1f),
			new Vector2(0.5f, 0f),
			new Vector2(0.5f, 0f),
			new Vector2(0.5f, 1f),
			new Vector2(0f, 0f),
			new Vector2(0f, 1f)
		};

		public static readonly Vector2[] VertexOffsets = new Vector2[]
		{
			new Vector2(1f, 1f),
			new Vector2(1f, -1f),
			new Vector2(0f, 1f),
			new Vector2(0f, -1f),
			new Vector2(0f, 1f),
			new Vector2(0f, -1f),
			new Vector2(1f, 1f),
			new Vector2(1f, -1f)
		};

		/// <summary>
		/// Eighteen entries form six triangles; every index lies between 0 and 7, so both vertex
		/// arrays need at least eight entries.
		/// </summary>
		public static readonly int[] Indices = new int[]
		{
			2, 1, 0, 
			3, 1, 2, 
			4, 3, 2, 
			5, 4, 2, 
			4, 5, 6,
			6, 5, 7
		};
	}
}
