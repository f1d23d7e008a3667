using UnityEngine;

/// <summary>
/// The stage's start, on the game scene's "Stage" object; its Awake must run before the other
/// game-scene components wake, since they reach each other through B1ObjectHelper. In order:
/// a fresh object cache (cacheManager) and object registry; B1ObjectHelper.Awake (finds the scene
/// objects and components); the pooled items and effects (B1GlobalValue.Cache) and the heroes of
/// the team and the reserve (B1SceneDataBridge) loaded into the cache; the team deployed in
/// formation (B1PlayerMoveController.createDeployMode, which initializes each hero); the stage
/// built (B1LevelManager.Initialize: level prefab, its spawns, team HP); the skill slots bound to
/// the deployed heroes.
/// </summary>
public class B1GameManager : MonoBehaviour
{
	/// <summary>
	/// True when the scene was reached through the login, so the run's data is in
	/// B1SceneDataBridge; false only to play the scene on its own with the Inspector test values.
	/// </summary>
	public bool IsLogin = true;

	public B1ResourceCacheManager cacheManager = new B1ResourceCacheManager();

	private void Awake()
	{
		cacheManager.Initialize();
		// Objects of an earlier stage went with their scene; the registry forgets them.
		B1ObjectManager.Instance.Clear();

		B1ObjectHelper.Awake();

		B1ObjectHelper.gValue.Cache();

		CacheCharacter(B1SceneDataBridge.Instance.leader);
		CacheCharacter(B1SceneDataBridge.Instance.secondary);
		CacheCharacter(B1SceneDataBridge.Instance.third);
		for (int i = 0; i < B1SceneDataBridge.Instance.candidateCharList.Count; ++i)
		{
			CacheCharacter(B1SceneDataBridge.Instance.candidateCharList[i]);
		}

		B1ObjectHelper.gMoveController.createDeployMode();

		B1ObjectHelper.gLevelManager.Initialize();

		B1ObjectHelper.gSlotController.SetupSlotUI();
	}

	private void CacheCharacter(B1SceneDataCharacter character)
	{
		if (character == null || character.ID == 0 || character.ID == uint.MaxValue)
		{
			return;
		}
		cacheManager.Load(B1DataNodeHelper.GetCharacterName(character.ID), B1Enums.RESOURCEPATH.PATH_PLAYER, true, -1);
	}
}
