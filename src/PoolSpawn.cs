/*
 * Pools objects by PoolType. PoolSpawn holds inspector-set MPool entries and finds the first entry
 * matching a requested type. An MPool reuses the first inactive object it created, or instantiates
 * a new one from its prefab, and DeSpawn only deactivates the object. Spawned objects are parented
 * under a ParentPool object created in Start, so Spawn relies on that Start having run.
 */
using System.Collections.Generic;
using UnityEngine;

public enum PoolType
{
    Bird,
    EfDie,
    Bone,
    efBloodBone
}
[System.Serializable]
public class MPool
{
    public PoolType type;
    public GameObject prefabs;

    List<GameObject> gameObjects = new List<GameObject>();


    public GameObject Spawn()
    {
        // The search is linear over every object this pool has created, and the list only grows.
        GameObject result = getInactiveGameObject();
        if (result != null)
        {
            // Reactivating a reused object runs its OnEnable, which is how birds and hide timers
            // reset for each use.
            result.SetActive(true);
            return result;
        }
        else
        {
            result = GameObject.Instantiate(prefabs, Vector3.zero, Quaternion.identity);
            // Adding the new instance to the list lets later calls reuse it after it is
            // deactivated.
            gameObjects.Add(result);
            return result;
        }
    }
    public GameObject getInactiveGameObject()
    {
        foreach (GameObject item in gameObjects)
        {
            if (item.activeInHierarchy == false)
            {
                return item;
            }
        }
        return null;
    }
    public void DeSpawn(GameObject g)
    {
        // Deactivates whatever object it is given; membership in this pool is not checked.
        g.SetActive(false);
    }
}
public class PoolSpawn : MonoBehaviour
{
    public List<MPool> pools;
    public static PoolSpawn Instance;
    private GameObject parent;
    private void Awake()
    {
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        parent = Instantiate(new GameObject());
        parent.name = "ParentPool";
        parent.transform.position = Vector3.zero;
    }
    public GameObject Spawn(PoolType type)
    {
        MPool pool = getPool(type);
        GameObject result = null;
        if (pool != null)
        {
            result = pool.Spawn();
        }
        else
        {
            // A type with no entry in pools throws instead of returning null.
            throw new System.Exception("Pool not exist!");
        }
        result.transform.parent = parent.transform;
        return result;
    }

    public void DeSpawn(PoolType type, GameObject g)
    {
        MPool pool = getPool(type);
        if (pool != null)
        {
            pool.DeSpawn(g);
        }
        else
        {
            throw new System.Exception("Pool not exist!");
        }
    }

    MPool getPool(PoolType type)
    {
        foreach (MPool item in pools)
        {
            // If two entries share a type, the first one in the list is used.
            if (item.type == type)
            {
                return item;
            }
        }
        return null;
    }
}
/// <summary>
/// Lets any component despawn its own object, or spawn a pooled object at a position, through the
/// shared PoolSpawn.
/// </summary>
public static class PoolSpawnExtension
{
    public static void DeSpawn(this MonoBehaviour component, PoolType type)
    {
        PoolSpawn.Instance.DeSpawn(type, component.gameObject);
    }
    public static void Spawn(this MonoBehaviour component, PoolType type, Vector3 startpos)
    {
        GameObject gp = PoolSpawn.Instance.Spawn(type);
        gp.transform.position = startpos;
    }
}
