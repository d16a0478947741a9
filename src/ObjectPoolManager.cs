using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out pooled copies of prefabs: one ObjectPool for each prefab, and each object goes back to
/// the pool it came from.
/// </summary>
public static class ObjectPoolManager {
	private static Dictionary<GameObject, ObjectPool> pools = new Dictionary<GameObject, ObjectPool>();
	private static Dictionary<GameObject, ObjectPool> origins = new Dictionary<GameObject, ObjectPool>();

	public static GameObject CreatePooled(GameObject prefab, Vector3 position, Quaternion rotation){
		ObjectPool pool;
		if(!pools.TryGetValue(prefab, out pool) || pool == null){
			pool = new GameObject(prefab.name + " Pool").AddComponent<ObjectPool>();
			pool.Prefab = prefab;
			pools[prefab] = pool;
		}
		GameObject go = pool.Instantiate(position, rotation);
		origins[go] = pool;
		return go;
	}

	/// <summary>
	/// An object that no pool handed out is destroyed instead.
	/// </summary>
	public static void DestroyPooled(GameObject obj){
		ObjectPool pool;
		if(origins.TryGetValue(obj, out pool) && pool != null){
			pool.Recycle(obj);
		}else{
			Object.Destroy(obj);
		}
	}
}
