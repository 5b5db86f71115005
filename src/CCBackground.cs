/*
 * Scrolls a parallax background and tints every sprite in it. The background is a list of layers,
 * each with a tile GameObject that moves along x at its own step. Reset fills eight default layers
 * when none exist, then UpdateLayers measures each tile from its BoxCollider and, in play mode,
 * clones a second tile to follow it. BuildSprites then caches every sprite, so the clones are
 * included. Each frame Update scales time and MoveLayers shifts, wraps and places the tiles, while
 * CCBackgroundSet pushes colour in through SetColorModulation.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[AddComponentMenu("CandyCoaster/Background/Background")]
public class CCBackground : MonoBehaviour
{
	#region inspector

	/// <summary>
	/// Cached per sprite so each tint starts from the colour the sprite had when cached, and
	/// repeated tints don't compound.
	/// </summary>
	public class Sprite
	{
		public Color    originalColor;

		public tk2dSprite sprite;
		public GameObject go;
		public Transform transform;

		public Bounds bounds;
	}

	public Sprite[] sprites;

	/// <summary>
	/// Runtime factor set through speed; dataSpeed is the inspector one, and both enter the time
	/// scale in MoveLayers.
	/// </summary>
	private float   userSpeed = 1f;
	public float    dataSpeed = 1f;
	#endregion

	#region accessor
	public float speed {
		get { return this.userSpeed; }
		set { this.userSpeed = value; }
	}

	#endregion

	public List< CCBackgroundLayer >    layers = new List<CCBackgroundLayer>();

	void Awake() {}

	private void BuildSprites()
	{
		System.Collections.Generic.List<Sprite> list = new System.Collections.Generic.List<Sprite>();
		for (int layerIndex=0, layerCount=this.layers.Count ; layerIndex<layerCount ; ++layerIndex)
		{
			CCBackgroundLayer layer = this.layers[layerIndex];

			if (layer.first != null)
			{
				// The true argument includes inactive children, so sprites of hidden tiles are
				// cached as well.
				tk2dSprite[] sprites = layer.first.GetComponentsInChildren<tk2dSprite>(true);
				if (sprites != null)
				{
					for (int i=0;i<sprites.Length;++i) {
						tk2dSprite sprite = sprites[i];
						Sprite xsp = new Sprite();
						xsp.sprite	= sprite;
						xsp.originalColor	= sprite.color;
						xsp.bounds	= sprite.GetBounds();
						xsp.go		= sprite.gameObject;
						xsp.transform = sprite.transform;
						list.Add(xsp);
					}
				}
			}
					
			if (layer.second != null)
			{
				tk2dSprite[] sprites = layer.second.GetComponentsInChildren<tk2dSprite>(true);
				if (sprites != null) {
					for (int i=0;i<sprites.Length;++i) {
						tk2dSprite sprite = sprites[i];
						Sprite xsp = new Sprite();
						xsp.sprite	= sprite;
						xsp.originalColor	= sprite.color;
						xsp.bounds	= sprite.GetBounds();
						xsp.go		= sprite.gameObject;	
						xsp.transform = sprite.transform;
						list.Add(xsp);
					}
				}
			}
		}
		
		// The whole cache is replaced, not appended to.
		this.sprites = list.ToArray();
	}

	//　Reset / 기본 세팅.
	public void Reset() {
		// 비어 있다면 기본항목으로 채운다.
		if (this.layers.Count == 0) {
			// Default layers get moveSteps 0, 32, 64 up to 224; their tiles are unset, so
			// UpdateLayers and MoveLayers skip them until one is assigned.
			for(int i = 0; i < 8; ++i) {
				CCBackgroundLayer layer = new CCBackgroundLayer();
				layer.moveStep = i * 32;
                this.layers.Add(layer);
			}
		}
	
		this.UpdateLayers();
		// Runs after UpdateLayers so sprites of newly cloned second tiles are in the cache too.
		this.BuildSprites();
	}

	//　레이어 정보를 갱신한다.
	public void UpdateLayers()
	{
		for(int i = 0, cnt = this.layers.Count; i < cnt; ++i)
		{
			CCBackgroundLayer backLayer = this.layers[i];
			if (backLayer.first == null) continue;

			// 만약 두 번째 타일이 이미 등록되어 있다면 삭제시킨다.
			if (backLayer.second != null)
			{
				// DestroyImmediate removes the old clone at once, so calling this again never
				// leaves two copies.
				GameObject.DestroyImmediate(backLayer.second);
				backLayer.second = null;
			}

			// 위치는 0으로 다시 지정한다.
			backLayer.x = 0;

			// 박스콜라이더가 달려있으면 배치크기로 사용한다. 이때 콜라이더를 비활성화시킨다.
			BoxCollider boxCollider = backLayer.first.GetComponent<BoxCollider>();
			if (boxCollider != null)
			{
				boxCollider.enabled = false;
				// The collider width becomes the tile width used for placement and wrapping; a
				// layer whose width stays zero or negative is never moved.
				backLayer.sizeX = boxCollider.size.x;
				
				// Tiles whose name contains _Single, and any call outside play mode, keep only the
				// first tile and use the half-width wrap in MoveLayers.
				if (!backLayer.first.name.Contains("_Single") && Application.isPlaying)
				{
					Vector3 pos = backLayer.first.transform.position;
					pos.x = backLayer.sizeX;
					backLayer.second = GameObject.Instantiate(backLayer.first, pos, Quaternion.identity) as GameObject;
					backLayer.second.name = backLayer.first.name + "_Secondary";
					backLayer.second.transform.parent = gameObject.transform;
				}
			}
		}
	}

	//　스크롤 정보를 리셋한다.
	public void ResetScroll()
	{
		for(int layerIndex = 0, layerCount = this.layers.Count; layerIndex < layerCount; ++layerIndex)
		{
			CCBackgroundLayer layer = this.layers[layerIndex];
			layer.x = 0;
		}

		// With zero time nothing advances; this only writes the reset offsets to the tile
		// transforms.
		MoveLayers(0);
	}

	void Update()
	{
		float deltaTime = Time.deltaTime;
		// Time is scaled by the global scroll speed only when the game system exists.
		if (GameSystem.DoesInstanceExist()) deltaTime *= GameSystem.Instance.masterScrollSpeed;
		MoveLayers(deltaTime);
	}
	
	public void SetColorModulation(Color colorModulation) {
		if (sprites != null) {
			for (int i=0,max=this.sprites.Length; i<max; ++i) {
				var sp = this.sprites[i];

				// Rebuilt from the cached colour on every call; e.g. an original alpha of 0.8 with
				// a modulation alpha of 0.5 gives 0.4 however often this runs.
				var color = sp.originalColor;
				color.r *= colorModulation.r;
				color.g *= colorModulation.g;
				color.b *= colorModulation.b;
				color.a *= colorModulation.a;
				sp.sprite.color = color;
			}
		}
	}

	//　전달된 시간으로 레이어를 이동시킨다.
	private void MoveLayers(float deltaTime)
	{
		// Five factors multiply; with deltaTime 0.02 and all factors at 1, a moveStep of 32 shifts
		// the layer by 0.64 this frame.
		float scaledDeltaTime = deltaTime * dataSpeed * this.userSpeed * CCBackgroundSet.speed * CCBackgroundSet.speedMultiplier;

		for(int layerIndex = 0, layerCount = this.layers.Count; layerIndex < layerCount; ++layerIndex)
		{
			CCBackgroundLayer layer = this.layers[layerIndex];
			if (layer.first == null) continue;
			if (0 >= layer.sizeX) continue;

			float moveStep = layer.moveStep;
			// While the set overrides speed inside a level viewer, a weight of -1 leaves the layer
			// where it is and any other weight blends its step toward the viewer speed. That step
			// uses the unscaled deltaTime, so the speed factors above don't apply.
			if (LevelViewer.Self != null && CCBackgroundSet.Self != null && CCBackgroundSet.Self.overrideSpeed) {
				if (CCBackgroundSet.Self.overrideSpeed_Weight == -1) {
					moveStep = 0;
				} else {
					moveStep = Mathf.Lerp(moveStep, LevelViewer.Self.Speed, CCBackgroundSet.Self.overrideSpeed_Weight);
					// slide
					layer.x -= moveStep * deltaTime;
				}
			} else {
				// normal
				layer.x -= moveStep * scaledDeltaTime;
			}

			// 리핏을 하지 않으면 지나갔을때 다시 돌아가는 가상 처리
			if (null == layer.second)
			{
				// A lone tile jumps forward by half its adjusted width: sizeX 100 and wrapAdjust
				// 20 give halfX 40, so once x reaches -60 it becomes -20.
				float halfX = (layer.sizeX - layer.wrapAdjust)/ 2;
				if (layer.x <= -(halfX + layer.wrapAdjust)) layer.x += halfX;
			}
			else
			{
				while (-layer.sizeX >= layer.x) layer.x += layer.sizeX;
			}

			// 첫번째꺼에 위치를 적용시킨다.
			Transform t = layer.first.transform;
			// Only x is replaced; y and z keep the tile's own local values.
			Vector3 localPos = t.localPosition;
			localPos.x = layer.x;
			t.localPosition = localPos;

			// 두번째꺼에 위치를 적용시킨다.
			if (null != layer.second)
			{
				t = layer.second.transform;
				// The second tile sits one width to the right of the first and shares its y and z;
				// paired wrapping keeps x above -sizeX, e.g. -105 becomes -5 with sizeX 100,
				// placing the second tile at 95.
				localPos.x = layer.x + layer.sizeX;
				t.localPosition = localPos;
			}
		}
	}
}

/// <summary>
/// Serializable so layers and their tile references are edited and saved with the CCBackground
/// component.
/// </summary>
[Serializable]
public class CCBackgroundLayer
{
	public GameObject   first;
	public GameObject   second;

	/// <summary>
	/// Tile width, read from the first tile's BoxCollider by UpdateLayers.
	/// </summary>
	public float        sizeX;
	/// <summary>
	/// Scroll offset, decreasing as the layer advances; UpdateLayers and ResetScroll set it back to
	/// 0.
	/// </summary>
	public float        x;
	/// <summary>
	/// Used only when the layer has no second tile, to shrink the half-width wrap distance.
	/// </summary>
	public float        wrapAdjust;

	/// <summary>
	/// Distance per second before the speed factors; Reset overwrites this default for the layers
	/// it creates.
	/// </summary>
	public float        moveStep = 32;
}
