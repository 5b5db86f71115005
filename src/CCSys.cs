using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// System for CC games. Use it as a container of all object pools.
/// </summary>
public static class CCSys
{
    public static bool traceNewAllocations = false;
	public static string prefabBasePath = "Poolables/";
	
	/// <summary>
	/// Keyed by prefab name; AddPool and DestroyPool lowercase the key but FindPool and Spawn do
	/// not, so callers should pass lowercase names.
	/// </summary>
	public static Dictionary<string, CCPool> pools = new Dictionary<string, CCPool>();
	private static int depthIter = 0;
	public static bool warmingUp = false;
	
	/// <summary>
	/// Find a CCPool with a name.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	public static CCPool FindPool( string prefabName )
	{
	    CCPool pool;
	
	    if( pools.TryGetValue( prefabName, out pool ) )
	        return pool;
	    return null;
	}
	
	/// <summary>
	/// Check if a prefab is registered.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	public static bool IsPoolRegistered( string prefabName )
	{
	    return ( FindPool( prefabName ) != null );
	}
	
	/// <summary>
	/// Resever a pool.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <param name="preallocationCount"></param>
	public static void ReservePool( string prefabName, int preallocationCount, bool noTraceNewAlloc = false )
	{
        // Tracing is suppressed only for this call and restored afterwards.
        bool oldValueTraceNewAlloc = traceNewAllocations;
        if (noTraceNewAlloc) {
            traceNewAllocations = false;
        }

	    CCPool pool = FindPool( prefabName );
	
	    if( pool != null )
	    {
	        // Only grows a pool; a smaller count never shrinks one.
	        if( preallocationCount > pool.all.Count )
	            pool.PreAllocate( preallocationCount-pool.all.Count );
	    }
	    else
	    {
	        AddPool( prefabName, preallocationCount, preallocationCount );
	    }

        if (noTraceNewAlloc) {
            traceNewAllocations = oldValueTraceNewAlloc;
        }
	}
	
	/// <summary>
	/// Add a pool to the system.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <param name="initialCapacity"></param>
	/// <param name="preallocationCount"></param>
	/// <returns></returns>
	public static CCPool AddPool( string prefabName, int initialCapacity, int preallocationCount )
	{
       	prefabName = prefabName.ToLower();

		// Looked up before the cache check, so the record can be null when the model name has no
		// resource entry.
		CCResourceRecord resource = CCResourceDB.GetRecordByModelName(prefabName);
		
	    CCPool pool = null;
	
	    if( pools.TryGetValue( prefabName, out pool ) )
	        return pool;
	
	    GameObject prefab = Resources.Load(string.Format("{0}{1}", prefabBasePath, prefabName), typeof(GameObject)) as GameObject;
	
	    if( prefab == null )
	    {
	        CCDebug.LogError( string.Format( "Cannot add an object pool(prefab '{0}' is missing)", prefabName ) );
	        return null;
	    }
		else
		{
			CCPoolable pool_unit = prefab.GetComponent<CCPoolable>();
			if(null == pool_unit)
			{
				// Adding CCPoolable to the loaded prefab lets every pooled instance find its pool
				// through that component.
				prefab.AddComponent<CCPoolable>();
			}
		}
	
	    // Capacity is raised to at least the preallocation count so preallocation does not
	    // overflow it.
	    if( preallocationCount > 0 && preallocationCount > initialCapacity )
	        initialCapacity = preallocationCount;
	    pool = new CCPool( resource, prefab, initialCapacity );
	
	    if( preallocationCount > 0 )
	        pool.PreAllocate( preallocationCount );
	    // Registered only after a successful load, so a missing prefab is retried on the next
	    // call.
	    pools.Add( prefabName, pool );
	
	    return pool;
	}
	
	/// <summary>
	/// Destroy a pool.
	/// </summary>
	/// <param name="prefabName"></param>
	public static void DestroyPool( string prefabName )
	{
		prefabName = prefabName.ToLower();

	    CCPool pool = null;
	
	    if( pools.TryGetValue( prefabName, out pool ) )
	    {
	        pool.DestroyAll();
	        pools.Remove( prefabName );
	    }
	}
	
	/// <summary>
	/// Destroy all pools.
	/// </summary>
	public static void DestroyPools()
	{
	    foreach( KeyValuePair<string, CCPool> pair in pools )
	        pair.Value.DestroyAll();
	    pools.Clear();
	}
	
	/// <summary>
	/// Spawn a poolable instance with specific component.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	public static T Spawn<T>( string prefabName ) where T : Component
	{
	    return Spawn<T>( prefabName, Vector3.zero, Quaternion.identity, null );
	}
	
	/// <summary>
	/// Spawn a poolable instance with specific component and position.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="prefabName"></param>
	/// <param name="position"></param>
	/// <returns></returns>
	public static T Spawn<T>( string prefabName, Vector3 position ) where T : Component
	{
	    return Spawn<T>( prefabName, position, Quaternion.identity, null );
	}

	/// <summary>
	/// Spawn a poolable instance with specific component, position, rotation and private unspawn function.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="prefabName"></param>
	/// <param name="position"></param>
	/// <param name="rotation"></param>
	/// <param name="privateUnspawnFunc"></param>
	/// <returns></returns>
	public static T Spawn<T>( string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> privateUnspawnFunc ) where T : Component
	{
	    GameObject gameObject = Spawn( prefabName, position, rotation, privateUnspawnFunc );
	    return gameObject != null ? gameObject.GetComponent<T>() : null;
	}
	
	/// <summary>
	/// Spawn a poolable instance.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	public static GameObject Spawn( string prefabName )
	{
	    return Spawn( prefabName, Vector3.zero, Quaternion.identity, null );
	}
	
	/// <summary>
	/// Spawn a poolable instance with given position.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <param name="position"></param>
	/// <returns></returns>
	public static GameObject Spawn( string prefabName, Vector3 position )
	{
	    return Spawn( prefabName, position, Quaternion.identity, null );
	}
	
	/// <summary>
	/// Spawn a poolable instance with given position, rotation and private unspawn function.
	/// </summary>
	/// <param name="prefabName"></param>
	/// <param name="position"></param>
	/// <param name="rotation"></param>
	/// <param name="privateUnspawnFunc"></param>
	/// <returns></returns>
	public static GameObject Spawn( string prefabName, Vector3 position, Quaternion rotation, Action<GameObject> privateUnspawnFunc )
	{
	    CCPool pool = null;
	
	    if( !pools.TryGetValue( prefabName, out pool ) )
	        pool = AddPool( prefabName, 16, 1 );
	
	    if( pool != null )
	    {
			CCResourceRecord resrc = pool.resource;
			if(null != resrc)
			{
				// Depth comes from the resource record, plus a rotating 0.00 to 0.99 offset so
				// objects spawned in a row do not share the same z.
				position.z = resrc.z;
				position.z += depthIter * 0.01f;
				depthIter = (depthIter + 1) % 100;

           if( resrc.centerPivot ){
		            // Shifts by half the image width in 32-unit cells: imageSizeX 2 moves x right
		            // by 32.
		            position.x += resrc.imageSizeX * 32f * 0.5f;
           }
			}

	        GameObject obj = pool.Spawn( position, rotation, privateUnspawnFunc, false );

			// Throws if the pool could not create an instance, since obj is used without a null
			// check.
			var skeleton = obj.GetComponent<tk2dSpineSkeleton>();
			// HACK: 스켈레톤이 flipY인 경우 시작 위치 재조정
			if( null != skeleton && skeleton.flipY )
			{
				var position_ = obj.transform.localPosition;
				position_.y += skeleton.yAdjustForFlipY;
				obj.transform.localPosition = position_;
			}
	        return obj;
	    }
	
	    return null;
	}
	
	/// <summary>
	/// Unspawn an object. Same function in GameObject with CCPoolable component.
	/// </summary>
	/// <param name="go"></param>
	public static void Unspawn( GameObject go )
	{
	    CCPoolable pooled = go.GetComponent<CCPoolable>();
	    // Throws if go has no CCPoolable or it has no pool; check IsPoolable first when unsure.
	    pooled.pool.Unspawn( go );
	}
	
	/// <summary>
	/// Returns is poolable.
	/// </summary>
	/// <param name="go"></param>
	/// <returns></returns>
	public static bool IsPoolable( GameObject go )
	{
	    return go != null && go.GetComponent<CCPoolable>() != null;
	}
	
	/// <summary>
	/// Pre-spawn all of pool items.
	/// </summary>
	public static void WarmUpBegin()
	{
		// Activates idle instances with pooling and collisions disabled; WarmUpEnd must follow to
		// deactivate them and re-enable both.
		CCSys.warmingUp = true;
		
		foreach(KeyValuePair<string, CCPool> pool in pools)
		{
			CCPool p = pool.Value;
			
			foreach(GameObject go in p.available)
			{
				go.SetActive(true);
				
				CCPoolable poolable = go.GetComponent<CCPoolable>();
				if(null != poolable) poolable.enabled = false;
				
				Collider collider = go.GetComponent<Collider>();
				if(null != collider) collider.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Undo work of the WarmUp function.
	/// </summary>
	public static void WarmUpEnd()
	{
		CCSys.warmingUp = false;
		
		foreach(KeyValuePair<string, CCPool> pool in pools)
		{
			CCPool p = pool.Value;
			
			foreach(GameObject go in p.available)
			{
				go.SetActive(false);
				
				CCPoolable poolable = go.GetComponent<CCPoolable>();
				if(null != poolable) poolable.enabled = true;
				
				Collider collider = go.GetComponent<Collider>();
				if(null != collider) collider.enabled = true;
			}
		}
	}
}
