// Stand-in for the PoolManager asset: a SpawnPool component registers under its poolName; Spawn reuses a despawned instance of the prefab or instantiates one, Despawn deactivates.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PoolManager
{
    public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

public class SpawnPool : MonoBehaviour
{
    public string poolName;
    public List<Transform> prefabs = new List<Transform>();
    readonly List<KeyValuePair<Transform, Transform>> spawned = new List<KeyValuePair<Transform, Transform>>();

    void Awake()
    {
        PoolManager.Pools[string.IsNullOrEmpty(poolName) ? name : poolName] = this;
    }

    void OnDestroy()
    {
        string key = string.IsNullOrEmpty(poolName) ? name : poolName;
        if (PoolManager.Pools.TryGetValue(key, out SpawnPool pool) && pool == this)
        {
            PoolManager.Pools.Remove(key);
        }
    }

    public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        spawned.RemoveAll(e => e.Value == null);
        Transform instance = spawned.Find(e => e.Key == prefab && !e.Value.gameObject.activeSelf).Value;
        if (instance == null)
        {
            instance = Instantiate(prefab, pos, rot, transform);
            spawned.Add(new KeyValuePair<Transform, Transform>(prefab, instance));
        }
        instance.position = pos;
        instance.rotation = rot;
        instance.gameObject.SetActive(true);
        return instance;
    }

    public void Despawn(Transform instance)
    {
        // This only deactivates the object, and it accepts any transform whether or not this pool
        // spawned it. The PoolManager asset also notifies the instance that it was despawned and
        // checks that the instance belongs to the pool.
        instance.gameObject.SetActive(false);
    }

    public void Despawn(Transform instance, float seconds)
    {
        StartCoroutine(DespawnLater(instance, seconds));
    }

    IEnumerator DespawnLater(Transform instance, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (instance != null)
        {
            Despawn(instance);
        }
    }

    public void DespawnAll()
    {
        foreach (var e in spawned)
        {
            if (e.Value != null)
            {
                Despawn(e.Value);
            }
        }
    }
}
