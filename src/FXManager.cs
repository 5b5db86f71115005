/*
 * Spawns effects by name through CCSys, tracks them, and each frame unspawns those that have
 * deactivated themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public class FXManager : MonoBehaviour
{
    public static FXManager Instance;
    List<GameObject> mFXs;

    private void Awake()
    {
        Instance = this;
        mFXs = new List<GameObject>();
    }

    private void Update()
    {
        // Walking backward lets RemoveAt drop entries without skipping the next one; destroyed
        // objects are only removed from the list.
        for (int i = mFXs.Count - 1; i >= 0; --i)
        {
            GameObject fx = mFXs[i];
            if (fx == null)
            {
                mFXs.RemoveAt(i);
            }
            else if (!mFXs[i].activeSelf)
            {
                CCSys.Unspawn(fx);
                mFXs.RemoveAt(i);
            }
        }
    }

    public FX Play(string name, Vector3 position, bool loop = false)
    {
        GameObject go = CCSys.Spawn(name, position);
        FX fx = go.GetComponent<FX>();
        fx.Play(position, loop);
        mFXs.Add(go);
        return fx;
    }

}
