/*
 * Pools prefab instances. Spawn finds the cache whose prefab matches, then moves, activates and
 * returns that cache's next object and marks it active in the table. Destroy deactivates any
 * object recorded in that table and truly destroys anything else. Awake sets the static instance,
 * initializes every cache and sizes the table to the sum of cache sizes, so it must run before
 * either call. Without an instance, both calls fall back to plain Instantiate and Destroy.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Spawner : MonoBehaviour
{
    [NonSerialized]
    public static Spawner spawner;

    public ObjectCache[] caches;

    public Hashtable activeCachedObjects;

    public virtual void Awake()
    {
        spawner = this;

        int cachedObjectsNum = 0;

        for (int i = 0; i < caches.Length; i++)
        {
            caches[i].Initialize();

            cachedObjectsNum += caches[i].cacheSize;
        }

        activeCachedObjects = new Hashtable(cachedObjectsNum);
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        ObjectCache cache = null;

        if (spawner)
        {
            for (var i = 0; i < spawner.caches.Length; i++)
            {
                // If several caches hold the same prefab, the last one in the array is used.
                if (spawner.caches[i].prefab == prefab) cache = spawner.caches[i];
            }
        }

        if (cache == null)
        {
            return Instantiate(prefab, position, rotation) as GameObject;
        }

        GameObject cachedObject = cache.GetNextObjectInCache();

        cachedObject.transform.position = position;
        cachedObject.transform.rotation = rotation;
        cachedObject.SetActiveRecursively(true);

        spawner.activeCachedObjects[cachedObject] = true;

        return cachedObject;
    }

    public static void Destroy(GameObject objectToDestroy)
    {
        if (spawner && spawner.activeCachedObjects.ContainsKey(objectToDestroy))
        {
            objectToDestroy.SetActiveRecursively(false);

            spawner.activeCachedObjects[objectToDestroy] = false;
        }
        else
        {
            UnityEngine.Object.Destroy(objectToDestroy);
        }
    }
}
