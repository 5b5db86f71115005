/*
 * Pools instances of one prefab. Spawn reuses the most recently returned instance or instantiates
 * a new one, and Unspawn deactivates an instance and puts it back. all holds every instance
 * created and available holds the returned ones, so their difference is the active count. Each
 * instance's CCPoolable receives the pool and resource, Init once on creation, and Spawn and
 * Unspawn hooks on each use, except during PreAllocate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public class CCPool
{
	public GameObject			usedPrefab;		//	생성에 사용된 원래 프리팹.
	
	public List<GameObject>		available;		//	사용 가능한 상태 목록.
	public List<GameObject>		all;		//	생성된 전체 목록.
	
	public CCResourceRecord		resource;
	private bool				inPreallocating;
	
	public CCPool(CCResourceRecord resource, GameObject prefab, int initialCapacity) {
		this.resource = resource;
		
		usedPrefab = prefab;
		available = (initialCapacity > 0) ? new List<GameObject>(initialCapacity) : new List<GameObject>();
		all		  = (initialCapacity > 0) ? new List<GameObject>(initialCapacity) : new List<GameObject>();
	}
	
	public GameObject prefab {
		get { return this.usedPrefab; }
	}
	
	public int numActives {
		get { return all.Count - available.Count; }
	}
	
	public int numAvailables {
		get { return available.Count; }
	}
	
	public int numAllocateds{
		get { return all.Count; }
	}

	public void PreAllocate(int count) {
		if (count <= 0) return;

		// All are spawned before any is returned, so once available runs dry new instances are
		// created, and the pool ends with at least count instances.
		GameObject[] objects = new GameObject[count];

		// Suppresses hooks and unspawn callbacks for warm-up instances; Init still runs on
		// creation.
		inPreallocating = true;
		for(int i = 0; i < count; ++i)
		{
			objects[i] = this.Spawn(Vector3.zero, Quaternion.identity, null, true);
		}
		
		for(int i = 0; i < count; ++i)
		{
			this.Unspawn(objects[i]);
		}
		objects = null;
		inPreallocating = false;
	}

	public GameObject Spawn(Vector3 position, Quaternion rotation, Action<GameObject> privateUnspawnFunc, bool prealloc = false) {
		bool isNewlyAllocated = false;
		
		GameObject go;
		if (available.Count == 0) {
			go = (GameObject)GameObject.Instantiate(prefab, position, rotation);
			go.name = prefab.name;
			// Pooled objects survive scene loads, so they stay valid for reuse.
			GameObject.DontDestroyOnLoad(go);
			all.Add(go);

			isNewlyAllocated = true;

			if ( CCSys.traceNewAllocations)
			{
				Debug.LogWarning(string.Format("warning: allocate new object '{0}' (count:{1})", prefab.name, all.Count));
			}
		} else {
			int lastIndex = available.Count - 1;
			
			// Taking from the end reuses the latest returned instance and avoids shifting the
			// list.
			go = available[lastIndex];
			available.RemoveAt(lastIndex);
		}
		
		// 풀링 항목 컴포넌트
		CCPoolable poolable = go.GetComponent<CCPoolable>();
		// The prefab must carry a CCPoolable, since this component is used without a null check.
		poolable.pool	= this;
		poolable.resource = resource;
		
		SetObjectActive(go, true);

		// Init runs once per instance, after activation and before positioning.
		if ( isNewlyAllocated == true ) poolable.Init();
		
		// Transform
		Transform transform = go.transform;
		transform.position	= position;
		transform.rotation	= rotation;

		if (false == inPreallocating) {
			poolable.Spawn();
			// Stored per spawn and cleared once it fires, so each spawn's callback runs at most
			// once.
			poolable.privateUnspawnFunc = privateUnspawnFunc;
		}
		return go;
	}

	public bool Unspawn(GameObject go) {
		// A repeated Unspawn of the same object returns false and runs no hooks.
		if (available.Contains(go) == false)
		{
			CCPoolable poolable = go.GetComponent<CCPoolable>();

			if (false == inPreallocating)
			{
				if ( poolable.privateUnspawnFunc != null )
				{
					poolable.privateUnspawnFunc(go);
					poolable.privateUnspawnFunc = null;
				}
				poolable.Unspawn();
			}

			available.Add(go);
			SetObjectActive(go, false);
			
			return true;
		}
		return false;
	}

	public void UnspawnAll()
	{
		for (int i=0,max=all.Count; i<max; ++i) {
			GameObject go = all[i];
			// Inactive instances are skipped.
			if (go.activeSelf)
				Unspawn(go);
		}
	}

	public void DestroyAll() {
		for(int i = 0, cnt = all.Count; i < cnt; ++i) {
			MonoBehaviour.DestroyImmediate(all[i]);
		}
		
		all.Clear();
		available.Clear();
	}

	public void Clear() {
		// Returns active instances, then forgets every instance without destroying any.
		this.UnspawnAll();

		available.Clear();
		all.Clear();
	}

	public void ForEach(Action<GameObject> action, bool activeOnly) {
		// Iterates from the newest instance to the oldest.
		for (int i=all.Count-1; i>=0; --i) {
			GameObject go = all[i];
			if (activeOnly == false || go.activeSelf == true)
				action(go);
		}
	}
		
	private void SetObjectActive(GameObject go, bool active) {
		go.SetActive(active);
	}
}

[AddComponentMenu("CandyCoaster/Core/Poolable")]
public class CCPoolable : MonoBehaviour
{
	public CCPool pool;
	public Action<GameObject> privateUnspawnFunc;

	public CCResourceRecord resource;

	public virtual void Init() {}
	public virtual void Spawn() {}
	public virtual void Unspawn() {}
}
