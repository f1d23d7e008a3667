using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of a stage's level prefab (instantiated under the floor by B1LevelManager, so it scrolls
/// down with it). Its children are the spawn waves: B1LevelOwner (a group of B1LevelSpawn points
/// that spawn together once the owner scrolls down to y 14), B1LevelOwnerGroup (one of its owners
/// is drawn by Ratio) and B1LevelLoopGroup. Cache prepares them all and starts the owners; the root
/// then keeps the stage's NPC counters and the spawn-level tuning.
/// </summary>
public class B1LevelRoot : MonoBehaviour
{
	/// <summary>
	/// Level of the NPCs spawned in this stage (conquest stages use the stage's monster level).
	/// </summary>
	[SerializeField]
	private int npcSpawnLevel = 1;

	[SerializeField]
	private float npcStatAddPercent = 0f;

	[SerializeField]
	private float npcBossStatAddPercent = 0f;

	private Transform _thisTransform;

	private int _npcExistCount;
	private int _npcSpawnedCount;
	private int _npcKillCount;
	private int _groupKillNormalBoxDropCount;
	private int _goldDropNPCCount;
	private int _goldDropBossNPCCount;

	private List<B1NPC> _scrollEffectNPCs = new List<B1NPC>();

	public int NPCSpawnLevel
	{
		get
		{
			if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
			{
				return MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageMonsterLevel(B1SceneDataBridge.Instance.conquestModeStageIndex);
			}
			return npcSpawnLevel;
		}
	}

	public float NPCStatAddPercent
	{
		get { return npcStatAddPercent; }
	}

	public float NPCBossStatAddPercent
	{
		get { return npcBossStatAddPercent; }
	}

	public Transform GetCachedTransform()
	{
		if (_thisTransform == null)
		{
			_thisTransform = transform;
		}
		return _thisTransform;
	}

	private void Awake()
	{
		_thisTransform = transform;
	}

	/// <summary>
	/// NPCs the level's spawn points will bring (counted while caching).
	/// </summary>
	public int GetNPCExistCount() { return _npcExistCount; }
	public void IncreaseNPCExistCount() { ++_npcExistCount; }

	/// <summary>
	/// Kill-counted NPCs spawned so far.
	/// </summary>
	public int GetNPCSpawnedCount() { return _npcSpawnedCount; }
	public void IncreaseNPCSpawnedCount() { ++_npcSpawnedCount; }

	public int GetNPCKillCount() { return _npcKillCount; }
	public void IncreaseNPCKillCount() { ++_npcKillCount; }

	public int GetAdventureModeGroupKillNormalBoxDropCount() { return _groupKillNormalBoxDropCount; }
	public void IncreaseAdventureModeGroupKillNormalBoxDropCount() { ++_groupKillNormalBoxDropCount; }

	/// <summary>
	/// Normal and boss NPCs of this stage that drop gold (the NpcTable GoldDropEnable of their
	/// level); the stage's total gold is shared among them.
	/// </summary>
	public int GetStageTotalGoldDropNPCCount() { return _goldDropNPCCount; }
	public int GetStageTotalGoldDropBossNPCCount() { return _goldDropBossNPCCount; }

	/// <summary>
	/// NPCs in play that were spawned by this level.
	/// </summary>
	public void AddScrollEffectNPC(B1NPC npc)
	{
		if (npc != null && !_scrollEffectNPCs.Contains(npc))
		{
			_scrollEffectNPCs.Add(npc);
		}
	}

	public void RemoveNPCScrollEffectNPC(B1NPC npc)
	{
		_scrollEffectNPCs.Remove(npc);
	}

	/// <summary>
	/// Draws one owner of each owner group (by Ratio) and moves it under the root, dropping the
	/// group with the others; hands every owner and spawn point this root; loads every spawn's
	/// prefab into the cache and counts the stage's gold-dropping NPCs; picks the owners whose
	/// kill drops a reward box (adventure mode: NormalBoxDropRatio percent each, at most
	/// NormalBoxDropCountMax) or, in infinity mode, lets every owner pick one NPC that drops an
	/// infinity point; then starts the owners and the loop groups.
	/// </summary>
	public void Cache()
	{
		Transform root = GetCachedTransform();

		for (int i = root.childCount - 1; i >= 0; --i)
		{
			B1LevelOwnerGroup group = B1ObjectHelper.GetSafeComponent<B1LevelOwnerGroup>(root.GetChild(i));
			if (group == null)
			{
				continue;
			}

			GameObject chosen = PickOwner(group.LevelOwners);
			if (chosen != null)
			{
				chosen.transform.SetParent(root, true);
			}
			group.Select();
		}

		List<B1LevelOwner> owners = new List<B1LevelOwner>();
		List<B1LevelLoopGroup> loopGroups = new List<B1LevelLoopGroup>();
		for (int i = 0; i < root.childCount; ++i)
		{
			Transform child = root.GetChild(i);
			B1LevelOwner owner = B1ObjectHelper.GetSafeComponent<B1LevelOwner>(child);
			if (owner != null)
			{
				owners.Add(owner);
				continue;
			}

			B1LevelLoopGroup loopGroup = B1ObjectHelper.GetSafeComponent<B1LevelLoopGroup>(child);
			if (loopGroup != null)
			{
				loopGroups.Add(loopGroup);
				B1LevelOwner[] loopOwners = loopGroup.GetComponentsInChildren<B1LevelOwner>();
				for (int j = 0; j < loopOwners.Length; ++j)
				{
					loopOwners[j]._parentLevelRoot = this;
					SetSpawnRoot(loopOwners[j]);
				}
			}
		}

		for (int i = 0; i < owners.Count; ++i)
		{
			owners[i]._parentLevelRoot = this;
			SetSpawnRoot(owners[i]);
			owners[i].Cache();
			CountGoldDropNPCs(owners[i]);
		}

		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
		{
			uint area = B1SceneDataBridge.Instance.startAreaIndex;
			uint difficulty = B1SceneDataBridge.Instance.startStageLevelDifficultyIndex;
			uint stage = B1SceneDataBridge.Instance.startStageIndex;
			float ratio = B1DataNodeHelper.GetAdventureModeGroupKillNormalBoxDropRatio(area, difficulty, stage);
			int boxMax = B1DataNodeHelper.GetAdventureModeNormalBoxItemDropMaxCount((int)area, (int)difficulty, (int)stage);

			int activated = 0;
			for (int i = 0; i < owners.Count && activated < boxMax; ++i)
			{
				if (B1GlobalHelper.IsPick(0f, 100f, ratio))
				{
					owners[i].SetRewardBoxDropActivated(true);
					++activated;
				}
			}
		}
		else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
		{
			for (int i = 0; i < owners.Count; ++i)
			{
				owners[i].SetInfinityPointDropItemActivated(true);
			}
		}

		for (int i = 0; i < owners.Count; ++i)
		{
			owners[i].Check();
		}

		for (int i = 0; i < loopGroups.Count; ++i)
		{
			loopGroups[i].Select();
		}
	}

	private static GameObject PickOwner(List<LevelOwnerGroupInfo> infos)
	{
		if (infos == null || infos.Count == 0)
		{
			return null;
		}

		int sum = 0;
		for (int i = 0; i < infos.Count; ++i)
		{
			if (infos[i] != null && infos[i].LevelOwner != null && infos[i].Ratio > 0)
			{
				sum += infos[i].Ratio;
			}
		}
		if (sum <= 0)
		{
			return null;
		}

		int pick = B1GlobalHelper.GetRandom(1, sum);
		for (int i = 0; i < infos.Count; ++i)
		{
			if (infos[i] == null || infos[i].LevelOwner == null || infos[i].Ratio <= 0)
			{
				continue;
			}
			pick -= infos[i].Ratio;
			if (pick <= 0)
			{
				return infos[i].LevelOwner;
			}
		}
		return null;
	}

	private void SetSpawnRoot(B1LevelOwner owner)
	{
		B1LevelSpawn[] spawns = owner.GetComponentsInChildren<B1LevelSpawn>();
		for (int i = 0; i < spawns.Length; ++i)
		{
			spawns[i]._levelRoot = this;
		}
	}

	private void CountGoldDropNPCs(B1LevelOwner owner)
	{
		B1LevelSpawn[] spawns = owner.GetComponentsInChildren<B1LevelSpawn>();
		for (int i = 0; i < spawns.Length; ++i)
		{
			B1LevelSpawn spawn = spawns[i];
			if (spawn.CacheOnly || spawn.ResourcePath != B1Enums.RESOURCEPATH.PATH_NPC)
			{
				continue;
			}

			GameObject pure = B1ObjectHelper.gCacheManager.PureObject(spawn.SpawnObjectName);
			B1NPC npc = (pure == null) ? null : B1ObjectHelper.GetSafeComponent<B1NPC>(pure);
			if (npc == null)
			{
				continue;
			}

			B1DataNode levelNode = B1DataNodeHelper.GetNPCTableLevelNode(npc.GetNPCTableRefName(), NPCSpawnLevel);
			if (levelNode != null && B1DataNodeHelper.GetBoolAttribute(levelNode, "GoldDropEnable"))
			{
				if (npc.IsBoss())
				{
					++_goldDropBossNPCCount;
				}
				else
				{
					++_goldDropNPCCount;
				}
			}
		}
	}
}
