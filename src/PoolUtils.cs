using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pools for effects, units and other spawned objects, one pool per EPoolType. Despawned
/// objects are hidden and handed out again by the next Spawn of the same prefab; an object the
/// pool did not spawn is destroyed instead.
/// </summary>
public static class PoolUtils
{
	/// <summary>
	/// One pool: the objects out now, and the hidden ones waiting per prefab.
	/// </summary>
	public class Pool
	{
		public List<Transform> _spawned = new List<Transform>();
		internal Dictionary<GameObject, Stack<GameObject>> _despawned = new Dictionary<GameObject, Stack<GameObject>>();
		internal Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();
	}

	static Dictionary<EPoolType, Pool> _pools = new Dictionary<EPoolType, Pool>();

	public static Pool GetPool(EPoolType type)
	{
		Pool pool;
		if (!_pools.TryGetValue(type, out pool))
		{
			pool = new Pool();
			_pools[type] = pool;
		}
		return pool;
	}

	public static GameObject Spawn(string path, EPoolType type = EPoolType.Default)
	{
		return Spawn(Resources.Load(path) as GameObject, type);
	}

	public static GameObject Spawn(string path, Vector3 position, Quaternion rotation, EPoolType type = EPoolType.Default)
	{
		return Spawn(Resources.Load(path) as GameObject, position, rotation, type);
	}

	public static GameObject Spawn(GameObject prefab, EPoolType type = EPoolType.Default)
	{
		return prefab == null ? null : Spawn(prefab, prefab.transform.position, prefab.transform.rotation, type);
	}

	public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, EPoolType type = EPoolType.Default)
	{
		if (prefab == null)
		{
			return null;
		}
		Pool pool = GetPool(type);
		GameObject go = null;
		Stack<GameObject> stack;
		if (pool._despawned.TryGetValue(prefab, out stack))
		{
			// Hidden objects destroyed by a scene load are skipped.
			while (go == null && stack.Count > 0)
			{
				go = stack.Pop();
			}
		}
		if (go == null)
		{
			go = Object.Instantiate(prefab) as GameObject;
			pool._prefabOf[go] = prefab;
		}
		go.transform.position = position;
		go.transform.rotation = rotation;
		go.SetActive(true);
		pool._spawned.Add(go.transform);
		return go;
	}

	public static void Despawn(GameObject go, EPoolType type = EPoolType.Default)
	{
		if (go == null)
		{
			return;
		}
		Pool pool = GetPool(type);
		GameObject prefab;
		if (!pool._spawned.Remove(go.transform) || !pool._prefabOf.TryGetValue(go, out prefab))
		{
			Object.Destroy(go);
			return;
		}
		go.SetActive(false);
		Stack<GameObject> stack;
		if (!pool._despawned.TryGetValue(prefab, out stack))
		{
			stack = new Stack<GameObject>();
			pool._despawned[prefab] = stack;
		}
		stack.Push(go);
	}

	/// <summary>
	/// Despawns after the delay in seconds; GameRoot runs the wait.
	/// </summary>
	public static void Despawn(GameObject go, float delay, EPoolType type = EPoolType.Default)
	{
		if (delay <= 0f || GameRoot.Instance == null)
		{
			Despawn(go, type);
			return;
		}
		GameRoot.Instance.StartCoroutine(DespawnLater(go, delay, type));
	}

	static IEnumerator DespawnLater(GameObject go, float delay, EPoolType type)
	{
		yield return new WaitForSeconds(delay);
		Despawn(go, type);
	}
}
