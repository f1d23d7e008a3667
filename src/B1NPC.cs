/*
 * Runs one enemy character: it loads level stats and a gold and exp share from the NPC table,
 * drives its attack loop, resolves incoming hits, and reports kills, score and lost exp. Attacks
 * chain through coroutines. CheckedAttack or a spawn animation leads to AutoAttack, which waits
 * FireRate and starts Attack, and Attack starts "Fire". When the attack animation returns to the
 * move animation, RestoreAnimationEvent clears IsPlayAttack and starts AutoAttack again.
 * Initialize loads the table through AdventureModeRewardSetting before setting up boss state.
 * Release resets per-spawn flags so a pooled instance starts clean on reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using B1Enums;

public class B1NPC : B1CharacterBase
{
	[SerializeField] private string _npcTableRefName;
	public string GetNPCTableRefName() { return _npcTableRefName; }

	// 일시적인 변수값들.
	private bool isCriticalDamage = false;
	public bool IsCriticalDamage{
		get { return isCriticalDamage; }
		set { isCriticalDamage = value; }
	}
	
	// 공속 버프용 원래 값 저장 변수
	private float AtkSpeedPerSecondMag = 0.0f;
	/// <summary>
	/// Weights used to pick which Bullet entry fires when there is more than one. It is copied from
	/// the level node's BulletAtkRatio, so it stays null if that attribute is absent.
	/// </summary>
	private ushort[] BulletRatio;		// 적구가 가지고 있는 총알당 발사 비율.

	/// <summary>
	/// Gold share computed in AdventureModeRewardSetting and spawned by DropMoney; the Money setter
	/// leaves it unchanged.
	/// </summary>
	protected float money = 0.0f;
	public float Money 
	{
		get { return money; } 
		set { } 
	}
	
	protected List<string> OwnItemName;

	private float spQuantity = 0.0f;
	
	/// <summary>
	/// Table node for the current Level, reused by SettingNPCTable and AdventureModeRewardSetting.
	/// </summary>
	private B1DataNode LevelNode;

	/// <summary>
	/// Exp share from AdventureModeRewardSetting. Death adds it to the score object, and Release
	/// adds it to lossExp when the NPC leaves without dying.
	/// </summary>
	private float exp = 0.0f;

	protected float fElapsedTime = 0.0f;
	protected bool IsPlayAttack = false;
	
	[HideInInspector] public uint TemplateID = 0;
	[HideInInspector] public B1LevelOwner levelOwner = null;
	
	[SerializeField] private float levelOfImmunity = 0.0f;
	public float LevelOfImmunity {
		get { return levelOfImmunity; }
	}
	
	[SerializeField] private bool useGhostEffect = true;
	public bool UseGhostEffect {
		get { return useGhostEffect; }
	}
	
	[SerializeField] bool _isKillCheck = true;
	public bool 	IsKillCheck() { return _isKillCheck; } // 스테이지 Kill 카운트를 늘려준다.
	
	[SerializeField] bool _isEnabledKillCount = true;
	public bool IsEnabledKillCount(){ return _isEnabledKillCount; } // 보스의 경우 Check 되지않아야 함.

	[SerializeField] int score = 0;
	private int _score = 0;
	public int Score {
		get { return _score; }
		set{ _score = value; }
	}

	private float _scoreIncPercent = 0.0f;
	public float ScoreIncPercent {
		get{ return _scoreIncPercent; }
		set{ _scoreIncPercent = value; }
	}

	[SerializeField]
	bool _isStageScrollNormal = true;
	public bool IsStageScrollNormal() { return _isStageScrollNormal; }		// 스테이지 스크롤시 삭제 여부.
	
	
	// 보물상자 드랍 관련
	private bool _settingNPCTable = false;	// SetNPCTable 중복 호출 예외처리
	private bool _adventureModeRewardSetting = false;
	[SerializeField] bool _isBoss = false;
	public bool IsBoss() { return _isBoss; }
	public void SetIsBoss(bool isBoss) { _isBoss = isBoss; }

	private bool _deathNoticed = false; // 죽었을때 처리했는지 여부
	
	// 드랍 몬스터 전용 Notice Object
	private GameObject _rewardBoxDropNoticeObj = null;
	private bool _rewardBoxDropEnable = false;
	public bool GetRewardBoxDropEnable() { return _rewardBoxDropEnable; }
	public void SetRewardBoxDropEnable(bool enable, string NoticePrefabName = null)
	{
		_rewardBoxDropEnable = enable;
	}
	
	private bool _infinityPointDropItemEnable = false;
	public void SetInfinityPointDropItemEnable(bool enable)
	{
		_infinityPointDropItemEnable = enable;	
	}
	public bool GetInfinityPointDropItemEnable() { return _infinityPointDropItemEnable; }
	
	private bool _powerupDropItemEnable = false;
	public bool GetPowerupDropItemEnable() { return _powerupDropItemEnable; }
	public void SetPowerupDropItemEnable(bool enable)
	{
		_powerupDropItemEnable = enable;
	}

	private dfControl BossHPControl = null;
	private B1UIEventFloatValue BossHPValue = null;
	
	/// <summary>
	/// Temporarily replaces the ratio table so only the listed bullets can be chosen, then restores
	/// it. The restore is safe right after StartCoroutine because Unity runs Attack synchronously
	/// up to its first yield, and Attack has already picked its index by then. Example: index {2},
	/// ratio {100} makes bullet 2 the only candidate for this one attack.
	/// </summary>
	private void ImmediatelyAttack(float[] index, ushort[] ratio)
	{
		ushort[] temp = new ushort[BulletRatio.Length];
		for (int i = 0; i < BulletRatio.Length; i++) {
			temp[i] = BulletRatio[i];
			BulletRatio[i] = 0;
		}
		
		for (int i = 0; i < index.Length; i++)
			BulletRatio[(int)index[i]] = ratio[i];
		
		StartCoroutine("Attack");
		
		for (int i = 0; i < BulletRatio.Length; i++)
			BulletRatio[i] = temp[i];
	}

	/// <summary>
	/// Loads playback speed, fire-rate correction and attack animation length for bullet nIndex. A
	/// speed of 0 is treated as 1. The correction assumes 30 frames per second, so 15 frames
	/// becomes 0.5 seconds.
	/// </summary>
	private void calcPlayBack(int nIndex)
	{
		if (animController && Bullet.Length > nIndex && !string.IsNullOrEmpty(Bullet[nIndex].AttackAnimation))
		{
			PlayBack = Bullet[nIndex].PlayBackSpeed;
			if (PlayBack == 0) PlayBack = 1.0f;
			FireRateCorrectionTime = Bullet[nIndex].FireRateCorrectionFrame/30f;	// 프레임 값을 시간값으로 보정.
			attackAnimDuration = Skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(Bullet[nIndex].AttackAnimation).Duration;
		}
	}

	/// <summary>
	/// Polls once per frame and starts the auto-attack loop only after the NPC has moved below y =
	/// 14, then ends.
	/// </summary>
	IEnumerator CheckedAttack()
	{
		while (true)
		{
			if (transform.position.y < 14f)
			{
				StartCoroutine("AutoAttack");
				yield break;
			}

			yield return B1GlobalStaticValue.frameWait;
		}
	}

	IEnumerator Attack()
	{
		// Each early exit leaves IsPlayAttack unchanged, so an aborted attack does not block later
		// ones.
		if (IsDestroy)		// 죽은 오브젝트는 동작 X
			yield break;

		if (Bullet == null || Bullet.Length == 0 || string.IsNullOrEmpty(Bullet[0].AttackAnimation))
			yield break;
		
		if (IsPlayAttack)
			yield break;
		
		int nIndex = 0;
		// With one bullet, index 0 is used, and its playback values were already set by
		// setupAnimationController. With several, a weighted pick is made; -1 from the pick aborts
		// the attack.
		if (Bullet.Length>1) {
			nIndex = B1GlobalHelper.SelectIndexByProbability(BulletRatio);
			
			if (nIndex == -1)
				yield break;
			
			calcPlayBack(nIndex);
		}
		
		if (animController)
		{
			// Blocks re-entry and freezes movement until RestoreAnimationEvent runs at the end of
			// the attack animation.
			IsPlayAttack = true;
			animController.changeAnimation(Bullet[nIndex].AttackAnimation, MoveAnimation, PlayBack);
			B1ObjectHelper.stopMoveScripts(gameObject);
			IsPossibleMoveScript = false;
		}
		
		StartCoroutine("Fire", nIndex);
	}

	protected virtual void DropMoney()
	{
		if (money > 0.0f)
		{	
			Vector3 temp = B1GlobalStaticValue.TempVector3;
			temp.x = 0; temp.y = 0; temp.z = 1.4f;
			// Spawns the gold slightly offset on z and writes the money amount into the spawned
			// gold item.
			GameObject item = SpawnItem(B1ObjectHelper.gValue.DropItem_Gold, GetCachedTransform().position + temp);
			B1ItemGold l_item = B1ObjectHelper.GetSafeComponent<B1ItemGold>(item);
			l_item.val = money;
			
			item = null;
		}
	}

	private const string dropitem_skillrecharge = "DropItem_SkillRecharge";
	/// <summary>
	/// Picks one entry from the global powerup drop list and spawns it at the NPC. The
	/// skill-recharge item is per player. Its name gets a random living player's table ID appended,
	/// so ID 3 gives "DropItem_SkillRecharge3". With no players, nothing drops.
	/// </summary>
	public void DropPowerupItem()
	{
		if (B1ObjectHelper.gValue == null) return;

		// powerup item pick
		int index = B1GlobalHelper.GetRandom(0, B1ObjectHelper.gValue.PowerupDropItems.Length - 1);
		string item_name = B1ObjectHelper.gValue.PowerupDropItems[index];
		
		// check skill recharge item
		if (item_name == dropitem_skillrecharge)
		{
			// get target player list
			B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempPlayerList);
			
			// list count check
			if (B1GlobalStaticValue.TempPlayerList.Count <= 0) return;
			
			// temp list clear
			B1GlobalStaticValue.TempUIntList.Clear();
			
			// temp list에 player table id를 담는다.
			for(int i = 0; i < B1GlobalStaticValue.TempPlayerList.Count; i++) {
				B1GlobalStaticValue.TempUIntList.Add(B1GlobalStaticValue.TempPlayerList[i].GetTableID());
			}
			
			// get random target player
			int rnd = Random.Range(0, B1GlobalStaticValue.TempUIntList.Count);
			item_name = item_name + B1GlobalStaticValue.TempUIntList[rnd].ToString();
		}
		
		
		// spawn powerup item
		Vector3 temp = B1GlobalStaticValue.TempVector3;
		temp.x = 0; temp.y = 0; temp.z = 1.4f;
		GameObject item = SpawnItem(item_name, GetCachedTransform().position + temp);
	}
	
	public void DropInfinityPointDropItem()
	{
		if (GetInfinityPointDropItemEnable())
		{
			Vector3 temp = B1GlobalStaticValue.TempVector3;
			temp.x = 0; temp.y = 0; temp.z = 1.4f;
			GameObject item = SpawnItem(B1ObjectHelper.gValue.DropItem_InfinityPoint, GetCachedTransform().position + temp);
		}
	}
	
	protected virtual void DropItem()
	{
		DropMoney();
	}
	
	/// <summary>
	/// Spawns a pooled object by name. When it is an item, it also copies this NPC's push distance
	/// into the item, or 0 when the NPC has no push action.
	/// </summary>
	protected GameObject SpawnItem(string name, Vector3 position)
	{
		GameObject gObject = B1ObjectManager.Instance.InitialObject(name, position, Quaternion.identity);
		
		if (gObject != null) 
		{
			B1ItemBase item = B1ObjectHelper.GetSafeComponent<B1ItemBase>(gObject);
			if (item != null) {
				item.MoveBackPowerprop = actionPush == null ? 0 : actionPush.Distance;	// Boss의 경우 하프트랙을 Push시키므로 예외처리.
			}
		}
		
		return gObject;
	}

	/// <summary>
	/// Registered as the "checkKill" handler in Awake. For a boss, the shared boss HP bar is hidden
	/// only when this is the last boss counted. Every NPC then reports the kill to its level owner
	/// and leaves its scroll-effect list.
	/// </summary>
	private void CheckKill()
	{
		// 보스 npc인 경우에는 파괴시 처리해줘야함.
		if (IsBoss())
		{
			if (BossHPControl != null && B1ObjectHelper.gGameController.AllBossCount == 1) BossHPControl.IsVisible = false;
			B1ObjectHelper.gGameController.OnBossDeath();
		}

		// 레벨의 kill count 를 하나 올려준다.
		if (levelOwner != null) 
			levelOwner.CheckKill(this);
		
		if (levelOwner != null) 
			levelOwner.RemoveNPCScrollEffectNPC(this);
	}

	/// <summary>
	/// Rebuilds the animation set: the move animation loops, and every bullet's attack animation is
	/// registered. If a spawn animation exists in the skeleton, it plays first and Spawn hides the
	/// NPC for its real-time length. For example, a 1.2 s clip at timeScale 2 hides it for 0.6 s.
	/// </summary>
	public void setupAnimationController() 
	{
		if (animController)
		{
			animController.Clear();
			
			if (!string.IsNullOrEmpty(MoveAnimation))
			{		
				animController.AddAnimation(MoveAnimation);
				animController.playAnimation(MoveAnimation, true);
			}
			
			if (Bullet != null)
			{
				int nCount = Bullet.Length;
				for (int i = 0; i < nCount; i++) 
				{
					B1AttackData data = Bullet[i];
					if (!string.IsNullOrEmpty(data.AttackAnimation))
						animController.AddAnimation(data.AttackAnimation);
				}
			}

			if (!string.IsNullOrEmpty(SpawnAnimation) && Skel != null && Skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(SpawnAnimation)!=null)
			{
				animController.AddAnimation(SpawnAnimation);
				animController.changeAnimation(SpawnAnimation, MoveAnimation, Skel.timeScale);

				StartCoroutine(Spawn(Skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(SpawnAnimation).Duration/Skel.timeScale));

			}
		}
		
		// AtkSpeedPerSecond is attacks per second, so 2 gives a FireRate of 0.5 s. Without a spawn
		// animation, the attack loop starts here through CheckedAttack.
		if (AtkSpeedPerSecond > float.Epsilon)		// FireRate를 초당 횟수로 들어 왔으므로.
		{
			FireRate = 1/AtkSpeedPerSecond;
			
			calcPlayBack(0);

			if (string.IsNullOrEmpty(SpawnAnimation))
				StartCoroutine("CheckedAttack");
		}
	}

	/// <summary>
	/// Keeps the NPC invisible and unlanded with movement stopped for Duration. It then restores
	/// the previous landed state, resumes movement and fires the "spawnComplete" command.
	/// </summary>
	protected IEnumerator Spawn(float Duration)
	{
		bool currLandedState = Landed;
		Landed = false;

		B1ObjectHelper.stopMoveScripts(gameObject);

		IsVisible = false;
		
		yield return new WaitForSeconds(Duration);
		
		IsVisible = true;
		LandedObject(currLandedState);

		B1ObjectHelper.reStartMoveScripts(gameObject);
		
		HandlerCommand("spawnComplete");
	}
	
	/// <summary>
	/// Adds the buff deltas. Attack speed above the table baseline raises each bullet's animation
	/// speed by a tenth of the excess ratio. Example: a baseline of 2 raised to 3 gives (1.5 - 1) *
	/// 0.1 = 0.05 added to PlayBackSpeedMag[i], clamped to 0..2. A slower rate adds nothing,
	/// because the ratio is floored at 1.
	/// </summary>
	protected void ApplyBuff(float moveSpeed, float atkSpeed, float bulletSpeed)
	{
		B1ObjectHelper.speedMoveScripts(this.gameObject, moveSpeed);
		AtkSpeedPerSecond += atkSpeed;
		
		float temp = (Mathf.Max(AtkSpeedPerSecond/AtkSpeedPerSecondMag, 1)-1)*0.1f;
		
		for (int i = 0; i < Bullet.Length; i++)
		{
			Bullet[i].MoveSpeed += bulletSpeed;
			Bullet[i].PlayBackSpeed = Mathf.Clamp(PlayBackSpeedMag[i]+temp, 0.0f, 2.0f);
		}
		
		FireRate = 1/AtkSpeedPerSecond;
	}
	
	protected IEnumerator AutoAttack()
	{
		yield return new WaitForSeconds(FireRate);
		StartCoroutine("Attack");
	}
	
	public void RestoreAnimationEvent()
	{
		IsPlayAttack = false;
		StartCoroutine("AutoAttack");
	}

	/// <summary>
	/// Sets the NPC type and name, clears rewards, registers the "checkKill" handler and subscribes
	/// RestoreAnimationEvent to the animation controller's restore callback.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		Type = ObjectTypeDef.OTD_NPC;
		ObjectName = name;
		money = 0.0f;
		exp = 0;
		
		Handler.Add("checkKill", new System.Action(CheckKill));
		
		base.Awake ();
		if (animController != null) {
			animController.OnRestoreAnimationCallback += this.RestoreAnimationEvent;
		}
	}
	
	public void FillupSP(B1Object Attacker)
	{
	}
	
	/// <summary>
	/// Applies table stats for npcLevel. The table ID is resolved once per NPC name and cached in
	/// NPCNameToTableIDs. On a cache miss, the node is looked up by name, and level N maps to child
	/// N-1, with 0 mapping to child 0.
	/// </summary>
	public void SettingNPCTable(int npcLevel)
	{
		Level = npcLevel;
		
		// The stage bonus percent is clamped to 0..100, so HP 1000 with 20 percent becomes 1200
		// after rounding.
		float incPer = Mathf.Clamp(B1ObjectHelper.gLevelManager.GetCurrentNPCStatAddPercent(), 0f, 100f);
		float bossIncPer = Mathf.Clamp(B1ObjectHelper.gLevelManager.GetCurrentNPCStatAddPercent(), 0f, 100f);
		
		uint tableID = uint.MaxValue;
		if (B1GlobalStaticValue.NPCNameToTableIDs.TryGetValue(_npcTableRefName, out tableID))
		{
			LevelNode = B1DataNodeHelper.GetNPCTableLevelNode(tableID, Level);	
		}
		else
		{
			B1DataNode node = B1DataNodeHelper.GetNode(B1StringHelper.StrBuilder.Append("NpcTable.Npc[@Name=").Append(_npcTableRefName).Append("]").ToString());
			tableID = B1DataNodeHelper.GetUIntAttribute(node,"ID");
			if (node != null && Level <= node.GetChildNodeCount())
				LevelNode = node.GetNode(Mathf.Max(0, Level-1));
			
			B1GlobalStaticValue.NPCNameToTableIDs.Add(_npcTableRefName, tableID);
		}
		
		if (LevelNode != null)
		{
			HP = B1DataNodeHelper.GetFloatAttribute(LevelNode, "HP");
			Atk = B1DataNodeHelper.GetFloatAttribute(LevelNode, "Atk");
			
			if (IsBoss())
				HP += (HP * bossIncPer * 0.01f);
			else 
				HP += (HP * incPer * 0.01f);
			
			HP = Mathf.Round(HP);
			MaxHP = HP;
			Atk = Mathf.Round(Atk);
			
			Armor = B1DataNodeHelper.GetFloatAttribute(LevelNode, "Armor");
			BodyAtkSpeedPerSecond = B1DataNodeHelper.GetFloatAttribute(LevelNode, "BodyAtkSpeed");
			AtkSpeedPerSecond = B1DataNodeHelper.GetFloatAttribute(LevelNode, "AtkSpeed");
			levelOfImmunity = B1DataNodeHelper.GetFloatAttribute(LevelNode, "LevelOfImmunity");
			
			Score = B1DataNodeHelper.GetIntAttribute(LevelNode, "Score");
			
			ushort[] _tempBulletRatio = B1DataNodeHelper.GetUShortArrayAttribute(LevelNode, "BulletAtkRatio");
			if (_tempBulletRatio != null)
			{
				BulletRatio = new ushort[_tempBulletRatio.Length];
				for (int i = 0; i < _tempBulletRatio.Length; i++)
				{
					this.BulletRatio[i] = _tempBulletRatio[i];
				}
			}
			
			if (Bullet != null && Bullet.Length > 0)
			{	
				float[] atkSpeed = B1DataNodeHelper.GetFloatArrayAttribute(LevelNode, "BulletAtkSpeed");
				float[] atk = B1DataNodeHelper.GetFloatArrayAttribute(LevelNode, "BulletAtk");
				float[] range = B1DataNodeHelper.GetFloatArrayAttribute(LevelNode, "BulletAtkRange");
				float[] moveSpeed = B1DataNodeHelper.GetFloatArrayAttribute(LevelNode, "BulletMoveSpeed");
				
				if (atk != null && range != null && moveSpeed != null)
				{
					// Per-bullet values are applied only when every array matches Bullet.Length.
					// Otherwise, or when BulletRatio or atkSpeed is missing, the prefab values stay
					// as they were.
					if (BulletRatio != null && atkSpeed != null && BulletRatio.Length == range.Length && BulletRatio.Length == moveSpeed.Length && BulletRatio.Length == Bullet.Length && atkSpeed.Length >= Bullet.Length && atk.Length >= Bullet.Length)
					{
						for (int i = 0; i < Bullet.Length; i++ ) 
						{	
							Bullet[i].AtkSpeed = atkSpeed[i];
							Bullet[i].MoveSpeed = moveSpeed[ i];
							Bullet[i].Ratio = BulletRatio[i];
							Bullet[i].Range = range[i];
							Bullet[i].Atk = atk[i];
						}
					}
				}
			}
		}
		
		// Snapshot of the table attack speed, used as ApplyBuff's baseline.
		AtkSpeedPerSecondMag = AtkSpeedPerSecond;
	}
	
	/// <summary>
	/// Reloads table stats on every call, but computes the gold and exp share only once per
	/// instance, guarded by _adventureModeRewardSetting.
	/// </summary>
	public void AdventureModeRewardSetting()
	{
		SettingNPCTable(Level);
		
		if (_adventureModeRewardSetting == true)
			return;
		
		_adventureModeRewardSetting = true;
		
		uint tableID = uint.MaxValue;
		if (B1GlobalStaticValue.NPCNameToTableIDs.TryGetValue(_npcTableRefName, out tableID))
		{
			LevelNode = B1DataNodeHelper.GetNPCTableLevelNode(tableID, Level);	
		}
		else
		{
			B1DataNode node = B1DataNodeHelper.GetNode(B1StringHelper.StrBuilder.Append("NpcTable.Npc[@Name=").Append(_npcTableRefName).Append("]").ToString());
			tableID = B1DataNodeHelper.GetUIntAttribute(node, "ID");
			if (node != null && Level <= node.GetChildNodeCount())
				LevelNode = node.GetNode(Mathf.Max(0, Level-1));
			
			B1GlobalStaticValue.NPCNameToTableIDs.Add(_npcTableRefName, tableID);
		}
		
		if (LevelNode != null)
		{
			bool goldDropEnable = B1DataNodeHelper.GetBoolAttribute(LevelNode, "GoldDropEnable");
			if (goldDropEnable == true)
			{
				int stageTotalGold = B1ObjectHelper.gLevelManager.GetCurrentModeStageTotalGold();
				int stageTotalExp = B1ObjectHelper.gLevelManager.GetCurrentModeStageTotalExp();
				
				int bossCount = B1ObjectHelper.gLevelManager.GetLevelRoot().GetStageTotalGoldDropBossNPCCount();
				int npcCount = B1ObjectHelper.gLevelManager.GetLevelRoot().GetStageTotalGoldDropNPCCount();
				// Guards the division below when the stage reports no gold-dropping NPCs.
				if (npcCount <= 0) npcCount = 1;
		
				float bossRatio = 0f;
				// When the stage has a boss, bosses split half of the stage gold and the other
				// NPCs split the rest. Example: 1000 gold, 1 boss and 10 NPCs give the boss 500
				// and each NPC 50. With no boss, each of 10 NPCs gets 100. Exp follows the same
				// split, but only when RewardBoxDropEnable is set.
				if (bossCount > 0) {
					bossRatio = 0.5f;
				}			
				
				bool rewardBoxDropEnable = B1DataNodeHelper.GetBoolAttribute(LevelNode, "RewardBoxDropEnable");
				if (IsBoss() == true)
				{
					money = (float)(stageTotalGold / (float)bossCount) * bossRatio;
					
					if (rewardBoxDropEnable == true)
						exp = (float)(stageTotalExp / (float)bossCount) * bossRatio;
				}
				else
				{
					money = (float)(stageTotalGold / (float)npcCount) * (1f - bossRatio);
					
					if (rewardBoxDropEnable == true)
						exp = (float)(stageTotalExp / (float)npcCount) * (1f - bossRatio);
				}
			}
		
			if (money < 0f) money = 0f;
			if (exp  < 0f) exp  = 0f;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void Update()
	{
		// Time since activation; Release resets it to 0.
		fElapsedTime += Time.deltaTime;
		base.Update();
	}

	/// <summary>
	/// Keeps the boss HP bar in step with HPRate, shown as 0..100, before the base damage handling.
	/// </summary>
	public override void Damage()
	{
		if (IsBoss()) {
			if (BossHPValue != null) {
				BossHPValue.fValue = Mathf.Clamp(HPRate*100f, 0f, 100f);
			}
		}

		base.Damage();
	}

	public override bool Death()
	{
		// Adds this NPC's exp, kill, combo and score to the shared score object.
		if (B1GlobalHelper.ScoreObject != null) {
			B1GlobalHelper.ScoreObject.GetExp += exp;
			B1GlobalHelper.ScoreObject.killprop++;

			// 보스전에는 콤보가 쌓이지 않도록 제한.
			if (!B1ObjectHelper.gGameController.AllBossDeath)
				B1GlobalHelper.ScoreObject._combo++;

			B1GlobalHelper.ScoreObject._score += Score;
		}
		
		// Marks exp as earned, so Release does not count it as lost.
		_deathNoticed = true;
		if (_rewardBoxDropNoticeObj != null)
		{
			B1ObjectManager.Instance.ReleaseObject(_rewardBoxDropNoticeObj);
			_rewardBoxDropNoticeObj = null;
		}

		return base.Death();
	}
	
	/// <summary>
	/// Ignores hits while hidden, and hits on a boss once the hero team's HP is gone. Player
	/// bullets can raise damage with the boss bonus and critical hits, and can skip armor. Damage
	/// is then floored, HP is cut, pushback is applied after immunity, and a floating number is
	/// shown.
	/// </summary>
	public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
	{
		if (!IsVisible) return;
		if (IsBoss() && B1ObjectHelper.gPlayerController.HeroTeamHPCur <= 0.0f)
			return;

		if (!Invincible)
		{	
			bool armorIgnore = false;

			bool isPlayerBullet = Attacker == null ? false : Attacker is B1Bullet_Player ? true : false;
			if (isPlayerBullet)
			{
				B1Bullet_Player bulletPlayer = (B1Bullet_Player)Attacker;

				if (bulletPlayer.BossAtkIncRatio > 0.0f) {
					// 보스에게 대미지 증폭효과 있는 경우
					if (IsNPC() && IsBoss()) {
						// A BossAtkIncRatio of 30 multiplies damage by 1.3; the factor never drops
						// below 1.
						nDamage *= Mathf.Max(1.0f + (bulletPlayer.BossAtkIncRatio/100.0f), 1.0f);
					}
				}

				float criticalRatio = bulletPlayer.CriticalRatio;
				bool IsAddCriticalByHPRatioOverPick = false;
				// Extra critical chance applies only to ordinary countable NPCs whose HP percent
				// is at or above the bullet's threshold. The same condition also unlocks the extra
				// critical damage below.
				if (!IsBoss() && IsKillCheck() && IsEnabledKillCount() && 
				    bulletPlayer.AddCriticalByHPRatioOverEnable == true && 
				    ((HPRate * 100f) >= bulletPlayer.HPRatioForAddCritical) )
				{		// 보스가 아니고, kill 체크가 되고, 카운트가 되는 몬스터 이고, 플레이어 총알이고, 체력비율이 특정구간 이상인 경우에.
					IsAddCriticalByHPRatioOverPick = true;
					criticalRatio += bulletPlayer.AddCriticalRatioByHPRatio;
				}
				
				IsCriticalDamage = B1GlobalHelper.IsPick(0.0f, 100.0f, criticalRatio);
				if (IsCriticalDamage)
				{
					float criticalDmgRatio = 0f;
					if (IsAddCriticalByHPRatioOverPick) {
						criticalDmgRatio = bulletPlayer.AddCriticalDmgRatioByHPRatio;
					}

					// A CriticalDamageRatio of 50 with no extra gives damage times 1.5.
					nDamage *= Mathf.Max(1.0f + ((bulletPlayer.CriticalDamageRatio + criticalDmgRatio)/100.0f), 1.0f);

				}

				if (bulletPlayer.armorIgnorePercent > 0.0f) 
				{
					armorIgnore = B1GlobalHelper.IsPick(0.0f, 100.0f, bulletPlayer.armorIgnorePercent);
				}
			}

			// Damage Armor
			if (armorIgnore) {
				// 방어력을 무시하고 타격.
				nDamage = Mathf.Floor(nDamage);
			}
			else {
				B1ObjectStatus OriginalAttacker = Attacker.RootParent as B1ObjectStatus;
				float rate = B1GlobalHelper.ArmorToRatio(Armor, OriginalAttacker.Level);
				// Armor becomes a reduction ratio against the root attacker's level. Example: 100
				// damage at a 0.2 rate gives 80.
				nDamage = Mathf.Floor(nDamage - (nDamage * rate));
			}

			#region lock test
			// HP is floored and kept at 0 or above. Reaching exactly 0 marks the NPC destroyed and
			// records the killing player's infinity-mode score bonus.
			HP = Mathf.Max(0, Mathf.Floor(HP - nDamage));
			if (HP == 0)
			{
				IsDestroy = true;
				B1ObjectHelper.stopMoveScripts(this.gameObject);

				ScoreIncPercent = 0;
				// 점수 증폭 퍼센트 값 셋팅.
				if (Attacker.RootParent as B1Player != null)
				{
					ScoreIncPercent = ((B1Player)(Attacker.RootParent as B1Player)).sceneCharData.charData.GetTotalInfinityModeScoreIncPercent();
				}
			}
			#endregion
			Damage();

			var bulletBase = Attacker as B1BulletBase;
			if (bulletBase != null)
			{
				// PushForceRatio is the percent chance that the push is kept. At 30, a roll above
				// 30 cancels the push, so it is kept about 30 percent of the time.
				bulletBase.PushForceRatio = Mathf.Clamp(bulletBase.PushForceRatio, 0.0f, 100.0f);
				float rand = UnityEngine.Random.Range(0.0f, 100.0f);
				if (rand > bulletBase.PushForceRatio) {
					nPushForce = 0;
				}
			}

			if (isPlayerBullet && ((B1Bullet_Player)Attacker).IgnoreLOI)
			{
				MoveBack(nPushForce, Vector3.zero, null, 0.2f);
			}
			else if (Attacker != null) 
			{
				// LOI calculation. 적군 레벨에 차등된 밀림 현상
				MoveBack(nPushForce - (nPushForce * Mathf.Clamp(LevelOfImmunity * 0.0001f, 0f, 1f)), Vector3.zero, null, 0.2f);
			}

			if (nDamage > 1)
			{
				B1GlobalValue.FloatingText dmgEffect = IsCriticalDamage ? B1ObjectHelper.gValue.CriticalDmgEffect : B1ObjectHelper.gValue.DmgEffect;
				if (dmgEffect != null)
				{
					dmgEffect.Label.Opacity = 1.0f;
					B1GlobalHelper.SetVisible(dmgEffect.Label, true);
					B1GlobalHelper.SetText(dmgEffect.Label, ((int)nDamage).ToString(), true);
					
					float y = 0;
					B1BoundingBox box = getCurrentBoundingBox();
					if (box == null) 
						y = aqm.position.y;
					else
						y = box.getMax().y;
					
					// height calculation
					float labelHeight = 8.0f * dmgEffect.Label.Size.x * 0.5f /640.0f;  // 스케일을 웹을통해 640으로 고정 시켜놓았음.
					y += (labelHeight + 0.1f); // offset look up point.
					
					float temp = aqm.position.x - labelHeight;
					// Shifts the label left as x nears the right edge. Example: temp 7.6 gives
					// offset 0.95. The excess over 0.85 is 0.1, so temp drops by 0.8 to 6.8.
					float offset = Mathf.Clamp(temp / 8.0f, 0.0f, 1.0f);
					if (offset >= 0.85f) {
						offset -= 0.85f;
						temp -= (8.0f * offset);
					}
					
					dfGUIManager manager = dmgEffect.Label.GetManager();
					B1GlobalStaticValue.TempVector3.x = temp;
					B1GlobalStaticValue.TempVector3.y = y; 
					B1GlobalStaticValue.TempVector3.z = 0f;
					Vector2 displayRelativePos = manager.WorldPointToGUI(B1GlobalStaticValue.TempVector3);
					dmgEffect.Label.RelativePosition = displayRelativePos;
					
					dmgEffect.dmgController.Play();

					// The critical flag is cleared only after a number is shown, so a hit that
					// shows no number leaves it set.
					IsCriticalDamage = false;
				}
			}
			
			UpdateHealthBar();
		}
	}
	
	/// <summary>
	/// Preloads each owned drop-item prefab from the item resource path before base caching.
	/// </summary>
	public override void Cache ()
	{
		// Cache Drop Item Prefab
		if (OwnItemName != null)
		{
			for (int i = 0; i < OwnItemName.Count; i++) 
			{
				string strItemName = OwnItemName[i];
				B1ObjectHelper.gCacheManager.Load(strItemName, B1Enums.RESOURCEPATH.PATH_ITEM, false);
			}
		}

		base.Cache ();
	}

	/// <summary>
	/// Clears the skeleton animation name and loads table stats and rewards. For a boss, it applies
	/// the conquest-mode HP percent, so 5000 max HP at 60 percent gives 3000, and the bar starts at
	/// 60. It then shows the shared boss bar, raises the boss count and registers with the object
	/// manager.
	/// </summary>
	public override void Initialize ()
	{
		base.Initialize();

		if (Skel != null)
			Skel.AnimationName = "";

		AdventureModeRewardSetting ();
		
		if (IsBoss()) 
		{
			if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
				int bossHPPercent = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageBossHPPercent(B1SceneDataBridge.Instance.conquestModeStageIndex);
				HP = GetMaxHP()*bossHPPercent*0.01f;
			}

			BossHPControl = B1ObjectHelper.gValue.BossHPBar;
			if (BossHPControl != null) {
				BossHPControl.IsVisible = true;
				BossHPValue = B1ObjectHelper.GetSafeComponent<B1UIEventFloatValue>(BossHPControl);
				BossHPValue.fValue = 100f*HP/GetMaxHP();	// HP/MaxHP
			}
			B1ObjectHelper.gGameController.IncreaseAllBossCount ();	// All Boss Death Check Count++
			B1ObjectManager.Instance.AddBossNPC (this);
		}
	}
	
	/// <summary>
	/// Runs on pool return. Exp from an NPC that never died is added to lossExp. Kill, attack and
	/// drop flags are reset, and the notice object is released before base release.
	/// </summary>
	public override void Release (B1Object pureObj)
	{
		if (levelOwner != null) 
			levelOwner.RemoveNPCScrollEffectNPC(this);

		if (!_deathNoticed && B1GlobalHelper.ScoreObject != null && exp > 0) {
			B1GlobalHelper.ScoreObject.lossExp += exp;
		}

		_deathNoticed = false;
		Type = ObjectTypeDef.OTD_NPC;

		isCriticalDamage = false;
		fElapsedTime = 0;
		IsPlayAttack = false;

		levelOwner = null;
		
		_rewardBoxDropEnable = false;
		if (_rewardBoxDropNoticeObj != null)
		{
			B1ObjectManager.Instance.ReleaseObject(_rewardBoxDropNoticeObj);
			_rewardBoxDropNoticeObj = null;			
		}
		_rewardBoxDropEnable = false;	
		_powerupDropItemEnable = false;
		_infinityPointDropItemEnable = false;
		
		base.Release(pureObj);
	}

	public override void PrevFire() {}

	public override void PostFire(GameObject bullet) {}

	private void OnDestroy()
	{
	}
}
