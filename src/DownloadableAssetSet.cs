/*
 * Holds assets, including nested asset sets, and resolves slash-separated paths through them
 * case-insensitively.
 */
using UnityEngine;
using System;

public class DownloadableAssetSet : ScriptableObject
{
    public UnityEngine.Object[] assets;

    public UnityEngine.Object Get(string path) 
    {
        if(assets != null)
        {
            path = path.ToLower();

            string next_path = string.Empty;
            // Only the first segment is matched at this level; "shapes/shapeset" looks for an
            // asset named "shapes" and asks it for "shapeset".
            int i = path.IndexOf('/');
            if(-1 != i)
            {
                next_path = path.Substring(i + 1);
                path = path.Substring(0, i);
            }
            
            if(0 < next_path.Length)
            {
                for(int i_asset = 0, num = assets.Length; i_asset < num; ++i_asset)
                {
                    UnityEngine.Object asset = assets[i_asset];

                    if(asset.name.ToLower() == path)
                    {
                        // The first asset whose name matches decides the result, so a path that
                        // continues past a non-set asset yields null without searching later
                        // assets.
                        if(asset is DownloadableAssetSet)
                        {
                            return ((DownloadableAssetSet)asset).Get(next_path);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            else
            {
                for(int i_asset = 0, num = assets.Length; i_asset < num; ++i_asset)
                {
                    UnityEngine.Object asset = assets[i_asset];
                    
                    if(asset.name.ToLower() == path)
                    {
						return asset;
                    }
                }
            }
        }

        return null;
    }

	public T Get<T>(string path) where T : UnityEngine.Object
	{
		// Returns null both when nothing matches and when the found asset is not a T.
		return Get(path) as T;
	}
    
}
