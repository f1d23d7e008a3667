/*
 * Pools inactive GameObject instances per asset name so they can be handed out and returned
 * instead of created on demand. Initialize must run first to create the dictionary. Load then
 * fills one entry per name with a set number of disabled clones, plus one extra disabled copy kept
 * as PureObj. InitialObject activates the first free clone and ReleaseObject deactivates it again;
 * both find the entry by GameObject name, which is why every clone is renamed to the source name.
 * Clear destroys everything and nulls the dictionary, while the static timing fields accumulate
 * time spent in Load.
 */
using System.Collections.Generic;
using UnityEngine;

public class B1ResourceCacheManager
{
    public static string CLONE = "(Clone)";

    /// <summary>
    /// One pooled asset: the clones handed out by InitialObject, plus a separate inactive copy
    /// returned only by PureObject.
    /// </summary>
    internal class CachePersistant
    {
        public bool IsPersistant;
        public GameObject PureObj;
        public List<GameObject> Obj;

        public CachePersistant()
        {

        }
    };

    Dictionary<string, CachePersistant> ResourceCache;
    /// <summary>
    /// Load adds timeCachEnd - timeCachStart into timeCachAccum right after the asset fetch, and
    /// again when a -1-count load finishes. The first addition uses whatever timeCachStart held on
    /// entry.
    /// </summary>
    static public float timeCachAccum = 0.0f;
    static public float timeCachStart = 0.0f;
    static public float timeCachEnd = 0.0f;

    /// <summary>
    /// Maps a path enum to its prefab folder path; any value not listed returns an empty string.
    /// </summary>
    string getPrefabPath(B1Enums.RESOURCEPATH otd)
    {
        string path = string.Empty;

        switch (otd)
        {
            case B1Enums.RESOURCEPATH.PATH_PLAYER:
                path = "Prefab/PC/Object/";
                break;
            case B1Enums.RESOURCEPATH.PATH_BULLET_PLAYER:
                path = "Prefab/Bullet/PC/";
                break;
            case B1Enums.RESOURCEPATH.PATH_NPC:
                path = "Prefab/NPC/Object/";
                break;
            case B1Enums.RESOURCEPATH.PATH_BULLET_NPC:
                path = "Prefab/Bullet/NPC/";
                break;
            case B1Enums.RESOURCEPATH.PATH_ITEM:
                path = "Prefab/Item/";
                break;
            case B1Enums.RESOURCEPATH.PATH_OBSTACLE:
                path = "Prefab/Obstacle/Object/";
                break;
            case B1Enums.RESOURCEPATH.PATH_EFFECT:
                path = "Prefab/Effect/";
                break;
            case B1Enums.RESOURCEPATH.PATH_SKILL:
                path = "Prefab/Skill/";
                break;
			case B1Enums.RESOURCEPATH.PATH_LEVEL:
                path = "Prefab/NPC/Object/level/";
                break;
			case B1Enums.RESOURCEPATH.PATH_NPC_MOVE:
                path = "Prefab/NPC/Move/";
                break;
        }
        return path;
    }

    /// <summary>
    /// 로딩해서 캐싱. 
    /// </summary>
    public bool Load(string ObjectName, B1Enums.RESOURCEPATH resPath, bool IsPersistant = false, int ObjectCount = -1)
    {
        // A null or empty name, or one already cached, returns false without loading, so a second
        // Load of the same name adds no clones.
        if (!string.IsNullOrEmpty(ObjectName) && ResourceCache.ContainsKey(ObjectName) == false)
        {
            GameObject originalObj = B1AssetBundleManager.Instance.GetObject(resPath, ObjectName, typeof(GameObject)) as GameObject;
            
            timeCachEnd = Time.realtimeSinceStartup;
            timeCachAccum += timeCachEnd - timeCachStart;

            if (originalObj == null)
            {
                return false;
            }
            timeCachStart = Time.realtimeSinceStartup;

            // The entry is added before the count is checked. If the count ends up 0 or less, it
            // is removed again before returning false.
            ResourceCache[ObjectName] = new CachePersistant();
            // -1 means the prefab sets the count: its B1Object's GetObjectCount(60), or one clone
            // if the prefab has no B1Object. For example, a B1Object reporting 3 gives three
            // pooled clones plus the PureObj copy.
            if (ObjectCount == -1)
            {
                B1Object obj = originalObj.GetSafeComponent<B1Object>();

                ObjectCount = (obj == null) ? 1 : obj.GetObjectCount(60);
                if (ObjectCount > 0)
                {
                    ResourceCache[ObjectName].IsPersistant = IsPersistant;
                    ResourceCache[ObjectName].Obj = new List<GameObject>(ObjectCount);
                    float time = 0;
                    for (int i = 0; i < ObjectCount; i++)
                    {
                        time = Time.realtimeSinceStartup;
                        GameObject newObj = Object.Instantiate(originalObj);
                        // Instantiate appends "(Clone)" to the name. Restoring the source name
                        // lets ReleaseObject and PureObject(GameObject) find this entry by the
                        // object's name.
                        newObj.name = originalObj.name;
                        newObj.SetActive(false);
                        ResourceCache[ObjectName].Obj.Add(newObj);
                    }
                    // caching animation clip
                    if (obj != null)
                        ResourceCache[ObjectName].Obj[0].GetSafeComponent<B1Object>().Cache();

                    // The PureObj copy is made after the pool and left inactive; InitialObject
                    // never returns it because it is not in Obj.
                    time = Time.realtimeSinceStartup;
                    GameObject newPureObj = Object.Instantiate(originalObj);
                    newPureObj.name = originalObj.name;
                    ResourceCache[ObjectName].PureObj = newPureObj;
                    ResourceCache[ObjectName].PureObj.SetActive(false);

                    timeCachEnd = Time.realtimeSinceStartup;
                    timeCachAccum += timeCachEnd - timeCachStart;
                    return true;
                }
            }
            else if (ObjectCount > 0)
            {
                // An explicit positive count skips the B1Object lookup; instead the first clone's
                // B1Move_Pattern_Base component is asked to Cache.
                ResourceCache[ObjectName].IsPersistant = IsPersistant;
                ResourceCache[ObjectName].Obj = new List<GameObject>(ObjectCount);
                for (int i = 0; i < ObjectCount; i++)
                {
                    GameObject newObj = Object.Instantiate(originalObj);
                    newObj.name = originalObj.name;
                    newObj.SetActive(false);
                    ResourceCache[ObjectName].Obj.Add(newObj);
                }
                // caching animation clip
                ResourceCache[ObjectName].Obj[0].GetSafeComponent<B1Move_Pattern_Base>().Cache();

                GameObject newPureObj = Object.Instantiate(originalObj);
                newPureObj.name = originalObj.name;
                ResourceCache[ObjectName].PureObj = newPureObj;
                ResourceCache[ObjectName].PureObj.SetActive(false);
                return true;
            }
            ResourceCache.Remove(ObjectName);
            
        }
        return false;
    }

    /// <summary>
    /// Looks up by the object's name, so passing any pooled clone returns its entry's PureObj.
    /// Returns null when the name is not cached.
    /// </summary>
    public GameObject PureObject(GameObject obj)
    {
        string nameString = obj.name;
        if (ResourceCache.ContainsKey(nameString))
        {
            return ResourceCache[nameString].PureObj;
        }
        return null;
    }

    public GameObject PureObject(string name)
    {
        if (ResourceCache.ContainsKey(name))
        {
            return ResourceCache[name].PureObj;
        }
        return null;
    }

    /// <summary>
    /// Hands out the first clone that is inactive both itself and in the hierarchy, and activates
    /// it. Destroyed entries compare equal to null under Unity's == and are skipped. Returns null
    /// when the name is unknown or every clone is active, since the pool never grows.
    /// </summary>
    public GameObject InitialObject(string ObjectName)
    {
        if (ResourceCache.ContainsKey(ObjectName))
        {
            foreach (GameObject res in ResourceCache[ObjectName].Obj)
            {
                if (res == null)
                    continue;

                if (false == res.activeInHierarchy && false == res.activeSelf)
                {
                    res.SetActive(true);
                    return res;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same selection as the other overload, but the clone is placed before SetActive, so it is
    /// enabled already at the given position and rotation.
    /// </summary>
    public GameObject InitialObject(string ObjectName, Vector3 position, Quaternion rotation)
    {
        if (ResourceCache.ContainsKey(ObjectName))
        {
            CachePersistant cachedGameObjectGroup = ResourceCache[ObjectName];
            for (int i = 0; i < cachedGameObjectGroup.Obj.Count; ++i)
            {
                GameObject cachedGameObject = cachedGameObjectGroup.Obj[i];
                if (cachedGameObject == null)
                    continue;

                if (false == cachedGameObject.activeInHierarchy && false == cachedGameObject.activeSelf)
                {
                    cachedGameObject.transform.position = position;
                    cachedGameObject.transform.rotation = rotation;
                    cachedGameObject.SetActive(true);
                    return cachedGameObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the entry by the object's name and deactivates the matching clone, which frees it for
    /// the next InitialObject. An object whose name was changed, or that is not in that entry's
    /// list, is left untouched.
    /// </summary>
    public void ReleaseObject(GameObject releaseObj)
    {
        string nameString = releaseObj.name;
        if (ResourceCache.ContainsKey(nameString))
        {
            foreach (GameObject res in ResourceCache[nameString].Obj)
            {
                if (res.Equals(releaseObj))
                {
                    res.SetActive(false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Destroys any existing pool first, then starts an empty dictionary. Load and the lookups need
    /// this call, because ResourceCache is null before it and after Clear.
    /// </summary>
    public void Initialize()
    {
        if (ResourceCache != null)
        {
            Clear(false);
        }
        ResourceCache = new Dictionary<string, CachePersistant>();
    }

    /// <summary>
    /// Also empties the temp NPC, object, player and item lists in B1GlobalStaticValue, then
    /// destroys every clone and PureObj of every entry.
    /// </summary>
    public void Clear(bool bForce)
    {
        B1GlobalStaticValue.TempNPCList.Clear();
        B1GlobalStaticValue.TempObjectList.Clear();
        B1GlobalStaticValue.TempPlayerList.Clear();
        B1GlobalStaticValue.TempItemList.Clear();

        var iter = ResourceCache.GetEnumerator();
        while (iter.MoveNext())
        {
            CachePersistant cachedObject = iter.Current.Value;
            for (int i = 0; i < cachedObject.Obj.Count; ++i)
            {
                GameObject.Destroy(cachedObject.Obj[i]);
            }
            GameObject.Destroy(cachedObject.PureObj);
        }

        ResourceCache.Clear();
        // With the dictionary nulled, Load and the lookups throw NullReferenceException until
        // Initialize runs again.
        ResourceCache = null;
    }
}
