/*
 * Recycles copies of Resources prefabs, keyed by their load path. instantiate pops the last pooled
 * copy, reactivates it and calls similiInit on the IPoolable scripts of its root object; when none
 * is left, create loads and copies the prefab, records its path, and init runs instead. pool()
 * cleans the object's Puppet, deactivates it and pushes it back under that path. preload makes and
 * inits one copy and pools it at once, so the next instantiate of that name takes the similiInit
 * branch.
 */
using System.Collections.Generic;
using UnityEngine;

// Object pools by prefab name: instantiate() reuses a pooled copy (similiInit) or makes a new one
// from Resources.Load(name) (init); pool() deactivates the object and gives it back to its pool.
public class Pooled : MonoBehaviour
{
    public bool pooled;
    internal string poolName;

    /// <summary>
    /// Stacks of free copies: pool() appends, and instantiate takes from the end.
    /// </summary>
    private static Dictionary<string, List<Pooled>> pools = new Dictionary<string, List<Pooled>>();

    public static GameObject instantiate(string name)
    {
        List<Pooled> free = getPool(name);
        while (free.Count > 0)
        {
            Pooled p = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
            // Copies destroyed while pooled compare equal to null under Unity's object equality,
            // and are simply discarded from the stack.
            if (p != null && p.pooled)
            {
                p.pooled = false;
                p.gameObject.SetActive(true);
                foreach (IPoolable ip in poolables(p.gameObject))
                {
                    ip.similiInit();
                }
                return p.gameObject;
            }
        }
        GameObject go = create(name);
        if (go == null)
        {
            return null;
        }
        foreach (IPoolable ip in poolables(go))
        {
            ip.init();
        }
        return go;
    }

    public static GameObject instantiate(string name, Vector3 pos)
    {
        GameObject go = instantiate(name);
        if (go != null)
        {
            go.transform.position = pos;
        }
        return go;
    }

    public static void preload(string name)
    {
        GameObject go = create(name);
        if (go == null)
        {
            return;
        }
        foreach (IPoolable ip in poolables(go))
        {
            ip.init();
        }
        go.GetComponent<Pooled>().pool();
    }

    public void pool()
    {
        // Pooling an object twice returns here, so it is never listed twice and handed to two
        // callers.
        if (pooled)
        {
            return;
        }
        pooled = true;
        Puppet pup = GetComponent<Puppet>();
        if (pup != null)
        {
            pup.clean();
        }
        gameObject.SetActive(false);
        // poolName is set only in create, so an object whose Pooled came some other way is just
        // hidden and never reused.
        if (poolName != null)
        {
            getPool(poolName).Add(this);
        }
    }

    private static GameObject create(string name)
    {
        GameObject prefab = Resources.Load(name) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Pooled: no prefab " + name);
            return null;
        }
        GameObject go = (GameObject)Object.Instantiate(prefab);
        Pooled p = go.GetComponent<Pooled>();
        if (p == null)
        {
            p = go.AddComponent<Pooled>();
        }
        p.poolName = name;
        p.pooled = false;
        return go;
    }

    private static List<Pooled> getPool(string name)
    {
        List<Pooled> l;
        if (!pools.TryGetValue(name, out l))
        {
            pools[name] = l = new List<Pooled>();
        }
        return l;
    }

    private static List<IPoolable> poolables(GameObject go)
    {
        List<IPoolable> l = new List<IPoolable>();
        foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>())
        {
            if (m is IPoolable)
            {
                l.Add((IPoolable)m);
            }
        }
        return l;
    }
}
