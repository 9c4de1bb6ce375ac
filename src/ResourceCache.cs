/*
 * Keeps one static dictionary of loaded assets keyed by path, filled from Resources, from asset
 * bundles or from web downloads. The two Load overloads look in the dictionary before falling back
 * to Resources. SetBundle registers bundle sprites under the same path keys, so later Load calls
 * return them instead. Downloads run as coroutines on the singleton instance and store their
 * sprite under the URL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceCache : SoldeFen.SSingleton<ResourceCache> {
	
	static Dictionary<string, UnityEngine.Object> resourceCache = new Dictionary<string, UnityEngine.Object>();

	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		if(!resourceCache.ContainsKey(path))
		{
			// The result is stored even when Resources.Load finds nothing, so a later call for the
			// same path reuses that stored result.
			resourceCache[path] = Resources.Load<T>(path);
		}

		if(resourceCache.ContainsKey(path) == false)
		{
			Debug.LogWarning(path);
			return null;
		}
		
		return resourceCache[path] as T;
	}
	
	public static T Load<T>(string path, string name) where T : UnityEngine.Object
	{
		string key = string.Format("{0}/{1}", path, name);
		
		if(!resourceCache.ContainsKey(key))
		{
			// A miss loads every asset of type T in the folder at once and caches each one as
			// "path/name", so later names in the same folder hit the cache.
			T[] objs = Resources.LoadAll<T>(path);
			foreach(var obj in objs)
			{
				resourceCache[string.Format("{0}/{1}", path, obj.name)] = obj;
			}
		}
		
		if(resourceCache.ContainsKey(key) == false)
		{
			Debug.LogWarning(key);
			return null;
		}
		
		return resourceCache[key] as T;
	}

	public delegate void OnDownloadComplete(Sprite sprite);

	public static void DownloadSprite(string url, OnDownloadComplete callback)
	{
		// On a cache hit the callback runs at once, during this call; on a miss it runs later,
		// when the coroutine finishes.
		if(!resourceCache.ContainsKey (url)) {
			Instance.StartCoroutine (AsyncDownload(url, callback));
		} else {
			if(callback != null) {
				callback(resourceCache[url] as Sprite);
			} 
		}
	}

	/// <summary>
	/// Only sprites whose names contain "Real" or "Girl" are registered; for example "Girl_01" is
	/// stored as "Sprites/Girls/Girl01/Girl_01", with the folder part taken from the name with its
	/// underscores removed.
	/// </summary>
	public static void SetBundle(AssetBundle bundle)
	{
		string url;
		string name;
		
		var arr = bundle.LoadAllAssets(typeof(Sprite));
		for(int i=0, count=arr.Length;i<count;++i)
		{
			name = arr[i].name;
			Debug.Log(name);

			if(name.Contains("Real")) {
				url = string.Format("Sprites/Girls/Real/{0}", name);
				resourceCache[url] = arr[i] as Sprite;
			} else if(name.Contains("Girl")) {
				url = string.Format("Sprites/Girls/{0}/{1}", name.Replace("_",string.Empty), name);
				resourceCache[url] = arr[i] as Sprite;
			}
		}
	}
	
	private static IEnumerator AsyncDownload(string url, OnDownloadComplete callback){
		WWW www = new WWW (url);
		yield return www;
		
		// On error the callback gets null and nothing is cached, so a later request tries the
		// download again.
		if(!string.IsNullOrEmpty(www.error)) {
			www.Dispose ();
			if(callback != null) {
				callback(null);
			}
			yield break;
		}
		
		// Uses the whole texture with the pivot at its centre.
		var sprite = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f);
		if(resourceCache.ContainsKey (url)) {
			resourceCache[url] = sprite;
		} else {
			resourceCache.Add (url, sprite);
		}
		
		www.Dispose ();
		www = null;
		
		if(callback != null) {
			callback(sprite);
		}
	}
}
