using System.Collections.Generic;
using UnityEngine;

// Pool of reusable effect objects, on the object tagged "CacheManager".
public class CacheGOManager : MonoBehaviour
{
    private readonly Dictionary<string, Stack<GameObject>> cache = new Dictionary<string, Stack<GameObject>>();

    public void AddObjectToCache(GameObject go)
    {
        go.SetActive(false);
        string key = go.name.Replace("(Clone)", string.Empty);
        if (!cache.ContainsKey(key))
            cache[key] = new Stack<GameObject>();
        cache[key].Push(go);
    }

    // An object put back under this name, active again, or null when there is none.
    public GameObject GetGameObjectFromCache(string key)
    {
        Stack<GameObject> pool;
        while (cache.TryGetValue(key, out pool) && pool.Count > 0)
        {
            GameObject go = pool.Pop();
            if (go != null)
            {
                go.SetActive(true);
                return go;
            }
        }
        return null;
    }

    // The server reports a consumable's explosion: a BombManager plays it and holds the world's updates meanwhile.
    public void ExplosionEffect(List<object> pos, int id)
    {
        gameObject.AddComponent<BombManager>().SetServerResponce(id, pos);
    }
}
