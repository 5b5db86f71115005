/*
 * Turns a Spine skeleton's region attachments into a dynamic mesh, with one quad per visible slot
 * in draw order and a new submesh wherever the material changes. Initialize caches the MeshFilter
 * and MeshRenderer, creates two meshes and builds the Skeleton from the data asset. UpdateSkeleton
 * counts the visible quads, fills the vertex, color and UV buffers, sets one triangle list per
 * submesh, and switches between the two meshes on each call. An optional user shader replaces
 * every attachment material with a copy of the sprite collection's first material, chosen by
 * userShader and set up with a color and a blend factor. Clear releases the meshes, the user
 * materials and the buffers so that Initialize can run again.
 */
using UnityEngine;
using Spine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class tk2dSpineSkeleton : MonoBehaviour
{
    /// <summary>
    /// Blend means no override material; the other five map in order to userShaders indexes 0 to 4
    /// in ApplyUserShader.
    /// </summary>
    public enum UserShader { Blend, OneColor, Specular, Colorize, Negative, Additive }

	/// <summary>
	/// Static and shared by every instance; InitShaders fills it through Shader.Find, which leaves
	/// an entry null when no shader has that name.
	/// </summary>
	private static Shader[] userShaders = new Shader[5];

	public static void InitShaders() {
		string[] names = new string[] {
			"CandyCoaster/OneColor",
			"CandyCoaster/Specular",
			"CandyCoaster/Colorize",
			"CandyCoaster/Negative",
			"CandyCoaster/Additive"
		};
		
		for (int i = 0; i < names.Length; i++) {
			userShaders[i] = Shader.Find(names[i]);
		}
	}
	
	public tk2dSpineSkeletonDataAsset skeletonDataAsset;
	public Skeleton skeleton;
	private MeshRenderer cachedRenderer;
	private MeshFilter cachedMeshFilter;

	private Mesh mesh1, mesh2;
	/// <summary>
	/// Picks which of the two meshes is written next; flipped at the end of each UpdateSkeleton, so
	/// successive builds alternate meshes.
	/// </summary>
	private bool useMesh1 = true;
	/// <summary>
	/// Vertex count of the previous build, used to zero stale vertices when the quad count shrinks.
	/// </summary>
	private int lastVertexCount;
	private Vector3[] vertices;
	private Color32[] colors;
	private Vector2[] uvs;
	/// <summary>
	/// Four corner x,y pairs filled by RegionAttachment.ComputeVertices.
	/// </summary>
	private float[] vertexPositions = new float[8];
	private Material[] sharedMaterials = new Material[0];
	private System.Collections.Generic.List<Material> submeshMaterials = new System.Collections.Generic.List<Material>();
	private System.Collections.Generic.List<SubMesh> submeshes = new System.Collections.Generic.List<SubMesh>();
	
	//User Shaders
	public UserShader userShader;
	public Color userShaderColor = Color.white;
	public float userShaderBlendFactor = 1.0f;
	/// <summary>
	/// The applied values are the settings last pushed to userMaterial, so ApplyUserShader can
	/// return early when nothing changed.
	/// </summary>
	private UserShader appliedUserShader;
	private Color appliedUserShaderColor = Color.white;
	private float appliedUserShaderBlendFactor = 1.0f;

	/// <summary>
	/// One lazily created material per non-Blend shader, indexed like userShaders; Clear destroys
	/// the materials and nulls the array.
	/// </summary>
	private Material[] userMaterials = new Material[5];
	private Material userMaterial;

	// animation mirroring
	public bool flipX;
	public bool flipY;
	/// <summary>
	/// Added to localPosition.y in Initialize when flipY is set.
	/// </summary>
	public float yAdjustForFlipY;

	//tk2dSpineAnimation update변수.
	public bool reachedToEndFrame = false;

	/// <summary>
	/// Resets both the requested and the applied shader to Blend, so the next UpdateSkeleton draws
	/// each attachment's own material.
	/// </summary>
	public void ClearUserShader() {
		userShader = UserShader.Blend;
		appliedUserShader = UserShader.Blend;
		userMaterial = null;
	}

	public void SetUserShader(UserShader userShader, Color color, float blendFactor) {
		this.userShader = userShader;
		this.userShaderColor = color;
		this.userShaderBlendFactor = blendFactor;
		ApplyUserShader();
	}

	public void SetOneColor(Color color, float blendFactor) {
		SetUserShader(UserShader.OneColor, color, blendFactor);
	}
	
	public void SetSpecular(Color color, float blendFactor) {
		SetUserShader(UserShader.Specular, color, blendFactor);
	}
	
	public void SetColorize(Color color, float blendFactor) {
		SetUserShader(UserShader.Colorize, color, blendFactor);
	}

	private Material RequireUserMaterial(int index) {
		// Recreates the array after Clear nulled it; each new entry copies the collection's first
		// material and takes the shader at the same index.
		if (userMaterials == null) {
			userMaterials = new Material[userShaders.Length];
		}
		if (userMaterials[index] == null) {
			Material baseMaterial = skeletonDataAsset.spritesData.inst.materials[0];
			userMaterials[index] = new Material(baseMaterial);
			userMaterials[index].shader = userShaders[index];
		}
		return userMaterials[index];
	}
	
	private void ApplyUserShader() {
		// Setting the same shader, color and blend factor again does no material work.
		if (userShader == appliedUserShader && userShaderColor == appliedUserShaderColor && userShaderBlendFactor == appliedUserShaderBlendFactor) {
			return;
		}
		appliedUserShader = userShader;
		appliedUserShaderColor = userShaderColor;
		appliedUserShaderBlendFactor = userShaderBlendFactor;
		
		// A blend factor of 0 or less turns the override off, the same as Blend.
		if (appliedUserShader == UserShader.Blend || appliedUserShaderBlendFactor <= 0.0f) {
			userMaterial = null;
		}
		else {
			switch(appliedUserShader) {
			case UserShader.OneColor: 
				userMaterial = RequireUserMaterial(0);
				break;
			case UserShader.Specular:
				userMaterial = RequireUserMaterial(1);
				break;
			case UserShader.Colorize:
				userMaterial = RequireUserMaterial(2);
				break;
			case UserShader.Negative:
				userMaterial = RequireUserMaterial(3);
				break;
			case UserShader.Additive:
				userMaterial = RequireUserMaterial(4);
				break;
			}
			
			if (userMaterial != null) {
				// Negative receives only the blend factor, no _UserColor.
				if (appliedUserShader != UserShader.Negative) {
					userMaterial.SetColor("_UserColor", appliedUserShaderColor);
				}
				userMaterial.SetFloat("_BlendFactor", appliedUserShaderBlendFactor);
			}
		}
	}

	public void UpdateSkeleton() {

		//skeleton update flag 처리.
        if (this.reachedToEndFrame)
        {
            // Skips exactly one rebuild after a non-looping animation ends, leaving the last mesh
            // on screen.
            this.reachedToEndFrame	= false;
            return;
        }

		SkeletonData skeletonData = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData();
		if (skeletonData == null) {
			Clear();
			return;
		}
		// Rebuilds when there is no skeleton yet or the asset now yields different skeleton data.
		if (skeleton == null || skeleton.Data != skeletonData) {
			// Initialize builds only what Clear released, so a replaced asset is released first.
			if (cachedMeshFilter != null)
				Clear();
			Initialize();
		}
		
		// animation mirroring
		skeleton.FlipX = flipX;
		skeleton.FlipY = flipY;
		
		// World transforms must be current before ComputeVertices reads the bones below.
		skeleton.UpdateWorldTransform();

		ApplyUserShader();
		
		int quadCount = 0;
		int submeshQuadCount = 0;
		Material lastMaterial = null;
		submeshMaterials.Clear();
		Slot[] drawOrder = skeleton.DrawOrder;
		// This pass counts visible quads and starts a new submesh
		// at each material change. A,A,B gives submeshes of 2 and 1 quads.
		for (int i = 0, n = drawOrder.Length; i < n; i++) {
			var slot = drawOrder[i];
			var attachment = slot.Attachment as RegionAttachment;
			if (attachment == null) continue;

            // The product of skeleton and slot alpha; a fully transparent slot gets no quad.
            float alpha = skeleton.A * slot.A;
			if (alpha > 0) {
                Material material = userMaterial != null ? userMaterial : attachment.Material;
				if (lastMaterial != material && lastMaterial != null) {
					AddSubMesh(lastMaterial, quadCount, submeshQuadCount, false);
					submeshQuadCount = 0;
				}
				lastMaterial = material;
				submeshQuadCount++;
				quadCount++;
			}
		}
		// Closes the last submesh; with no visible quads this still adds one entry with a null
		// material and no indexes.
		AddSubMesh(lastMaterial, quadCount, submeshQuadCount, true);

		// Nothing is visible, so the renderer is hidden and the mesh keeps its old contents.
		if (quadCount == 0) {
			cachedRenderer.enabled = false;
			return;
		} 

		cachedRenderer.enabled = true;
		// Reuses the material array when the submesh count is unchanged, avoiding a new
		// allocation.
		if (submeshMaterials.Count == sharedMaterials.Length)
			submeshMaterials.CopyTo(sharedMaterials);
		else
			sharedMaterials = submeshMaterials.ToArray();
		cachedRenderer.sharedMaterials = sharedMaterials;

		Mesh mesh = useMesh1 ? mesh1 : mesh2;
		cachedMeshFilter.sharedMesh = mesh;
		// Each quad's z is its draw-order index times 0.001, so slot 3 sits at 0.003 even when
		// earlier slots were skipped.
		const float zOffset = 0.001f;
		Vector3[] vertices = this.vertices;
		int numVertices = quadCount * 4;
		// The buffers only grow: 5 quads need 20 vertices. When they grow, both meshes are cleared
		// so their old data is dropped before the larger arrays are assigned.
		bool newTriangles = numVertices > vertices.Length;
		if (newTriangles) {
			this.vertices = vertices = new Vector3[numVertices];
			this.colors = new Color32[numVertices];
			this.uvs = new Vector2[numVertices];
			mesh1.Clear();
			mesh2.Clear();
		} else {
			Vector3 zero = Vector3.zero;
			// When shrinking from 40 to 20 vertices, entries 20 to 39 are zeroed, collapsing the
			// stale quads to one point.
			for (int j = numVertices, n = lastVertexCount; j < n; j++)
			{
				vertices[j] = zero;
			}
		}
		lastVertexCount = numVertices;

		float[] vertexPositions = this.vertexPositions;
		Vector2[] uvs = this.uvs;
		Color32[] colors = this.colors;
		int index = 0;
		Color32 color;
		color.r = 255;
		color.g = 255;
		color.b = 255;

		float skeletonA = skeleton.A * 255;
		float skeletonR = skeleton.R;
		float skeletonG = skeleton.G;
		float skeletonB = skeleton.B;
		for (int i = 0, n = drawOrder.Length; i < n; i++) {
			Slot slot = drawOrder[i];
			RegionAttachment attachment = slot.Attachment as RegionAttachment;
			if (attachment == null) continue;

            // Only alpha varies per quad; red, green and blue stay 255.
            color.a = (byte)(skeletonA * slot.A);
			// The same test as the first pass, so a quad whose alpha rounds to 0 is still emitted.
			if (skeleton.A * slot.A > 0) {
				attachment.ComputeVertices(skeleton.X, skeleton.Y, slot.Bone, vertexPositions);
				
				float z = i * zOffset;
				// The four corners take ComputeVertices pairs 0, 3, 1 and 2 in that order; the UVs
				// below use the same order, so each corner keeps its texture coordinate.
				vertices[index].Set(vertexPositions[0], vertexPositions[1], z);
				vertices[index + 1].Set(vertexPositions[6], vertexPositions[7], z);
				vertices[index + 2].Set(vertexPositions[2], vertexPositions[3], z);
				vertices[index + 3].Set(vertexPositions[4], vertexPositions[5], z);
				colors[index] = color;
				colors[index + 1] = color;
				colors[index + 2] = color;
				colors[index + 3] = color;
				float[] attachmentUVs = attachment.UVs;
				uvs[index].Set(attachmentUVs[0], attachmentUVs[1]);
				uvs[index + 1].Set(attachmentUVs[6], attachmentUVs[7]);
				uvs[index + 2].Set(attachmentUVs[2], attachmentUVs[3]);
				uvs[index + 3].Set(attachmentUVs[4], attachmentUVs[5]);
				index += 4;
			}
		}

		// Vertices, colors and UVs are set before the triangles, so the new indexes refer to
		// vertices the mesh already has.
		mesh.vertices = vertices;
		mesh.colors32 = colors;
		mesh.uv = uvs;
		int subMeshCount = submeshMaterials.Count;
		mesh.subMeshCount = subMeshCount;
		// submeshes may hold extra entries from earlier builds; only the first subMeshCount are
		// used.
		for (int j = 0; j < subMeshCount; j++) {
			mesh.SetTriangles(submeshes[j].indexes, j);
		}
		mesh.RecalculateBounds();
		
		useMesh1 = !useMesh1;
	}

	/// <summary>
	/// endQuadCount is the running quad total at the end of this submesh. For materials A,A,B the
	/// first call gets end 2 and count 2, so firstVertex is 0 with 12 indexes; the last call gets
	/// end 3 and count 1, so firstVertex is 8 with 6 indexes.
	/// </summary>
	private void AddSubMesh (Material material, int endQuadCount, int submeshQuadCount, bool lastSubmesh) {
		int submeshIndex = submeshMaterials.Count;
		submeshMaterials.Add(material);
		int indexCount = submeshQuadCount * 6;
		int firstVertex = (endQuadCount - submeshQuadCount) * 4;
		// SubMesh objects are reused across builds by position.
		if (submeshes.Count <= submeshIndex) submeshes.Add(new SubMesh());
		SubMesh submesh = submeshes[submeshIndex];

		int[] indexes = submesh.indexes;

		// Lengthen array length.
		if (lastSubmesh ? indexes.Length < indexCount : indexes.Length != indexCount) {
			submesh.indexes = indexes = new int[indexCount];
			submesh.indexCount = 0;
		}

		// Update array if it was lengthened or new quads were added.
		if (submesh.firstVertex != firstVertex || submesh.indexCount < indexCount) {
			submesh.indexCount = indexCount;
			submesh.firstVertex = firstVertex;
			int i = 0, v = firstVertex;
			while (i < indexCount) {
				// Each quad v..v+3 becomes the triangles (v, v+2, v+1) and (v+2, v+3, v+1).
				indexes[i + 0] = v;
				indexes[i + 1] = v + 2;
				indexes[i + 2] = v + 1;
				indexes[i + 3] = v + 2;
				indexes[i + 4] = v + 3;
				indexes[i + 5] = v + 1;
				i += 6;
				v += 4;
			}
		}

		// Zero remaining indexes (they will be degenerate triangles).
		if (lastSubmesh && submesh.indexCount != indexCount) {
			submesh.indexCount = indexCount;
			for (int i = indexCount, n = indexes.Length; i < n; i++)
				indexes[i] = 0;
		}
	}
	
	/// <summary>
	/// Returns to the state Initialize checks for, a null cachedMeshFilter; meshes and materials
	/// are destroyed with DestroyImmediate.
	/// </summary>
	private void Clear() {
		if (cachedMeshFilter != null) {
			cachedMeshFilter.sharedMesh = null;
			cachedMeshFilter = null;
		}
		if (cachedRenderer != null) {
			cachedRenderer = null;
		}
		if (mesh1 != null) {
			DestroyImmediate(mesh1);
			mesh1 = null;
		}
		if (mesh2 != null) {
			DestroyImmediate(mesh2);
			mesh2 = null;
		}
		skeleton = null;
		this.userShader = UserShader.Blend;

		if (userMaterials != null) {
			for (int i = 0, n = userMaterials.Length; i < n; ++i) {
				DestroyImmediate(userMaterials[i]);
			}
			userMaterials = null;
			userMaterial = null;
		}

		lastVertexCount = 0;
		vertices = null;
		colors = null;
		uvs = null;
		sharedMaterials = new Material[0];
		submeshMaterials.Clear();
		submeshes.Clear();
	}

	/// <summary>
	/// The second call writes the other mesh of the pair, so both meshes hold the current pose.
	/// </summary>
	public void Precache() {
		Initialize();
		 UpdateSkeleton();
		 UpdateSkeleton();
	}
	
	public void Initialize() {
		// Does nothing once initialized; Clear is the only path back to the null state.
		if (cachedMeshFilter == null) {
			cachedMeshFilter = GetComponent<MeshFilter>();
			cachedRenderer = GetComponent<MeshRenderer>();
			mesh1 = CreateMesh();
			mesh2 = CreateMesh();
			
			// Starts empty, so the first build with any visible quad allocates the buffers.
			vertices = new Vector3[0];
			
			if (skeletonDataAsset != null) {
				skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData());
				
				// These are created eagerly from the asset; this needs InitShaders to have been set
				// up.
				RequireUserMaterial(2);
				RequireUserMaterial(4);
				
				// An empty skin name or "default" leaves the skeleton's default skin in place.
				if (skeletonDataAsset.initialSkinName.Length > 0 && skeletonDataAsset.initialSkinName != "default")
					skeleton.SetSkin(skeletonDataAsset.initialSkinName);
			}

			if (flipY) {
				Vector3 localPos = transform.localPosition;
				localPos.y += yAdjustForFlipY;
				transform.localPosition = localPos;
			}
		}
	}

	private Mesh CreateMesh () {
		var mesh = new Mesh();
		// Kept out of the hierarchy and out of saved scenes; MarkDynamic tells Unity the mesh is
		// rewritten often.
		mesh.hideFlags = HideFlags.HideAndDontSave;
		mesh.MarkDynamic();
		return mesh;
	}

	public bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection)
	{
		return skeletonDataAsset.spritesData == spriteCollection;
	}

	public void ForceBuild()
	{
	}

	public void SetSkin (string newSkinName) {
		skeleton.SetSkin(newSkinName);
	}

	public void SetDefaultSkin () {
		skeleton.SetDefaultSkin();
	}
}

/// <summary>
/// Cached triangle list for one submesh: indexCount counts the indexes in use, and a firstVertex of
/// -1 forces a fill on first use.
/// </summary>
class SubMesh {
	public int[] indexes = new int[0];
	public int indexCount;
	public int firstVertex = -1;
}
