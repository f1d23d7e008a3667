/*
 * Registers game objects under IDs from B1ClientObjectIdGenerator, next to a player list and a
 * boss NPC list, behind a lazily created singleton. Objects are created through the cache manager,
 * where InitialObject also calls Initialize. ReleaseObject first drops an object from the registry
 * and the player list, then returns it to the cache manager. Query methods filter the registry by
 * the destroyed, entered and visible flags and by object type. Some fill a caller's list after
 * clearing it, some append to it, and getLeader and getPlayer overwrite shared lists in
 * B1GlobalStaticValue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


class B1ObjectManager
{
    static B1ObjectManager gObjectManager = null;
    /// <summary>
    /// Entries are only added and cleared here; removing or releasing an object leaves this list
    /// unchanged.
    /// </summary>
    private List<B1NPC> _bossNPCList = new List<B1NPC>();

    /// <summary>
    /// Players may stay listed after being destroyed; most readers skip entries with IsDestroy set.
    /// </summary>
    List<B1Object> players = new List<B1Object>();
    Dictionary<UInt64, B1Object> objectList = new Dictionary<UInt64, B1Object>();

    internal struct DeployComparer : IComparer<B1Object>
    {
        public int Compare(B1Object arg1, B1Object arg2)
        {
            // Each compared entry must be a B1Player; otherwise the cast gives null and reading
            // DeployIndex throws.
            int indexA = (arg1 as B1Player).DeployIndex;
            int indexB = (arg2 as B1Player).DeployIndex;

            return indexA.CompareTo(indexB);
        }
    }
    DeployComparer deployComparer = new DeployComparer();

    public B1BoundingBox EnterBox = new B1BoundingBox();

    public B1ObjectManager() { }

    public static B1ObjectManager Instance
    {
        get
        {
            if (gObjectManager == null)
            {
                gObjectManager = new B1ObjectManager();
                // The ID generator is reset only when the singleton is first created.
                B1ClientObjectIdGenerator.Reset();
            }
            return gObjectManager;
        }
    }

    public void AddBossNPC(B1NPC bossNPC)
    {
        _bossNPCList.Add(bossNPC);
    }
    public List<B1NPC> GetBossNPCList()
    {
        return _bossNPCList;
    }

    public void addPlayer(B1Object obj)
    {
        players.Add(obj);
    }

    public void removePlayer(B1Object obj)
    {
        players.Remove(obj);
    }

    public UInt64 addObject(B1Object obj)
    {
        UInt64 nGameID = 0;
        // Each call takes a fresh ID, so adding the same object twice registers it under two IDs.
        // If the generator returned an ID already in use, Add would throw.
        nGameID = B1ClientObjectIdGenerator.Generate();
        obj.GameID = nGameID;
        objectList.Add(nGameID, obj);
        return nGameID;
    }

    public void removeObject(UInt64 nGameId)
    {
        if (objectList.ContainsKey(nGameId))
        {
            // The implicit bool test also rejects Unity objects that have been destroyed. Players
            // are taken out of both collections so the player list does not keep released objects.
            if (getObject(nGameId) && getObject(nGameId).IsPlayer())
            {
                players.Remove(getObject(nGameId));
            }

            objectList.Remove(nGameId);
        }
    }

    public void removeAllObject()
    {
        // ReleaseObject removes entries from objectList, so the loop runs over a copy to avoid
        // changing the dictionary while enumerating it.
        Dictionary<UInt64, B1Object> copyList = new Dictionary<UInt64, B1Object>(objectList);
        foreach (KeyValuePair<UInt64, B1Object> obj in copyList)
        {
            if (obj.Value != null && obj.Value.gameObject != null)
            {
                ReleaseObject(obj.Value);
            }
        }

        // Also drops the entries skipped above because their value or GameObject was gone.
        objectList.Clear();
    }

	// 플레이어 객체를 제외...
	public void removeAllObjectWithoutPlayers()
	{
		Dictionary<UInt64, B1Object> copyList = new Dictionary<UInt64, B1Object>(objectList);
		foreach (KeyValuePair<UInt64, B1Object> obj in copyList)
		{
			if (obj.Value != null && obj.Value.gameObject != null)
			{
				// 플레이어가 아니고 effect가 아니면...
				if (!obj.Value.IsPlayer() && !obj.Value.IsTypeOf(B1Enums.ObjectTypeDef.OTD_EFFECT))
				{
					// Players and effects stay registered; entries with a null value or a missing
					// GameObject stay as well.
					ReleaseObject(obj.Value);
				}
			}
		}
		copyList.Clear();
	}

	public Dictionary<UInt64, B1Object> getObjectList()
    {
        return objectList;
    }

    public void Clear()
    {
        // Registered players leave the player list through removeObject; the Clear below also
        // drops players that were never registered.
        removeAllObject();
        players.Clear();
        _bossNPCList.Clear();
    }

    public void RearrangePlayers()
    {
        // Sorts by ascending DeployIndex, so index 0 comes first.
        players.Sort(deployComparer);
    }

    public B1Player getLeader()
    {
        // Overwrites the shared TempObjectList, then returns the first live player with
        // DeployIndex 0, or null.
        Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
        for (int i = 0; i < B1GlobalStaticValue.TempObjectList.Count; i++)
        {
            B1Player player = B1GlobalStaticValue.TempObjectList[i] as B1Player;
            if (player.DeployIndex == 0)
            {
                return player;
            }
        }
        return null;
    }

    public B1Player getPlayer(int deployIndex)
    {
        // Overwrites the shared TempPlayerList and returns the first live player whose DeployIndex
        // matches, or null.
        getPlayers(B1GlobalStaticValue.TempPlayerList);
        for (int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; i++)
        {
            B1Player player = B1GlobalStaticValue.TempPlayerList[i];
            if (player.IsDestroy) continue;
            if (player != null && player.DeployIndex == deployIndex) {
                return player;
            }
        }
        return null;
    }

    public List<B1Player> getPlayers()
    {
        List<B1Player> playerList = new List<B1Player>();
        foreach (B1Object obj in players)
        {
            if (!obj.IsDestroy)
            {
                // Builds a new list on each call; entries that are not B1Player are added as null.
                playerList.Add(obj as B1Player);
            }
        }

        return playerList;
    }

    public void getPlayers(List<B1Object> list)
    {
        list.Clear();
        for (int i = 0; i < players.Count; i++)
        {
            B1Object obj = players[i];
            if (!obj.IsDestroy)
            {
                list.Add(obj);
            }
        }
    }

    public void getPlayers(List<B1Player> list)
    {
        list.Clear();
        for (int i = 0; i < players.Count; i++)
        {
            B1Object obj = players[i];
            if (!obj.IsDestroy)
            {
                B1Player player = obj as B1Player;
                list.Add(player);
            }
        }
    }
	public void getPlayersDestroyed(List<B1Player> list)
	{
		list.Clear();
		for (int i = 0; i < players.Count; i++)
		{
			B1Object obj = players[i];
			if (obj.IsDestroy)
			{
				B1Player player = obj as B1Player;
				list.Add(player);
			}
		}
	}

    public List<B1Object> getPlayersAll()
    {
        // Returns the live list, destroyed players included, so any change a caller makes alters
        // the manager's own state.
        return players;
    }

    public int getPlayerCount()
    {
        int count = 0;
        for (int i = 0; i < players.Count; i++)
        {
            B1Object obj = players[i];
            if (!obj.IsDestroy)
            {
                count++;
            }
        }

        return count;
    }

    public B1Object getObject(UInt64 nGameID)
    {
        B1Object obj = null;
        objectList.TryGetValue(nGameID, out obj);

        return obj;
    }

    public void getObjects(B1Enums.ObjectTypeDef otd, List<B1Object> objects)
    {
        objects.Clear();
        Dictionary<UInt64, B1Object>.Enumerator em = objectList.GetEnumerator();
        while (em.MoveNext())
        {
            KeyValuePair<UInt64, B1Object> kvp = em.Current;
            if (kvp.Value == null) continue;
            if (kvp.Value.IsDestroy) continue;
            // Objects that have not yet entered are left out here but included by
            // getObjectsContainNotEntered.
            if (!kvp.Value.IsEnter) continue;
            if (!kvp.Value.IsVisible) continue;

            if (kvp.Value.IsTypeOf(otd))
            {
                objects.Add(kvp.Value);
            }
        }
    }

    public List<B1Object> getObjectsContainNotEntered(B1Enums.ObjectTypeDef otd, List<B1Object> objects)
    {
        objects.Clear();
        Dictionary<UInt64, B1Object>.Enumerator em = objectList.GetEnumerator();
        while (em.MoveNext())
        {
            KeyValuePair<UInt64, B1Object> kvp = em.Current;
            if (kvp.Value == null) continue;
            if (kvp.Value.IsDestroy) continue;
            if (!kvp.Value.IsVisible) continue;
            if (kvp.Value.IsTypeOf(otd))
            {
                objects.Add(kvp.Value);
            }
        }
        return objects;
    }

    public List<B1Object> getObjectsContainNotEntered(B1Enums.ObjectTypeDef otd)
    {
        List<B1Object> objects = new List<B1Object>();
        Dictionary<UInt64, B1Object>.Enumerator em = objectList.GetEnumerator();
        while (em.MoveNext())
        {
            KeyValuePair<UInt64, B1Object> kvp = em.Current;
            if (kvp.Value == null) continue;
            if (kvp.Value.IsDestroy) continue;
            if (!kvp.Value.IsVisible) continue;
            if (kvp.Value.IsTypeOf(otd))
            {
                objects.Add(kvp.Value);
            }
        }
        return objects;
    }

    public List<B1Object> getObjects(B1Enums.ObjectTypeDef otd1, B1Enums.ObjectTypeDef otd2)
    {
        List<B1Object> objects = new List<B1Object>();
        Dictionary<UInt64, B1Object>.Enumerator em = objectList.GetEnumerator();
        while (em.MoveNext())
        {
            KeyValuePair<UInt64, B1Object> kvp = em.Current;
            if (kvp.Value == null) continue;
            if (kvp.Value.IsDestroy) continue;
            if (!kvp.Value.IsEnter) continue;
            if (!kvp.Value.IsVisible) continue;
            if (kvp.Value.IsTypeOf(otd1) || kvp.Value.IsTypeOf(otd2))
            {
                objects.Add(kvp.Value);
            }
        }
        return objects;
    }

    public List<B1Object> getObjectsNotClear(B1Enums.ObjectTypeDef otd1, B1Enums.ObjectTypeDef otd2, List<B1Object> objects)
    {
        // Does not clear objects, so matches are appended to whatever the caller passed in.
        Dictionary<UInt64, B1Object>.Enumerator em = objectList.GetEnumerator();
        while (em.MoveNext())
        {
            KeyValuePair<UInt64, B1Object> kvp = em.Current;
            if (kvp.Value == null) continue;
            if (kvp.Value.IsDestroy) continue;
            if (!kvp.Value.IsEnter) continue;
            if (!kvp.Value.IsVisible) continue;
            if (kvp.Value.IsTypeOf(otd1) || kvp.Value.IsTypeOf(otd2))
            {
                objects.Add(kvp.Value);
            }
        }
        return objects;
    }

    public List<B1Object> getObjectsAutoTargetOnly(float limitBackward, float limitForward, List<B1Object> objects)
    {
        Dictionary<UInt64, B1Object>.Enumerator em = objectList.GetEnumerator();
        while (em.MoveNext())
        {
            KeyValuePair<UInt64, B1Object> kvp = em.Current;
            if (kvp.Value == null) continue;
            if (kvp.Value.IsDestroy) continue;
            if (!kvp.Value.IsEnter) continue;
            if (!kvp.Value.IsVisible) continue;
            if (kvp.Value.GetTargetOrder() == B1Object.AutoTargetOrder.ATO_NonTarget) continue;

            float posY = kvp.Value.GetCachedTransform().position.y;
            // The bounds are inclusive: with limits -2 and 10, a y of -2 or 10 passes and 10.5 is
            // skipped. Only NPCs and items that are not ATO_NonTarget are kept, and they are
            // appended without clearing the list.
            if (posY < limitBackward) continue;
            if (posY > limitForward) continue;

            if (kvp.Value.IsTypeOf(B1Enums.ObjectTypeDef.OTD_NPC) == false &&
                kvp.Value.IsTypeOf(B1Enums.ObjectTypeDef.OTD_ITEM) == false) continue;

            objects.Add(kvp.Value);
        }
        return objects;
    }

    public UnityEngine.GameObject ObjectWithoutInitial(string name)
    {
        return B1ObjectHelper.gCacheManager.InitialObject(name);
    }

    public UnityEngine.GameObject ObjectWithoutInitial(string name, Vector3 position, Quaternion rotation)
    {
        return B1ObjectHelper.gCacheManager.InitialObject(name, position, rotation);
    }

    public UnityEngine.GameObject InitialObject(string name)
    {
        // Unlike ObjectWithoutInitial, this also calls Initialize on the fetched object's
        // B1Object.
        UnityEngine.GameObject obj = B1ObjectHelper.gCacheManager.InitialObject(name);
        if (obj != null)
        {
            B1ObjectHelper.GetSafeComponent<B1Object>(obj).Initialize();
        }
        return obj;
    }

    public UnityEngine.GameObject InitialObject(string name, Vector3 position, Quaternion rotation)
    {
        UnityEngine.GameObject obj = B1ObjectHelper.gCacheManager.InitialObject(name, position, rotation);
        if (obj != null)
        {
            B1ObjectHelper.GetSafeComponent<B1Object>(obj).Initialize();
        }
        return obj;
    }

    public void ReleaseObject(UInt64 GameID)
    {
        B1Object Obj = getObject(GameID);
        ReleaseObject(Obj);
    }

    public void ReleaseObject(B1Object Obj)
    {
        if (Obj != null)
        {
            // The object is removed from the registry first, so queries no longer find it while it
            // is being released.
            removeObject(Obj.GameID);

			if (Obj.gameObject != null)
            {
                // When the cache manager supplies a PureObject for this GameObject, Release
                // receives that object's B1Object before the GameObject goes back to the cache.
                UnityEngine.GameObject newObj = B1ObjectHelper.gCacheManager.PureObject(Obj.gameObject);
                if (newObj != null)
                {
                    Obj.Release(B1ObjectHelper.GetSafeComponent<B1Object>(newObj));
                }

                B1ObjectHelper.gCacheManager.ReleaseObject(Obj.gameObject);
            }
        }
    }

    public void ReleaseObject(UnityEngine.GameObject Obj)
    {
        if (Obj != null)
        {
            B1Object obj = Obj.GetComponent(typeof(B1Object)) as B1Object;
            if (obj != null)
            {
                ReleaseObject(obj);
            }
            else
            {
                // GameObjects without a B1Object skip the registry and go straight back to the
                // cache.
                B1ObjectHelper.gCacheManager.ReleaseObject(Obj);
            }
        }
    }
}
