/*
 * Builds a strip of quads whose vertex colours form a gradient from the colour stops, and builds
 * it once in Awake, which also runs in the editor. UpdateMesh turns each stop into a row of two
 * vertices placed at the stop's percentage of sizeY. It joins consecutive rows into quads and
 * writes the arrays into a hidden mesh that it owns. OnDestroy frees that mesh and the material.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ ExecuteInEditMode ]

public class GradientedMesh : MonoBehaviour 
{

	[System.Serializable]
	public class ColorItem
	{
		/// <summary>
		/// Percentage of the height, from 0 at the bottom row to 100 at the top; rows follow list
		/// order, not position order.
		/// </summary>
		public int position;
		public Color color;
	}

	public List<ColorItem> colors = new List<ColorItem>();
	public bool reversed;
	public float brightness = 1;

	public enum Orientation
	{
		Vertical,
		Horizontal,
	}

	public enum Anchor
	{
		TopLeft,
		TopHalf,
		TopRight,
		RightHalf,
		BottomRight,
		BottomHalf,
		BottomLeft,
		LeftHalf,
		Center,
	}

	public Orientation orientation = Orientation.Horizontal;
	public Anchor anchor = Anchor.BottomLeft;

	public int xSegments = 1;
	public int ySegments = 1;

	public float sizeX = 1;
	public float sizeY = 1;

	Mesh mesh;


	void UpdateMesh()
	{
		// Both segment counts are overwritten: one column, and one quad between each pair of
		// consecutive stops, so three stops give two quads and six vertices.
		xSegments = 1;
		ySegments = colors.Count - 1;

		float halfSizeX = sizeX * 0.5f;
		float halfSizeY = sizeY * 0.5f;

		// Moves the chosen corner or edge midpoint to the local origin; Center matches no case, so
		// the offset stays zero and the strip stays centred.
		Vector2 anchorOffset = Vector2.zero;
		
		switch ( anchor )
		{
		case Anchor.TopLeft:
			anchorOffset = new Vector2(-halfSizeX, halfSizeY);
			break;
		case Anchor.TopHalf:
			anchorOffset = new Vector2(0, halfSizeY);
			break;
		case Anchor.TopRight:
			anchorOffset = new Vector2(halfSizeX, halfSizeY);
			break;
		case Anchor.RightHalf:
			anchorOffset = new Vector2(halfSizeX, 0);
			break;
		case Anchor.BottomRight:
			anchorOffset = new Vector2(halfSizeX, -halfSizeY);
			break;
		case Anchor.BottomHalf:
			anchorOffset = new Vector2(0, -halfSizeY);
			break;
		case Anchor.BottomLeft:
			anchorOffset = new Vector2(-halfSizeX, -halfSizeY);
			break;
		case Anchor.LeftHalf:
			anchorOffset = new Vector2(-halfSizeX, 0);
			break;
		}

		// The field is recomputed on each rebuild: a ScreenStep of 0 gives 1, 1 gives 0.75, and 2
		// or more is held at 0.5.
		brightness = Mathf.Clamp( 1 - GameSettings.ScreenStep * 0.25f, 0.5f, 1 );

		int xValues = xSegments + 1;
		int yValues = ySegments + 1;

		int quads = xSegments * ySegments;
		int triangles = quads * 6;

		int vertices = xValues * yValues;

		Vector3[] dPos = new Vector3[vertices];
		Vector2[] dUvs = new Vector2[vertices];
		int[]  dIndices = new int[triangles];
		Color32[]    dColors = new Color32[vertices];

		Color[] cols = new Color[ colors.Count ];
		
		for ( int i = 0; i< colors.Count; i++ )
		{
			Color col = colors[i].color;

			// Only RGB is dimmed and clamped; alpha passes through unchanged.
			cols[i].r = Mathf.Clamp( col.r * brightness, 0, 1 );
			cols[i].g = Mathf.Clamp( col.g * brightness, 0, 1 );
			cols[i].b = Mathf.Clamp( col.b * brightness, 0, 1 );
			cols[i].a = col.a;
		}
		
		int v = 0;
		
		float wInv = 1.0f/((float)xSegments);
		float hInv = 1.0f/((float)ySegments);

		float xSize = sizeX/((float)xSegments);
		
		for ( int y = 0; y < yValues; ++y) 
		{
			int colIndex = y;
			Color col = cols[ colIndex ];

			// The row stands at this percentage of the height.
			float value = colors[ colIndex ].position * 0.01f;

			for ( int x = 0; x < xValues; ++x) 
			{
				if ( orientation == Orientation.Horizontal )
				{
					// With BottomLeft on a 1 by 1 strip, the offset is (-0.5,-0.5), so x runs from
					// 0 to 1 and a stop at 50 lands at 0.5; this orientation lays the gradient
					// along Z.
					dPos[v] = new Vector3( 
					                      (float)x*xSize - halfSizeX - anchorOffset.x,
					                      0,
					                      sizeY * value - halfSizeY - anchorOffset.y );
				}
				else
				{
					dPos[v] = new Vector3( 
					                      (float)x*xSize - halfSizeX - anchorOffset.x, 
					                      sizeY * value - halfSizeY - anchorOffset.y, 
					                      0 );
				
				}
				dUvs[v] = new Vector2((float)x*wInv, (float)y*hInv);
				// Both vertices of a row share their stop's colour, so the colour changes only
				// between rows.
				dColors[v] = col;

				v++;				
			}
		}

		v = 0;

		for( int y = 0; y < ySegments; ++y )
		{
			for( int x = 0; x < xSegments; ++x ) 
			{
				// Each quad becomes two triangles between row y and row y+1.
				dIndices[v]	  = (y * xValues) + x;
				dIndices[v+1] = ((y+1) * xValues) + x;
				dIndices[v+2] = (y * xValues) + x + 1;
				
				dIndices[v+3] = ((y+1) * xValues) + x;
				dIndices[v+4] = ((y+1) * xValues) + x + 1;
				dIndices[v+5] = (y * xValues) + x + 1;
				v   += 6;
			}
		}
		
		if ( mesh == null )
		{
			mesh = new Mesh ();
			mesh.hideFlags = HideFlags.HideAndDontSave;
			GetComponent<MeshFilter>().mesh = mesh;
		}
		
		mesh.Clear();
		mesh.vertices = dPos;
		mesh.uv = dUvs;
		mesh.colors32 = dColors;
		mesh.subMeshCount = 1;
		
		mesh.SetTriangles(dIndices, 0);
		mesh.RecalculateNormals ();
		
		if ( renderer != null )
		{
			Material mat = new Material( Shader.Find("CandyCoaster/SolidVertexColor") );
			renderer.sharedMaterial = mat;
		}
 		
		// Replaces any rotation set on the transform each time the mesh is rebuilt.
		transform.localEulerAngles = new Vector3(-90,0,0);
	}

	void Awake()
	{
		// With no stops, defaults to black at the bottom and white at the top.
		if ( colors.Count == 0 )
		{
			colors.Add( new ColorItem(){ color = new Color(0,0,0,1) } );
			colors.Add( new ColorItem(){ position = 100, color = new Color(1,1,1,1) } );
		}
		UpdateMesh();
	}

	void OnDestroy()
	{
		// The mesh and material made in UpdateMesh are neither saved nor unloaded with the scene.
		DestroyImmediate( mesh );
		if ( renderer != null )
			DestroyImmediate( renderer.sharedMaterial );
	}
}
