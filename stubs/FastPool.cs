// Replacement for the FastPool asset, written from its callers: one pool a prefab; an object given
// back is deactivated, taken out of its parent and handed out again before a new one is made.
using System.Collections.Generic;
using UnityEngine;

public class FastPool
{
	readonly GameObject prefab;
	readonly Stack<GameObject> free = new Stack<GameObject>();

	public FastPool(GameObject prefab) { this.prefab = prefab; }

	/// <summary>
	/// An object of the pool, active under parent, posed as the prefab is.
	/// </summary>
	public T FastInstantiate<T>(Transform parent) where T : Component
	{
		GameObject go;
		if (free.Count > 0) {
			go = free.Pop();
			go.transform.SetParent(parent, false);
			go.transform.CopyPose(prefab.transform);
		} else {
			go = Object.Instantiate(prefab, parent);
		}
		go.SetActive(true);
		return go.GetComponent<T>();
	}

	public void FastDestroy(Component component) { FastDestroy(component.gameObject); }

	public void FastDestroy(GameObject go)
	{
		go.SetActive(false);
		go.transform.SetParent(null, false);
		free.Push(go);
	}
}

public static class FastPoolManager
{
	static readonly Dictionary<GameObject, FastPool> pools = new Dictionary<GameObject, FastPool>();

	public static FastPool GetPool(Component prefab) { return GetPool(prefab.gameObject); }

	public static FastPool GetPool(GameObject prefab)
	{
		if (!pools.ContainsKey(prefab))
			pools[prefab] = new FastPool(prefab);
		return pools[prefab];
	}
}
