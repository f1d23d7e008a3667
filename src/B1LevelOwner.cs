using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelOwnerGroupInfo
{
	public GameObject LevelOwner;
	public int Ratio;
}

/// <summary>
/// Class : B1LevelOwner
/// </summary>
public class B1LevelOwner : MonoBehaviour
{
	private Transform		_thisTransform;
	// 보스 스테이지 무한모드에서 사용
	private int				_NPCLevel = 1;
	private WaitForSeconds LoopTermWait;

	internal float startY;
	internal bool started = false;
	private int childNPCNum = 0;
	/// <summary>
	/// The LevelRoot that is a parent object.
	/// </summary>
	internal B1LevelRoot _parentLevelRoot;
	static internal Vector3 _groupKillEffectPosition = Vector3.zero;

	private bool _rewardBoxDropEnabled;
	private bool _rewardBoxDropActivated;
	private bool _powerupDropItemEnabled;
	private bool _powerupDropItemActivated;
	private bool _infinityPointDropItemActivated;
	public Transform GetCachedTransform() { return _thisTransform; }
	public void SetRewardBoxDropEnabled(bool enable) { _rewardBoxDropEnabled = enable; }
	public bool GetRewardBoxDropEnabled() { return _rewardBoxDropEnabled; }
	public void SetRewardBoxDropActivated(bool enable) { _rewardBoxDropActivated = enable; }
	public bool GetRewardBoxDropActivated() { return _rewardBoxDropActivated; }
	public void SetPowerupDropItemEnabled(bool enable) { _powerupDropItemEnabled = enable; }
	public bool GetPowerupDropItemEnabled() { return _powerupDropItemEnabled; }
	public void SetPowerupDropItemActivated(bool active) { _powerupDropItemActivated = active; }
	public bool GetPowerupDropItemActivated() { return _powerupDropItemActivated; }
	public void SetInfinityPointDropItemActivated(bool active) { _infinityPointDropItemActivated = active; }
	public bool GetInfinityPointDropItemActivated() { return _infinityPointDropItemActivated; }
	public int GetNPCLevel() { return _NPCLevel; }
	public void SetNPCLevel(int level) { _NPCLevel = level; }

	#region Awake
	void Awake()
	{
		_thisTransform = transform;
		_parentLevelRoot = B1ObjectHelper.GetSafeComponent<B1LevelRoot>(_thisTransform.parent.gameObject);
	}
	#endregion
	#region Public Method
	/// <summary>
	/// Hide
	/// </summary>
	public void Hide()
	{
		int len = _thisTransform.childCount;
		
		for (int i = (len -1); i >= 0; i--)
		{
			Transform child = _thisTransform.GetChild(i);
			
			if (child != null)
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Begins the initial cache object all.
	/// </summary>
	public void Cache()
	{
		int len = _thisTransform.childCount;
		
		for (int i = (len -1); i >= 0; i--)
		{
			Transform child = _thisTransform.GetChild(i);
			
			if (child != null)
			{
				B1LevelSpawn levelSpawn = B1ObjectHelper.GetSafeComponent<B1LevelSpawn>(child);
				levelSpawn.Cache();
            }
		}
	}

	/// <summary>
	/// Level Start 
	/// </summary>
	public void Check()
	{
		StartCoroutine("LevelStart");
	}
	public void CheckKill(B1Object target)
	{
		B1NPC npc = target as B1NPC;
		
		if (npc.IsEnabledKillCount())
		{
			childNPCNum--;
			this._parentLevelRoot.IncreaseNPCKillCount();
		}
		
		if (npc.IsBoss())
		{
			for(int i =0; i < 5; i ++)
			{
				B1GlobalStaticValue.TempVector3 = target.GetCachedTransform().position;
				B1GlobalStaticValue.TempVector3.z += 1.4f;
		
				GameObject drop = SpawnItem(B1ObjectHelper.gValue.DropItem_Gold, B1GlobalStaticValue.TempVector3);
				if(drop != null)
				{
					B1ItemGold gold = B1ObjectHelper.GetSafeComponent<B1ItemGold>(drop);
					gold.val = npc.Money/5;
				}
			}

			if (B1ObjectHelper.gGameController.AllBossDeath == true)
			{
				B1GlobalStaticValue.TempVector3 = target.GetCachedTransform().position;
				B1GlobalStaticValue.TempVector3.z += 1.4f;
			
				// 탈피 보상 상자 주기
				GameObject drop = SpawnItem(B1ObjectHelper.gValue.DropItem_NormalBox, B1GlobalStaticValue.TempVector3);
			}
		}
		else
		{
			#region Go on 그룹 모드
				if(npc.GetRewardBoxDropEnable())
				{	
					_parentLevelRoot.IncreaseAdventureModeGroupKillNormalBoxDropCount();
	
					B1GlobalStaticValue.TempVector3 = target.GetCachedTransform().position;
					B1GlobalStaticValue.TempVector3.z += 1.4f;
					GameObject drop = SpawnItem(B1ObjectHelper.gValue.DropItem_NormalBox, B1GlobalStaticValue.TempVector3);
				}
				else
				{
					if (npc.Money > 0)
					{
				    B1GlobalStaticValue.TempVector3 = target.GetCachedTransform().position;
				    B1GlobalStaticValue.TempVector3.z += 1.4f;
	        
				    GameObject drop = SpawnItem(B1ObjectHelper.gValue.DropItem_Gold, B1GlobalStaticValue.TempVector3);
						if(drop != null)
						{
							B1ItemGold gold = B1ObjectHelper.GetSafeComponent<B1ItemGold>(drop);
							gold.val = npc.Money;
						}
					}
				}		
				if(npc.GetPowerupDropItemEnable())
				{
					npc.DropPowerupItem();
				}
			#endregion
		}

		if (null == B1SceneDataBridge.Instance)
		{
#if UNITY_EDITOR
			Debug.LogError("Oh~~NO!! B1SceneDataBridge.Instance is null....");
#endif
		}
		if (null == B1ObjectHelper.gGameController)
		{
#if UNITY_EDITOR
			Debug.LogError("Oh~~NO!! B1ObjectHelper.gGameController is null....");
#endif
		}
		if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode)
		{
			if (npc.GetInfinityPointDropItemEnable())
			{
				npc.DropInfinityPointDropItem();
			}

            if (npc.IsEnabledKillCount())
            {
                B1LevelRoot root = B1ObjectHelper.gLevelManager.GetLevelRoot();
                int npckillcount = root.GetNPCKillCount();
                int timePlusKill = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetTimePlusKillCount();
                if (npckillcount % timePlusKill == 0)
                {
                    GameObject item = SpawnItem(B1ObjectHelper.gValue.DropItem_TimePlus, (npc.GetCachedTransform().position + new Vector3(0.0f, 0.0f, 1.4f)));
                }
                
                B1ObjectHelper.gGameController.SetTimePlusKill(npckillcount % timePlusKill, timePlusKill);
            }	

			int score = Mathf.FloorToInt((npc.Score) * (1.0f + (npc.ScoreIncPercent * 0.01f)));
			B1GlobalHelper.ScoreObject.GameScore += score;
		}
	}

	private GameObject SpawnItem(string name, Vector3 position)
	{
		GameObject item = B1ObjectManager.Instance.InitialObject(name, position, Quaternion.identity);
		if ( item != null )
		{
			B1ItemBase itembase = B1ObjectHelper.GetSafeComponent<B1ItemBase>(item);
			if (itembase)
				itembase.MoveBackPowerprop = 0;
		}

		return item;
	}

	/// <summary>
	/// Children the start.
	/// </summary>
	private IEnumerator LevelStart()
	{
		yield return B1GlobalStaticValue.frameWait;

		bool rewardDropBoxSelected = false;
		bool powerupDropItemSelected = false;

		while (true)
		{
			if (B1ObjectHelper.gGameController.AllBossDeath == true)
			{
				// 보스 전부 몹 살해시 종료해준다.
				yield break;
			}
			else
			{
				#region NPC 스폰 체크
				if (this._thisTransform.position.y <= 14.0f)
				{
					if (started == false)
					{
						startY = _parentLevelRoot.GetCachedTransform().position.y;
						started = true;
					}

					int dropCount = 0;

					List<B1NPC> infinityPointDropItemNPCList = null;
					if (GetInfinityPointDropItemActivated())
					{
						infinityPointDropItemNPCList = B1GlobalStaticValue.TempNPCList;
						infinityPointDropItemNPCList.Clear();
					}

					// 자식 수만큼 몬스터 생성
					int len = (int)this._thisTransform.childCount;
					for (int i = len - 1; i >= 0; i--)
					{
						Transform child = this._thisTransform.GetChild(i);
						
						if (child != null)
						{
							B1LevelSpawn levelSpawn = B1ObjectHelper.GetSafeComponent<B1LevelSpawn>(child);
							if (levelSpawn == null)
							{
								B1DebugHelper.Log("levelSpawn == null");
								continue;
							}
							
							float transformOffsetY = 0.0f;
							
							if(LoopTermWait != null && this.startY > 0.0f)
							{
								transformOffsetY = -(_parentLevelRoot.GetCachedTransform().position.y - this.startY);
							}
							
							B1Object spawnObj = levelSpawn.LevelStart(transformOffsetY);
							if(spawnObj == null)
							{
								B1DebugHelper.Log("localObj == null");
							}
							
							B1NPC npc = spawnObj as B1NPC;
							if (npc != null && npc.IsKillCheck() == true)
							{
								npc.levelOwner = this;
								
								if (npc.IsEnabledKillCount())
								{
									if(GetInfinityPointDropItemActivated())
									{
										infinityPointDropItemNPCList.Add(npc);
									}
	
									// 이곳에서 무리의 숫자만큼 카운트 변수를 늘려준다.
									_parentLevelRoot.IncreaseNPCSpawnedCount();
									childNPCNum++;
	
									#region Reward And PowerupDropItem Select
									
									// 0은 OwnerLevel 하나이고 보상(파워업), 보상박스의 Enable True,
									// 1은 Owner Level 이 복수개이고 보상과 파워업 중 하나라도 True 이고
									// 보상과 파워업이 동시에 True 가 될 확률은 0% 때문에 둘 다 True일 경우는 고려하지 않아도 된다.
									if(childNPCNum > 2 && (rewardDropBoxSelected == true || powerupDropItemSelected == true))
									{
#if UNITY_EDITOR
										if(rewardDropBoxSelected == true)
										{
											B1DebugHelper.Log("Reward over");
										}
										if(powerupDropItemSelected == true)
										{
											B1DebugHelper.Log("PowerDrop over");
										}
#endif
										continue;
									}
									bool firstAdd = false;
									if ((rewardDropBoxSelected == false) && GetRewardBoxDropActivated())
									{
#if UNITY_EDITOR
										B1DebugHelper.Log("Reward Init");
#endif
										npc.SetRewardBoxDropEnable(true, null);
										rewardDropBoxSelected = true;
										firstAdd = true;
										dropCount++;
									}
									if (GetPowerupDropItemActivated())
									{
										// 보상 상자를 받은 NPC는 자식이 하나일 때만 파워업도 받는다.
										if (firstAdd == false || len == 1)
										{
											if(powerupDropItemSelected == false)
											{
#if UNITY_EDITOR
												B1DebugHelper.Log("PowerupInit");
#endif
												powerupDropItemSelected = true;

												npc.SetPowerupDropItemEnable(true);

												dropCount++;
											}
										}
									}
									#endregion
								}
							}
						}
					}

					if (infinityPointDropItemNPCList != null && infinityPointDropItemNPCList.Count >= 1)
					{
						int randomIndex = B1GlobalHelper.GetRandom(0, infinityPointDropItemNPCList.Count-1);
						infinityPointDropItemNPCList[randomIndex].SetInfinityPointDropItemEnable(true);
					}
					
					B1GlobalHelper.ScoreObject.SpawnedOwnerWaveCount++;
					
					if (this.LoopTermWait == null)
					{
						// 반복하지 않는 LevelOwner 일 경우 바로 빠져나감.
						yield break;
					}
				}
				#endregion NPC 스폰 체크

				// 다음번 체크를 위해 대기
				yield return LoopTermWait;
			}
		}
	}

	/// <summary>
	/// Removes the NPC from the scroll effect list.
	/// </summary>
	/// <param name='npc'>
	/// The NPC to remove.
	/// </param>
	public void RemoveNPCScrollEffectNPC(B1NPC npc)
	{
		if (npc != null)
		{
			_parentLevelRoot.RemoveNPCScrollEffectNPC(npc);
		}
	}
	#endregion Public Method
}
