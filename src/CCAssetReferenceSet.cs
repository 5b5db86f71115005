/*
 * Looks up Unity objects by name from an inspector-filled list. The list belongs to whichever
 * instance awoke last, and static methods read it. A null or empty name yields null.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[AddComponentMenu("CandyCoaster/Asset/AssetReferenceSet")]
public class CCAssetReferenceSet : MonoBehaviour
{
	[Serializable]
	public class Asset {
		public string name;
		public Object asset;
	}

	public Asset[] assets;
	
	private static CCAssetReferenceSet instance;
	
	void Awake() {
		instance = this;	
	}
	
	void OnDestroy() {
		instance = null;
	}
	
	public static bool Contains(string assetName) {
		return TryGetAsset(assetName) != null;
	}
	
	public static Object GetAsset(string assetName) {
		return TryGetAsset(assetName);
	}

	public static Object TryGetAsset(string assetName) {
		Object ret = null;
		if (!string.IsNullOrEmpty(assetName)) {
			// Only the query is lowercased, so a stored name matches only if it is already
			// lowercase.
			assetName = assetName.ToLower();
			for (int i=0 ; i<instance.assets.Length ; i++) {
				Asset asset = instance.assets[i];
				if (assetName == asset.name) {
					ret = asset.asset;
					break;
				}
			}
		}
		return ret;
	}
}
