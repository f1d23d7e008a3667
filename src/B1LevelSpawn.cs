using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Class : B1LevelSpawn
/// </summary>
public class B1LevelSpawn : MonoBehaviour
{
	static protected bool _useTempSpawnObject = true;
	
	/// <summary>
	/// The LevelRoot that is a parent object.
	/// </summary>
	internal B1LevelRoot _levelRoot;
	/// <summary>
	/// 리소스 경로
	/// </summary>
	[SerializeField]
	private B1Enums.RESOURCEPATH		_resourcePath = B1Enums.RESOURCEPATH.PATH_NPC;
	/// <summary>
	/// The spawn object.
	/// </summary>
	[SerializeField]
	protected string	_spawnObjectName;
	/// <summary>
	/// 캐쉬만 할것인지 지정
	/// </summary>
	[SerializeField]
	protected bool		_cacheOnly;
	/// <summary>
	/// The local spawn Object.
	/// </summary>
	[SerializeField]
	private GameObject	_tempSpawnObj;
	private Transform	_cachedTransform;
	private B1LevelOwner _levelOwner;
	#region Property
	public B1Enums.RESOURCEPATH	ResourcePath
	{
		get { return _resourcePath; }
		set { _resourcePath = value; }
	}

	public bool	CacheOnly
	{
		get { return _cacheOnly; }
		set { _cacheOnly = value; }
	}

	public GameObject TempSpawnObj
	{
		get { return _tempSpawnObj; }
	}
	
	public static bool UseTempSpawnObject
	{
		get { return _useTempSpawnObject; }
		set
		{
			if ( _useTempSpawnObject != value )
			{
				_useTempSpawnObject = value;
				B1LevelSpawn[] levelSpawns = FindObjectsOfType( typeof ( B1LevelSpawn ) ) as B1LevelSpawn[];
				
				foreach ( B1LevelSpawn levelSpawn in levelSpawns )
				{
					levelSpawn.RefeshSpawnObject();
				}
			}
		}
	}

	public string SpawnObjectName
	{
		get { return _spawnObjectName; }
		set
		{
			if ( _spawnObjectName != value )
			{
				_spawnObjectName = value;
			}
		}
	}
	#endregion Property

	#region Public Method
	public Transform GetCachedTransform() { return _cachedTransform; }
	#region EditMode - Awake
	void Awake()
	{
		_cachedTransform = transform;
	}
	#endregion EditMode - Awake

	/// <summary>
	/// spawn object 등록해지
	/// </summary>
	public void	RefeshSpawnObject()
	{
		if(_cacheOnly == true)
			return;

		if ( _tempSpawnObj != null )
		{
			DestroyImmediate( _tempSpawnObj );
			_tempSpawnObj = null;
		}

		if ( true == UseTempSpawnObject )
		{
			if ( _resourcePath == B1Enums.RESOURCEPATH.PATH_NONE )
			{
				return;
			}

			GameObject spawnObj = B1AssetBundleManager.Instance.GetObject(_resourcePath, SpawnObjectName, typeof( GameObject )) as GameObject;

			if ( spawnObj != null )
			{
				_tempSpawnObj = Instantiate( spawnObj ) as GameObject;

				_tempSpawnObj.transform.parent = transform;
				_tempSpawnObj.transform.localPosition = Vector3.zero;
		   }
		}
	}

	/// <summary>
	/// 루트
	/// </summary>
	public B1LevelRoot GetLevelRoot()
	{
		if(_levelRoot != null)
			return _levelRoot;

		B1LevelOwner levelOwner = B1ObjectHelper.GetSafeComponent<B1LevelOwner>(this.GetCachedTransform().parent);

		if(levelOwner != null)
		{
			_levelRoot = B1ObjectHelper.GetSafeComponent<B1LevelRoot>(levelOwner.GetCachedTransform().parent);

			if(_levelRoot == null)
			{
				B1LevelOwnerGroup levelOwnerGroup = B1ObjectHelper.GetSafeComponent<B1LevelOwnerGroup>(levelOwner.GetCachedTransform().parent);
			
				if(levelOwnerGroup != null)
				{
					_levelRoot = B1ObjectHelper.GetSafeComponent<B1LevelRoot>(levelOwnerGroup.transform.parent);
				}
			}
		}

		return _levelRoot;
	}

	public B1LevelOwner GetLevelOwner()
	{
		if (null != _levelOwner)
			return _levelOwner;

		B1LevelOwner levelOwner = B1ObjectHelper.GetSafeComponent<B1LevelOwner>(this.GetCachedTransform().parent);

		if (null != levelOwner)
		{
			_levelOwner = levelOwner;
		}

		return _levelOwner;
	}

	/// <summary>
	/// 캐쉬
	/// </summary>
	public void Cache()
	{
		if (_resourcePath == B1Enums.RESOURCEPATH.PATH_NONE)
		{
			return;
		}

		B1LevelRoot levelRoot = GetLevelRoot();
		
		if (_resourcePath == B1Enums.RESOURCEPATH.PATH_NPC)
		{
			levelRoot.IncreaseNPCExistCount();
		}

		B1ObjectHelper.gCacheManager.Load(_spawnObjectName, _resourcePath, false, -1);
	}
	/// <summary>
	/// @@@ 캐시해놨던 스폰오브젝트를 실제 게임 영역으로 불러들인다..
	/// </summary>
	/// <param name='transformOfssetY'>
	/// Offset added to the spawn position's y.
	/// </param>
	public B1Object LevelStart(float transformOfssetY = 0.0f)
	{
		if(_cacheOnly == true)
			return null;

		if (_tempSpawnObj != null)
		{
			B1Object objectScript = B1ObjectHelper.GetSafeComponent<B1Object>(_tempSpawnObj);

			if (objectScript != null)
			{
				objectScript.Initialize();
			}

			return objectScript;
		}

		Vector3 position = GetCachedTransform().position;
		position.y += transformOfssetY;

		GameObject obj = B1ObjectManager.Instance.ObjectWithoutInitial(this._spawnObjectName, position, GetCachedTransform().rotation);
		if ( obj == null )
		{
				B1DebugHelper.Log("obj == null" + this._spawnObjectName) ;
		}

		if (obj != null)
		{
			B1Object spawnObj = B1ObjectHelper.GetSafeComponent<B1Object>(obj);
			if (spawnObj == null)
			{
				return null;
			}

			{
				B1NPC npc = spawnObj as B1NPC;
				if (B1Enums.GameMode.GAMEMODE_INFINITY == B1SceneDataBridge.Instance.startGameMode
					&& npc != null)
				{
					npc.SetIsBoss(false);
					npc.Level = GetLevelOwner().GetNPCLevel();
				}
				else if (npc != null)
				{
					npc.Level = (int)B1ObjectHelper.gLevelManager.GetCurrentNCPSpawnLevel();
				}
			}
			spawnObj.Initialize();

			B1NPC npcScript = spawnObj as B1NPC;

			if (npcScript != null)
			{
				GetLevelRoot().AddScrollEffectNPC(npcScript);
			}

			return spawnObj;
		}

		return null;
	}
	#endregion Public Method
}
