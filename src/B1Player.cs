/*
 * B1Player is a player hero built on B1CharacterBase. Initialize picks this hero's scene character
 * by deploy slot, and Set copies its stats, weapon names and first-bullet values. UpdateWeapon
 * equips the weapon and fills Bullet[0], and setupAnimationController loops the attack animation
 * and starts the CheckedAttack then Attack coroutines, which fire once per animation loop. Each
 * frame, Update runs timed HP regeneration, the HP label position and the active and auto skill
 * timers. Incoming damage goes through Hitted (dodge, armor, percent reductions, floating text)
 * into UpdateHP, which reports to the shared player controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class B1Player : B1CharacterBase
{
	/// <summary>
	/// Assigned by Set. Its charData feeds stats, dodge and reduction percents in Hitted, bullet
	/// modifiers in PostFire and the regeneration percents.
	/// </summary>
	public B1SceneDataCharacter sceneCharData;
	
	/// <summary>
	/// Added in Awake. UpdateWeapon does nothing while this is missing.
	/// </summary>
	private B1WeaponController weaponController;
	
	/// <summary>
	/// Attack animation name. It is set from the first bullet with an animation in
	/// setupAnimationController, or from the weapon in UpdateWeapon. calcPlayBack looks it up in
	/// the skeleton data.
	/// </summary>
	private string AttackAnimation;
	
	private uint TID;
	
	private ulong groupID;
	
	[SerializeField]
	private string primaryWeaponName;
	[SerializeField]
	private string secondaryWeaponName;
	
	protected bool StopFireBulletEnable;
	
	//Animation
	public uint GetTableID() { return TID; }
	/// <summary>
	/// Slot index used by Initialize to choose the scene character (0, 1 or 2). Any other value,
	/// including the default -1, skips Set. It also picks the HP percent label.
	/// </summary>
	private int deployIndex = -1;
	/// <summary>
	/// Pause length for StopAttackDurationInernal. The coroutine resets it to 0 once it resumes.
	/// </summary>
	protected float _attackStopTime;
	protected float AttackStopRemainTime;
	public float AttackStopTime
	{
		get { return _attackStopTime; }
		set { _attackStopTime = value; }
	}

	private float _hpRecoveryPerSecAccum;
	/// <summary>
	/// Seconds accumulated toward the next 10-second regeneration tick. After each tick only the
	/// excess over 10 is kept.
	/// </summary>
	private float _hpRecoveryPerSecTimeAccum;

	/// <summary>
	/// Used in place of Armor when the hit comes from a boss or from a bullet whose root parent is
	/// a boss.
	/// </summary>
	private float _bossArmor;

	/// <summary>
	/// Percent values from charData, combined into the spawned active skill's Atk in DoActiveSkill.
	/// </summary>
	private float activeSkillAtkRatio;
	private float activeSkillAtkAdd;
	private float activeSkillAtkIncRatio;
	[SerializeField]
	private B1PlayerActiveSkill activeSkill;

	private float autoActiveSkillAtkRatio;
	private float autoActiveSkillAtkAdd;
	[SerializeField]
	private B1PlayerAutoActiveSkill autoActiveSkill;

	/// <summary>
	/// Zero means no chance interval has been rolled yet. UpdateSkillProgress rolls one between the
	/// skill's min and max, and resets it to 0 after each due chance.
	/// </summary>
	private float _curAutoActiveSkillChanceTimeSec;
	private float _curAutoActiveSkillAttackSuccessRate;
	private float _autoActiveSkillElapsedTime;

	[SerializeField]
	private string sidebarIconName;
	public string SidebarIconName { get { return sidebarIconName; } }

	[SerializeField]
	private string hpBarIconName;

    [SerializeField]
    private string _lowerBodyAnimationName;

    /// <summary>
    /// Track-1 entry for the looping lower-body animation. The walk-speed setters scale its
    /// TimeScale, and Death clears track 1.
    /// </summary>
    private Spine.TrackEntry _lowerBodyAnimTrackEntry;

	//Skill
	public B1PlayerActiveSkill ActiveSkill { get { return activeSkill; } }
	private float spWeight;
	public float SPWeight { get { return spWeight; } }
	
	//UI
	private B1UIEventFloatValue hpValue;
	private dfLabel hpLabel;
	private dfControl leaderMark;

	public B1UIEventFloatValue HPValue { get { return hpValue; } }
	public dfControl LeaderMark { get { return leaderMark; } }

	private bool isPossibleCalcHP = false;

	private Dictionary<uint, float> atkOverride;
	
	public string PrimaryWeaponName { get { return primaryWeaponName; } }
	
	internal Vector3 _DodgeEffectPosition = Vector3.zero;

	private Dictionary<ulong, float> _attackTimeFromTarget = new Dictionary<ulong, float>();
    [SerializeField]
    private float _attackRangeY = 0;
    [SerializeField]
    private float _skillActiveConditionRangeY = 1.0f;
    [SerializeField]
    private float _skillActiveConditionRangeHeight = 1.0f;
    [SerializeField]
    private float _skillActiveConditionRangeWidth = 1.0f;
    [SerializeField]
    private float _skillActiveConditionTargetCountInLevel = 1.0f;
    [SerializeField]
    private float _skillActiveConditionTargetCountInRange = 1.0f;
	/// <summary>
	/// Per-unit time scale for the lower-body track (animation duration divided by a reference
	/// speed). It is multiplied by _lowerWalkSpeed.
	/// </summary>
	private float _lowerWalkAnimBaseSpeed = 1.0f;
	private float _lowerWalkSpeed = 1.0f;

	/// <summary>
	/// 영웅공격 애니메이션중 enemy를 향해서 정지할 여유값
	/// </summary>
	public float GetAttackRangeY()
	{
		return _attackRangeY;
	}

	public float GetSkillActiveConditionRangeY() { return _skillActiveConditionRangeY; }
	public float GetSkillActiveConditionRangeHeight() { return _skillActiveConditionRangeHeight; }
	public float GetSkillActiveConditionRangeWidth() { return _skillActiveConditionRangeWidth; }
	public float GetSkillActiveConditionTargetCountInLevel() { return _skillActiveConditionTargetCountInLevel; }
	public float GetSkillActiveConditionTargetCountInRange() { return _skillActiveConditionTargetCountInRange; }
	
	/// <summary>
	/// Marks the object as a player and adds the weapon controller before base.Awake runs. It also
	/// subscribes PossibleCalcHP to the game controller's start-move event.
	/// </summary>
	protected override void Awake ()
	{
		this.Type = B1Enums.ObjectTypeDef.OTD_PLAYER;
		Landed = false;
		
		weaponController = gameObject.AddComponent<B1WeaponController>();
		B1ObjectHelper.gGameController.NotifyGameStartPlayerMove += PossibleCalcHP;

		base.Awake();
	}
	
	public ulong GroupID
	{
		set { groupID = value; }
		get { return groupID; }
	}
	
	public int DeployIndex
	{
		get { return deployIndex; }
		set
		{
			deployIndex = value;
		}
	}

	/// <summary>
	/// Returns 0 when the override map is unset or has no entry for the template ID.
	/// </summary>
	public float AtkOverride(uint templateID)
	{
		if (atkOverride != null && atkOverride.ContainsKey(templateID))
		{
			return atkOverride[templateID];
		}
		return 0f;
	}
	
	/// <summary>
	/// Loads stats from a scene character. UpdateStatus runs first so the Total* values read below
	/// are current.
	/// </summary>
	private void Set(B1SceneDataCharacter character)
	{
		sceneCharData = character;
		sceneCharData.charData.UpdateStatus();
		
		TID = sceneCharData.charData.GetTableId();
		
		B1ItemData weapon = sceneCharData.charData.GetEquippedItem(B1Enums.ItemTypeID.Weapon);
		
		// Without an equipped weapon, the character's default weapon item ID supplies the prefab,
		// sub-weapon and enchant data.
		uint weaponItemID = 0;
		if (weapon != null)
		{
			weaponItemID = weapon.GetTableId();
		}
		else
		{
			weaponItemID = B1DataNodeHelper.GetCharacterDefaultWeaponItemID(sceneCharData.charData.GetTableId());
		}
		
		primaryWeaponName = B1DataNodeHelper.GetItemPrefabName(weaponItemID);
		secondaryWeaponName = B1DataNodeHelper.GetItemSubWeaponName(weaponItemID);
		
		Level = sceneCharData.charData.GetLevel();
		MaxHP = Mathf.Floor(sceneCharData.charData.TotalHP);
		HP = MaxHP;

		// In conquest mode HP starts from MaxHP minus the damage stored for this table ID, floored
		// at 0. For example, MaxHP 1000 with 300 stored damage gives HP 700.
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
		{
			int damage = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(GetTableID());
			HP = Mathf.Max(0, (int)MaxHP - damage);
		}

		// _startHP is recorded before damagedHP is subtracted, so it does not include that scene
		// damage.
		_startHP = (int)HP;
		
		if (sceneCharData.damagedHP > 0)
			HP -= character.damagedHP;
		
		Armor = sceneCharData.charData.TotalArmor;
		_bossArmor = sceneCharData.charData.TotalBossArmor;

		// The total attack goes to Bullet[0], while Atk takes CharAtk. DoAttack uses Atk for body
		// contact.
		float ATK = sceneCharData.charData.TotalAtk;
		Atk = sceneCharData.charData.CharAtk;
		
		AtkSpeedPerSecond = 0;
		
		
		
		// An equipped weapon uses the character's total attack rate. Otherwise the rate comes from
		// the default weapon's enchant table at level 1.
		if (weapon != null)
		{
			AtkSpeedPerSecond = sceneCharData.charData.TotalAtkCountPerSec;
		}
		else
		{
			uint defaultweaponTableID = B1DataNodeHelper.GetCharacterDefaultWeaponItemID(sceneCharData.charData.GetTableId());
			uint enchentLevelKey = B1DataNodeHelper.GetItemEnchantLinkID(defaultweaponTableID);
			AtkSpeedPerSecond = (float)B1DataNodeHelper.GetItemEnchantTableAtkSpeed(enchentLevelKey,1);
		}
		
		uint itemEnchantLinkID = B1DataNodeHelper.GetItemEnchantLinkID(weaponItemID);
		
		
		// Level 1 is the enchant level used when no weapon is equipped.
		int enchantLevel = 1;
		if (weapon != null)
		{
			enchantLevel = weapon.GetLevel();
		}
		B1DataNode enchantTable = B1DataNodeHelper.GetItemEnchantTableIndexNode(itemEnchantLinkID, enchantLevel);
		
		// If no enchant row is found, Bullet[0] keeps whatever range, force, speed and playback it
		// already had.
		if (enchantTable != null)
		{
			float atkRange = B1DataNodeHelper.GetFloatAttribute(enchantTable, "AtkRange");
			float pushForce = B1DataNodeHelper.GetFloatAttribute(enchantTable, "PushForce");
			float bulletSpeed = B1DataNodeHelper.GetFloatAttribute(enchantTable, "BulletSpeed");
			float playBack = B1DataNodeHelper.GetFloatAttribute(enchantTable, "PlayBack");
			
			Bullet[0].AtkSpeed = 0;
			Bullet[0].Atk = ATK;
			Bullet[0].Range = atkRange;
			Bullet[0].PushForce = (float)pushForce;
			Bullet[0].MoveSpeed = (float)bulletSpeed;
			Bullet[0].PlayBackSpeed = playBack; 
		}

		activeSkillAtkRatio = sceneCharData.charData.ActiveSkillAtkPercent;
		activeSkillAtkAdd = sceneCharData.charData.ActiveSkillAtkAdd;
		activeSkillAtkIncRatio = sceneCharData.charData.ActiveSkillAtkIncPercent;
		// CoolTimeSec sets how long recharge lasts after UseActiveSkill.
		activeSkill.CoolTimeSec = sceneCharData.charData.ActiveSkillCoolTimeSec;

		autoActiveSkillAtkRatio = sceneCharData.charData.AutoActiveSkillAtkPercent;
		autoActiveSkillAtkAdd = sceneCharData.charData.AutoActiveSkillAtkAdd;
	}
	
	/// <summary>
	/// Rebuilds the attack animation from the first bullet that names one, then restarts the fire
	/// loop. Only that bullet is used, because of the break below.
	/// </summary>
	private void setupAnimationController()
	{
		if (animController)
		{
			animController.Clear();
			
			if (Bullet != null)
			{
				for (int i = 0; i < Bullet.Length; i++)
				{
					B1AttackData bulletItem = Bullet[i];
					if (!string.IsNullOrEmpty(bulletItem.AttackAnimation))
					{
						animController.AddAnimation(bulletItem.AttackAnimation);
						AttackAnimation = bulletItem.AttackAnimation;
						
						// With a zero or negative attack rate, no attack animation plays and no
						// attack coroutine starts.
						if (AtkSpeedPerSecond > float.Epsilon)
						{
							// Seconds per shot. For example, 2 attacks per second gives 0.5.
							FireRate = 1.0f / AtkSpeedPerSecond;
							
							calcPlayBack(0);
							
							animController.playAnimation(bulletItem.AttackAnimation, true, PlayBack);
							// Both coroutines are stopped first so a repeat call, from
							// SetAtkSpeedPerSecond or Resurrection, does not leave a second fire
							// loop running.
							StopCoroutine("Attack");
							StopCoroutine("CheckedAttack");
							StartCoroutine("CheckedAttack");
						}
						
						break;
					}
				}
			}
			
			
			if (!string.IsNullOrEmpty(_lowerBodyAnimationName)
			&& this.animController != null)
			{
				Spine.Unity.SkeletonAnimation skeleton = this.animController.GetSkeleton();
				// Track 1 lets the lower-body loop play alongside the attack animation on track 0.
				_lowerBodyAnimTrackEntry = skeleton.state.SetAnimation(1, _lowerBodyAnimationName, true);
			}
		}
	}

	public void SetAtkSpeedPerSecond(float atkSpeedPerSecond)
	{
		// Non-positive rates are ignored. Any other rate rebuilds the animation and restarts
		// firing at the new speed.
		if (atkSpeedPerSecond > float.Epsilon)
		{
			AtkSpeedPerSecond = atkSpeedPerSecond;
			setupAnimationController();
		}
	}
	
	/// <summary>
	/// Scales the attack animation so one loop lasts one attack period. nIndex selects the bullet
	/// whose correction frame is used.
	/// </summary>
	private void calcPlayBack(int nIndex)
	{
		if (animController && !string.IsNullOrEmpty(AttackAnimation))
		{
			Spine.Animation anim = Skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(AttackAnimation);
			if (anim != null)
			{
				attackAnimDuration = anim.Duration;
				// Playback equals duration times the attack rate. A 1.0 s animation at 2 attacks
				// per second plays at speed 2, finishing each loop in 0.5 s.
				PlayBack = attackAnimDuration / (1.0f / AtkSpeedPerSecond);
			}
			
			// The fire point is converted from frames at 30 fps to seconds. For example, frame 15
			// becomes 0.5 s.
			FireRateCorrectionTime = Bullet[nIndex].FireRateCorrectionFrame / 30.0f;
		}
	}
	
	/// <summary>
	/// Waits frame by frame until the hero's y is between 0 and 14 inclusive, then hands over to
	/// Attack and ends.
	/// </summary>
	private IEnumerator CheckedAttack()
	{
		while (true)
		{
			if(transform.position.y >  14.000f) { yield return B1GlobalStaticValue.frameWait; continue; }
			if (transform.position.y < 0f) {yield return B1GlobalStaticValue.frameWait; continue;}
			
			StartCoroutine("Attack");
			StopCoroutine("CheckedAttack");
			break;
		}
	}
	
	/// <summary>
	/// Halts the fire loop for the given seconds. It then resumes through CheckedAttack, so the
	/// height check applies again.
	/// </summary>
	public void StopAttackDuration(float attackStopTime)
	{
		this._attackStopTime = attackStopTime;
		StartCoroutine("StopAttackDurationInernal");
	}
	
	private IEnumerator StopAttackDurationInernal()
	{
		//attack을 멈추고.., 시간이 지나면 다시 시작
		StopCoroutine("Attack");

		//stop
		yield return new WaitForSeconds(_attackStopTime);
		
		//resume
		_attackStopTime = 0.0f;
		StartCoroutine("CheckedAttack");
	}
	
	private IEnumerator Attack()
	{
		while (true)
		{
			// Fire once per attack-animation loop: wait until the loop wraps to before the fire
			// point (FireRateCorrectionFrame at 30 fps, less 1/48 s of lead), start Fire, which
			// waits for the fire point itself, then wait until the track passes that point.
			while(Skel != null && (Skel.state.GetCurrent(0) != null && Skel.state.GetCurrent(0).TrackTime % attackAnimDuration >= FireRateCorrectionTime - 0.020833334f ))
				yield return B1GlobalStaticValue.frameWait;
			
			// The loop ends for good once the hero is destroyed or Bullet[0] has no fire frame.
			// Only setupAnimationController or the resume path restarts it.
			if(IsDestroy == true) break;
			if(Bullet[0].FireRateCorrectionFrame == 0) break;
			// Refreshes PlayBack and the fire point from the current attack rate before each shot.
			calcPlayBack(0);
			StartCoroutine("Fire", 0);
			
			while(Skel != null && (Skel.state.GetCurrent(0) != null && Skel.state.GetCurrent(0).TrackTime % attackAnimDuration <= FireRateCorrectionTime - 0.020833334f) )
				yield return B1GlobalStaticValue.frameWait;
			
		}
	}
	
	/// <summary>
	/// Handles body contact between this hero and Target, damaging both sides. It always returns
	/// true, including when either side ignores the other's type.
	/// </summary>
	public override bool DoAttack(B1ObjectStatus Target)
	{
		if (Target.IsIgnoreObjectType(Type) || IsIgnoreObjectType(Target.Type))
		{
			return true;
		}
		
		float incomingAtk = 0;
		float nTargetBodyPowerPerSec = 0;
		
		if(Target.IsNPC())	{
			B1NPC npc = Target as B1NPC;
			incomingAtk = npc.Atk;
			nTargetBodyPowerPerSec = npc.GetBodyAtkSpeedPerSecond();
		}
		else	{
			incomingAtk = Target.Atk;
			nTargetBodyPowerPerSec = Target.AtkSpeedPerSecond;
		}
		
		// Uses the character attack (CharAtk), not the bullet's total attack. Invincibility zeroes
		// damage in both directions.
		float _myAtk = Atk;
		if (Invincible)
		{
			incomingAtk = 0;
			_myAtk = 0;
		}
		
		// On first contact with a target, both sides are hit at once and the contact time is
		// stored under its GameID.
		if (!_attackTimeFromTarget.ContainsKey(Target.GameID))
		{
			Hitted(incomingAtk, 0, Target);
			_attackTimeFromTarget.Add(Target.GameID, Time.time);
			
			Target.Hitted(_myAtk, 0, this);
			
			if (incomingAtk > 0 || _myAtk > 0)
			{
				B1ObjectHelper.SpawnDamageObject(this, Target);
			}
		}
		else
		{
			float elapsedTime = Time.time - _attackTimeFromTarget[Target.GameID];
			// Repeat hits need one full period of the target's body attack rate. A rate of 0 makes
			// the period infinite in float math, so only the first contact hits.
			if (elapsedTime >= 1.0f / nTargetBodyPowerPerSec)
			{
				Hitted(incomingAtk, 0, Target);
				// The stored time advances by whole periods so leftover time carries over. At rate
				// 2 (period 0.5 s) with 1.2 s elapsed, it advances 1.0 s and 0.2 s counts toward
				// the next hit.
				_attackTimeFromTarget[Target.GameID] += elapsedTime - (elapsedTime % (1.0f / nTargetBodyPowerPerSec));
				
				Target.Hitted(_myAtk, 0, this);
				if (incomingAtk > 0 || _myAtk > 0)
				{
					if (!Invincible)
					{
						B1ObjectHelper.SpawnDamageObject(this, Target);
					}
				}
			}
		}
		return true;
	}

	public void PossibleCalcHP()
	{
		isPossibleCalcHP = true;
	}

	/// <summary>
	/// Called every frame from Update. It heals only while visible, while team HP is above 0 and
	/// below its maximum, and while the hero has a regeneration percent. The 10-second timer
	/// advances only while all of these hold.
	/// </summary>
	public void UpdateHPRecoveryPerSec()
	{	
        if (IsVisible == false)
        {
            return;
        }

        if (B1ObjectHelper.gPlayerController.HeroTeamHPCur <= 0.0f)
        {
            return;
        }

        if (sceneCharData.charData.TotalHPRecoveryPercentPer10Second > 0.0f &&
            B1ObjectHelper.gPlayerController.HeroTeamHPCur < B1ObjectHelper.gPlayerController.HeroTeamHPMax)
        {
            _hpRecoveryPerSecTimeAccum += Time.deltaTime;
            if (_hpRecoveryPerSecTimeAccum >= 10.0f)
            {
                _hpRecoveryPerSecTimeAccum -= 10.0f;
                // A tick heals the percent of max HP, at least 1, capped at the HP missing. For
                // example, MaxHP 2000 at 1.5 percent heals 30.
                float recoveryHP = Mathf.Max(1, GetMaxHP() * sceneCharData.charData.TotalHPRecoveryPercentPer10Second * 0.01f);
                _hpRecoveryPerSecAccum -= recoveryHP;
                if (recoveryHP + HP > GetMaxHP())
                {
                    recoveryHP = GetMaxHP() - HP;
                }
                HP = Mathf.Min(HP + recoveryHP, GetMaxHP());
                // The same amount is added to the team HP total kept by the player controller.
                B1ObjectHelper.gPlayerController.ApplyHeroTeamHP(recoveryHP);
				
                // A hero already at full HP heals 0 here, so no effect or label is shown.
                if (recoveryHP >= 1.0f)
                {
                    ShowHPRecoveryEffect(recoveryHP);
                }
            }
        }
    }

	/// <summary>
	/// Uses the same heal formula and capping as timed regeneration. It heals once for an NPC
	/// target whose IsKillCheck is true.
	/// </summary>
	public void ApplyHPAbsorbPerMonsterKill(B1ObjectStatus Target)
	{
        if (B1ObjectHelper.gPlayerController.HeroTeamHPCur <= 0.0f)
        {
            return;
        }
        
        if (sceneCharData.charData.TotalHPRecoveryPercentPerMonsterKill > 0.0f && Target.IsNPC() == true)
        {
            B1NPC npc = (B1NPC)Target;
            if (npc.IsKillCheck() == true)
            {
                float recoveryHP = Mathf.Max(1, GetMaxHP() * sceneCharData.charData.TotalHPRecoveryPercentPerMonsterKill * 0.01f);
                if (recoveryHP + HP > GetMaxHP())
                {
                    recoveryHP = GetMaxHP() - HP;
                }
                HP = Mathf.Min(HP + recoveryHP, GetMaxHP());
                B1ObjectHelper.gPlayerController.ApplyHeroTeamHP(recoveryHP);
				
                if (recoveryHP >= 1.0f)
                {
                    ShowHPRecoveryEffect(recoveryHP);
                }
			}
		}
	}

	public void ApplyHPAbsorbPerMonsterHit(B1ObjectStatus Target, float damage)
	{
	}
	
	/// <summary>
	/// Spawns the recovery effect parented to the hero and shows a "+N" floating label above it.
	/// </summary>
	public void ShowHPRecoveryEffect(float hp)
	{
		if (string.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_HPRecovery) == false)
		{
			B1BoundingBox bbox = getCurrentBoundingBox();
			float y = 0f;
			if (bbox == null)
			{
				y = cachedTransform.position.y;
			}
			else
			{
				y = bbox.getMax().y;
			}

			GameObject gobj = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_HPRecovery,
			                                                         GetCachedTransform().position, Quaternion.identity);
			if (gobj != null)
			{
				gobj.transform.parent = GetCachedTransform();
			}
		}
		
		
		B1GlobalValue.FloatingText FTlabel = B1ObjectHelper.gValue.HPRecoveryLabelEffect;
		if (FTlabel != null)
		{
			FTlabel.Label.Opacity = 1.0f;
			B1GlobalHelper.SetVisible(FTlabel.Label, true);
			
			// Rounds up for display, so 12.3 HP shows as "+13".
			string txt = B1StringHelper.StrBuilder.Append("+").Append(Mathf.CeilToInt(hp)).ToString();
			B1GlobalHelper.SetText(FTlabel.Label, txt, true);
			
			float y = 0f;
			B1BoundingBox bbox = getCurrentBoundingBox();
			if (bbox == null)
			{
				y = GetCachedTransform().position.y;
			}
			else
			{
				y = bbox.getMax().y;
			}
			
			// Label width is converted to world units at 8 per 640 GUI pixels, halved. An 80-pixel
			// label gives 0.5.
			float elementHalfWidth = 8.0f * FTlabel.Label.Size.x * 0.5f / 640.0f;
			y = y + elementHalfWidth + 0.1f;
			
			float x = GetCachedTransform().position.x - elementHalfWidth;
			
			// x is taken as a fraction of 8 units. Past 0.85 the label is pulled left by the
			// excess: x 7.6 gives 0.95, so it moves 0.8 to 6.8.
			float rX = Mathf.Clamp(x / 8.0f, 0.0f, 1.0f);
			if (rX >= 0.85f)
			{
				rX -= 0.85f;
				x -= 8.0f * rX;
			}
			
			dfGUIManager manager = FTlabel.Label.GetManager();
			B1GlobalStaticValue.TempVector3.x = x;
			B1GlobalStaticValue.TempVector3.y = y;
			B1GlobalStaticValue.TempVector3.z = 0f;
			Vector3 gui = manager.WorldPointToGUI(B1GlobalStaticValue.TempVector3);
			FTlabel.Label.RelativePosition = gui;
			
			
			FTlabel.dmgController.Play();
		}
	}
	
	/// <summary>
	/// Re-equips both weapons and copies the primary weapon's first attack entry into
	/// AttackAnimation and Bullet[0]. Nothing changes if the controller or the primary weapon
	/// object is missing.
	/// </summary>
	public void UpdateWeapon(string _primaryWeaponName, string _secondaryWeaponName)
	{
		if (weaponController)
		{
			primaryWeaponName = _primaryWeaponName;
			secondaryWeaponName = _secondaryWeaponName;
			
			weaponController.Empty();
			weaponController.changeWeapon(primaryWeaponName);
			weaponController.changeWeapon(secondaryWeaponName);
			
			
			GameObject gobj = weaponController.getWeapon(primaryWeaponName);
			if (gobj)
			{
				B1Weapon weapon = B1ObjectHelper.GetSafeComponent<B1Weapon>(gobj);
				
				AttackAnimation = weapon.BaseInfo.AttackAnimation[0];
				Bullet[0].Data.Obj = weapon.BaseInfo.BulletObject[0];
				Bullet[0].Ratio = weapon.BaseInfo.BulletRatio[0];
				Bullet[0].Data.Offset = weapon.BaseInfo.BulletOffset[0];
				Bullet[0].FireRateCorrectionFrame = weapon.BaseInfo.FireRateCorrectionFrame[0];
				
				if (Bullet != null && Bullet[0].Data != null)
					if (Bullet[0].Data.Obj != null && Bullet[0].Data.Obj.Length > 0)
				{
					// Preloads the bullet prefab through the cache manager so the first shot does
					// not load it.
					B1ObjectHelper.gCacheManager.Load(Bullet[0].Data.Obj, Bullet[0].Data.Path, false, -1);
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns the active skill object at the hero's position plus its offset. It returns true
	/// whenever the skill names an object, even if spawning produced nothing, and false otherwise.
	/// </summary>
	public bool DoActiveSkill()
	{
		PrevDoActiveSkill();
		
		if (string.IsNullOrEmpty(activeSkill.Data.Obj) == false)
		{
			GameObject gobj =
				B1ObjectManager.Instance.ObjectWithoutInitial(activeSkill.Data.Obj, transform.position + activeSkill.Data.Offset, Quaternion.identity);

			if (gobj != null)
			{
				B1ObjectStatus status = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(gobj);
				if (status != null)
				{
					status.Parent = this;
					
					// Skill attack is (bullet attack × ratio% + add) × (1 + increase%). With 100
					// attack, 150%, +20 and 10% increase, this gives 187.
					status.Atk = ((Bullet[0].Atk*(activeSkillAtkRatio * 0.01f) + activeSkillAtkAdd) * (1f + activeSkillAtkIncRatio * 0.01f));
					status.Initialize();

					if(status.Attach == true)
					{
						gobj.transform.parent = cachedTransform.transform;
					}

					status.Parent = this;
					
					// This hook runs only when the spawned object has a status component.
					// PrevDoActiveSkill runs on every call.
					PostDoActiveSkill(gobj);
				}
			}
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Clears the lower-body track before the base death handling.
	/// </summary>
	public override bool Death()
	{
		Spine.Unity.SkeletonAnimation skeleton = this.animController.GetSkeleton();
		skeleton.state.ClearTrack(1);
		
		var ret = base.Death();
		return ret;
	}
	
	/// <summary>
	/// Clears the death flags and rebuilds the animation, which restarts the fire loop and the
	/// lower-body track.
	/// </summary>
	public void Resurrection()
	{
		LandedObject(false);
		IsDestroy = false;
		IsPlayingDeathScript = false;
		setupAnimationController();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	/// <summary>
	/// Runs the base update first, then regeneration, HP label placement and skill timers, in that
	/// order.
	/// </summary>
	protected override void Update ()
	{
		base.Update ();
		
		UpdateHPRecoveryPerSec();
		UpdateUIHPPercentPosition();
		UpdateSkillProgress();
	}
	
	/// <summary>
	/// Drives the active skill's three states: activating, where the bar shrinks; recharging, where
	/// the bar refills; and ready, where the bar is hidden and the ready effect spins.
	/// </summary>
	private void UpdateSkillProgress()
	{
		if (activeSkill.skillActivating == true)
		{
			if (activeSkill.skillActiveEffectTransform.gameObject.activeSelf == true)
			{
				activeSkill.skillActiveEffectTransform.gameObject.SetActive(false);
			}
			
			activeSkill.skillActivatingRemainTime -= Time.deltaTime;
			if (activeSkill.skillActivatingRemainTime > 0f)
			{
				if (activeSkill.SkillProgressBG.activeSelf == false)
				{
					activeSkill.SkillProgressBG.SetActive(true);
				}
				
				Vector3 scale = activeSkill.SkillProgressFGTransform.localScale;
				// Bar fraction is remaining over total activation time. For example, 3 s left of 5
				// gives 0.6.
				scale.x = activeSkill.skillActivatingRemainTime / activeSkill.skillActivatingTime;
				activeSkill.SkillProgressFGTransform.localScale = scale;
			}
			else
			{
				if (activeSkill.SkillProgressBG.activeSelf == true)
				{
					activeSkill.SkillProgressBG.SetActive(false);
				}
				activeSkill.skillActivating = false;
				// Remaining time is zero or below here, so the overshoot is taken off the
				// cooldown. Recharge counts down only after activation ends, because the branches
				// are exclusive.
				activeSkill.rechargeRemainTime += activeSkill.skillActivatingRemainTime;
			}
		}
		else if (activeSkill.rechargeRemainTime > 0f)
		{
			if (activeSkill.skillActiveEffectTransform.gameObject.activeSelf == true)
			{
				activeSkill.skillActiveEffectTransform.gameObject.SetActive(false);
			}
			
			activeSkill.rechargeRemainTime -= Time.deltaTime;
			if (activeSkill.rechargeRemainTime < 0f)
			{
				activeSkill.rechargeRemainTime = 0f;
			}
			Vector3 scale = activeSkill.SkillProgressFGTransform.localScale;
			// Bar fraction is the elapsed share of the cooldown. For example, 2 s left of 8 gives
			// 0.75.
			scale.x = (activeSkill.CoolTimeSec - activeSkill.rechargeRemainTime) / activeSkill.CoolTimeSec;
			activeSkill.SkillProgressFGTransform.localScale = scale;
		}
		else
		{
			if (activeSkill.SkillProgressBG.activeSelf == true)
			{
				activeSkill.SkillProgressBG.SetActive(false);
			}
			
			if (activeSkill.skillActiveEffectTransform.gameObject.activeSelf == false)
			{
				activeSkill.skillActiveEffectTransform.gameObject.SetActive(true);
			}
			
			activeSkill.skillActiveEffectTransform.Rotate(Vector3.forward, -360.0f * Time.deltaTime);
		}

		if (autoActiveSkill != null)
		{
			// The auto skill timer runs every frame, whether or not a chance later fires.
			_autoActiveSkillElapsedTime += Time.deltaTime;

			if (_curAutoActiveSkillChanceTimeSec == 0)
			{
				_curAutoActiveSkillChanceTimeSec = B1GlobalHelper.GetRandom(autoActiveSkill.chanceTimeSecMin, autoActiveSkill.chanceTimeSecMax);
			}

			if (_autoActiveSkillElapsedTime >= _curAutoActiveSkillChanceTimeSec)
			{
				// The excess past the chance time carries into the next interval, which is rolled
				// again on the next frame.
				_autoActiveSkillElapsedTime -= _curAutoActiveSkillChanceTimeSec;
				
				_curAutoActiveSkillChanceTimeSec = 0;

				if (IsDestroy == true) return ;

				// Each chance fires only below y 14, with an active skill level of at least 1, and
				// with a phase index inside DataList that names an object. Otherwise the chance is
				// used up without firing.
				if (GetCachedTransform().position.y < 14.0f)
				{
					int skillLevel = sceneCharData.charData.GetActiveSkillLevel();
					if (skillLevel >= 1)
					{
						int phase = sceneCharData.charData.GetCalculatedAutoActiveSkillPhaseIndex();

						if (phase < autoActiveSkill.DataList.Length
						    && string.IsNullOrEmpty(autoActiveSkill.DataList[phase].Obj) == false)
						{
							B1ObjectSpawn bulletData = autoActiveSkill.DataList[phase];
							
							GameObject gobj =
								B1ObjectManager.Instance.ObjectWithoutInitial(bulletData.Obj, transform.position + bulletData.Offset, Quaternion.identity);

							if (gobj != null)
							{
								B1ObjectStatus status = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(gobj);
								if (status != null)
								{
									// Auto skill attack is bullet attack × ratio% + add, with no
									// increase percent applied.
									status.Atk = ((Bullet[0].Atk*(autoActiveSkillAtkRatio * 0.01f) + autoActiveSkillAtkAdd));
									
									status.Parent = this;
									status.Initialize();
									
									if(status.Attach == true)
									{
										gobj.transform.parent = cachedTransform.transform;
									}
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Allowed only while not activating and with recharge finished. On success it starts the
	/// activation timer, counts the use on the score object and sets the full cooldown.
	/// </summary>
	public bool UseActiveSkill()
	{
		if (activeSkill.skillActivating == false &&
		    activeSkill.rechargeRemainTime <= 0f)
		{
			if (DoActiveSkill() == true)
			{
				activeSkill.skillActivating = true;
				activeSkill.skillActivatingRemainTime = activeSkill.skillActivatingTime;
			
				if (B1GlobalHelper.ScoreObject != null)
				{
					B1GlobalHelper.ScoreObject.SkillUseCount = B1GlobalHelper.ScoreObject.SkillUseCount + 1;
				}
			
				activeSkill.rechargeRemainTime = activeSkill.CoolTimeSec;

				return true;
			}
		}

		return false;
	}
	
	public override void PrevFire()
	{
		
	}
	
	/// <summary>
	/// Copies the hero's critical, critical damage, boss damage and armor-ignore percents onto each
	/// player bullet fired, and sets this hero as owner.
	/// </summary>
	public override void PostFire(GameObject bullet)
	{
		B1Bullet_Player b1bullet = B1ObjectHelper.GetSafeComponent<B1Bullet_Player>(bullet);
		if (b1bullet != null)
		{
			b1bullet.CriticalRatio = sceneCharData.charData.TotalCriticalPercent;
			b1bullet.CriticalDamageRatio = sceneCharData.charData.TotalCriticalDamagePercent;
			b1bullet.BossAtkIncRatio = sceneCharData.charData.TotalBossAtkIncPercent;
			
			b1bullet.armorIgnorePercent = sceneCharData.charData.TotalArmorIgnorePercent;
			
			b1bullet.SetOwnerPlayer(this);
		}
	}
	
	public virtual void PrevDoActiveSkill()
	{
		
	}
	
	public virtual void PostDoActiveSkill(GameObject bullet)
	{
	}
	
	/// <summary>
	/// Applies positive damage unless invincible or invisible. It passes the raw damage and the
	/// overflow past current HP to the player controller.
	/// </summary>
	public void UpdateHP(float nDamage)
	{
		if (!Invincible && IsVisible)
		{
			if (nDamage > 0)
			{
				// Overflow is damage beyond current HP. For example, 80 damage at 50 HP gives 30
				// overflow and leaves HP at 0.
				float damage = Mathf.Max(0, nDamage - HP);
				
				HP = Mathf.Max(0, Mathf.Floor(HP - nDamage));

				if (IsDestroy == false)
				{
					Damage();
				}
				UpdateUIHPPercentText();
				
				B1ObjectHelper.gPlayerController.DamagePlayer(nDamage, damage, this);
			}
		}
	}
	
	/// <summary>
	/// Handles damage to the hero. It rolls dodge first, then reduces damage by armor and percent
	/// reductions, shows the damage text and passes the result to UpdateHP.
	/// </summary>
	public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
	{
		if (!Invincible && IsVisible)
		{
            if (sceneCharData.charData.TotalDodgeIncPercent > 0)
            {
                float random = UnityEngine.Random.Range(0f, 100f);
                // A roll from 0 to 100 at or under the dodge percent dodges. The hit is then
                // dropped entirely after the dodge effect and label.
                if (random <= sceneCharData.charData.TotalDodgeIncPercent)
                {
                    // show dodge effect
                    if (string.IsNullOrEmpty(B1ObjectHelper.gValue.Eff_Dodge) == false)
                    {
                        B1BoundingBox bbox = getCurrentBoundingBox();
                        float y = 0f;
                        if (bbox == null)
                        {
                            y = cachedTransform.position.y;
                        }
                        else
                        {
                            y = bbox.getMax().y;
                        }
                        
                        this._DodgeEffectPosition = this.transform.position;
                        GameObject gobj = B1ObjectManager.Instance.InitialObject(B1ObjectHelper.gValue.Eff_Dodge,
                                                                                 this._DodgeEffectPosition, Quaternion.identity);
                        if (gobj != null)
                        {
                            gobj.transform.parent = cachedTransform;
                        }
                    }


                    B1GlobalValue.FloatingText FTlabel = B1ObjectHelper.gValue.DodgeLabelEffect;
                    if (FTlabel != null)
                    {                   
                        B1GlobalHelper.SetVisible(FTlabel.Label, true);
                        
                        float y = 0f;
                        B1BoundingBox bbox = getCurrentBoundingBox();
                        if (bbox == null)
                        {
                            y = cachedTransform.position.y;
                        }
                        else
                        {
                            y = bbox.getMax().y;
                        }
                        
                        float elementHalfWidth = 8.0f * FTlabel.Label.Size.x * 0.5f / 640.0f;
                        y = y + 1.0f;
                        
                        float x = cachedTransform.position.x - elementHalfWidth;
                        
                        float rX = Mathf.Clamp(x / 8.0f, 0.0f, 1.0f);
                        if (rX >= 0.85f)
                        {
                            rX -= 0.85f;
                            x -= 8.0f * rX;
                        }
                        
                        dfGUIManager manager = FTlabel.Label.GetManager();
                        B1GlobalStaticValue.TempVector3.x = x;
                        B1GlobalStaticValue.TempVector3.y = y;
                        B1GlobalStaticValue.TempVector3.z = 0f;
                        Vector3 gui = manager.WorldPointToGUI(B1GlobalStaticValue.TempVector3);
                        FTlabel.Label.RelativePosition = gui;
                        
                        
                        FTlabel.dmgController.Play();
                    }
                    return;
                }
            }
			float totalDmgIncPercent = 0.0f;
			float totalDmgDecPercent = 0.0f;
			float totalDmgDecPercent2 = 0.0f;
			
			bool isBossAttack = false;
			if (Attacker.IsNPC())
			{
				isBossAttack = (Attacker as B1NPC).IsBoss();
			}
			else if (Attacker.IsBullet() && Attacker.RootParent != null)
			{
				isBossAttack = Attacker.RootParent.IsNPC() && (Attacker.RootParent as B1NPC).IsBoss();
			}
			
			// The attacker's root parent supplies the level used for the armor ratio.
			B1ObjectStatus attackTarget = Attacker.RootParent as B1ObjectStatus;
			
			if (isBossAttack)
			{
				float armorRatio = B1GlobalHelper.ArmorToRatio(_bossArmor, attackTarget.Level, sceneCharData.charData.TotalArmorIgnorePercent);
				nDamage -= nDamage * armorRatio;
			}
			else
			{
				float armorRatio = B1GlobalHelper.ArmorToRatio(Armor, attackTarget.Level, sceneCharData.charData.TotalArmorIgnorePercent);
				nDamage -= nDamage * armorRatio;
			}
			
			if (sceneCharData.charData.TotalDamageDecPercent > 0)
			{
				totalDmgDecPercent += sceneCharData.charData.TotalDamageDecPercent;
				totalDmgDecPercent2 += sceneCharData.charData.TotalDamageDecPercent;
			}
			
			// NPC body attacks count as short-distance. NPC bullets use short or long distance
			// according to their IsShortDistanceBullet flag.
			if (sceneCharData.charData.TotalShortDistanceDamageDecPercent > 0 || 
				sceneCharData.charData.TotalLongDistanceDamageDecPercent > 0)
			{
				if (Attacker.IsNPC())
				{
					totalDmgDecPercent += sceneCharData.charData.TotalShortDistanceDamageDecPercent;
					totalDmgDecPercent2 += sceneCharData.charData.TotalShortDistanceDamageDecPercent;
				}
				else if (Attacker.IsNPCBullet())
				{
					B1Bullet_NPC PNPCBullet = Attacker as B1Bullet_NPC;
					if (PNPCBullet.IsShortDistanceBullet)
					{
						totalDmgDecPercent += sceneCharData.charData.TotalShortDistanceDamageDecPercent;
						totalDmgDecPercent2 += sceneCharData.charData.TotalShortDistanceDamageDecPercent;
					}
					else
					{
						totalDmgDecPercent += sceneCharData.charData.TotalLongDistanceDamageDecPercent;
						totalDmgDecPercent2 += sceneCharData.charData.TotalLongDistanceDamageDecPercent;
					}
				}
			}
			
			totalDmgIncPercent = Mathf.Clamp(totalDmgIncPercent, 0.0f, 100.0f);
			totalDmgDecPercent = Mathf.Clamp(totalDmgDecPercent, 0.0f, 100.0f);
			totalDmgDecPercent2 = Mathf.Clamp(totalDmgDecPercent2, 0.0f, 100.0f);
			
			// These percents are on a 0 to 100 scale, so they are scaled to a fraction and the
			// factor is kept at least 0.
			nDamage = Mathf.Floor(nDamage * Mathf.Max(1.0f - totalDmgDecPercent * 0.01f, 0.0f));
			// Each factor is applied and floored in turn. With 100 damage and a 10 percent
			// reduction in both totals, this gives 90, then 81.
			nDamage = Mathf.Floor(nDamage * Mathf.Max(1.0f - totalDmgDecPercent2 * 0.01f, 0.0f));
			
			if (nDamage > 0)
			{
				B1GlobalValue.FloatingText FTlabel = B1ObjectHelper.gValue.PlayerDmgEffect;
				if (FTlabel != null)
				{
					FTlabel.Label.Opacity = 1.0f;
					B1GlobalHelper.SetVisible(FTlabel.Label, true);
					// Shown as the negated whole number, so 81 damage reads "-81".
					string txt = (-(int)nDamage).ToString();
					B1GlobalHelper.SetText(FTlabel.Label, txt, true);
					
					float y = 0f;
					B1BoundingBox bbox = getCurrentBoundingBox();
					if (bbox == null)
					{
						y = cachedTransform.position.y;
					}
					else
					{
						y = bbox.getMax().y;
					}
					
					float elementHalfWidth = 8.0f * FTlabel.Label.Size.x * 0.5f / 640.0f;
					y = y + elementHalfWidth + 0.1f;
					
					float x = cachedTransform.position.x - elementHalfWidth;
					
					float rX = Mathf.Clamp(x / 8.0f, 0.0f, 1.0f);
					if (rX >= 0.85f)
					{
						rX -= 0.85f;
						x -= 8.0f * rX;
					}
					
					dfGUIManager manager = FTlabel.Label.GetManager();
					B1GlobalStaticValue.TempVector3.x = x;
					B1GlobalStaticValue.TempVector3.y = y;
					B1GlobalStaticValue.TempVector3.z = 0f;
					Vector3 gui = manager.WorldPointToGUI(B1GlobalStaticValue.TempVector3);
					FTlabel.Label.RelativePosition = gui;
					
					
					FTlabel.dmgController.Play();
					
				}
			}
			UpdateHP(nDamage);
		}
	}
	
	/// <summary>
	/// Only in infinity mode, and only while this slot's HP label is visible, the label is kept
	/// centered vertically on the hero's bounding box.
	/// </summary>
	public void UpdateUIHPPercentPosition()
	{
        if (IsVisible == false)
        {
            return;
        }

		if (B1SceneDataBridge.Instance.startGameMode != B1Enums.GameMode.GAMEMODE_INFINITY)
		{
			return;
		}
		
		B1Player PBaseCharacter = this;
		B1GlobalValue.FloatingText FTLabel = null;
		FTLabel = B1ObjectHelper.gValue.GetHPPercentLabelEffect(PBaseCharacter.DeployIndex);
		if (FTLabel != null && FTLabel.Label.IsVisible == true)
		{
			float y = 0f;
			B1BoundingBox bbox = PBaseCharacter.getCurrentBoundingBox();
			if (bbox == null)
			{
				y = PBaseCharacter.GetCachedTransform().position.y;
			}
			else
			{
				y = (bbox.getMax().y + bbox.getMin().y) / 2;
			}
		
			float elementHalfWidth = 8.0f * FTLabel.Label.Size.x * 0.5f / 640.0f;
			float x = PBaseCharacter.GetCachedTransform().position.x - elementHalfWidth;
			
			dfGUIManager manager = FTLabel.Label.GetManager();
			B1GlobalStaticValue.TempVector3.x = x;
			B1GlobalStaticValue.TempVector3.y = y;
			B1GlobalStaticValue.TempVector3.z = 0f;
			Vector3 gui = manager.WorldPointToGUI(B1GlobalStaticValue.TempVector3);
			FTLabel.Label.RelativePosition = gui;
			
		}
	}
	
	/// <summary>
	/// In infinity mode the slot's label shows "♡N%" below full HP and is hidden at full. HPRate
	/// 0.456 shows 45%.
	/// </summary>
	public void UpdateUIHPPercentText()
	{
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
		{
			B1Player PBaseCharacter = this;
			B1GlobalValue.FloatingText FTLabel = null;
			FTLabel = B1ObjectHelper.gValue.GetHPPercentLabelEffect(PBaseCharacter.DeployIndex);
			if (FTLabel != null)
			{
				if (PBaseCharacter.HPRate < 1.0f)
				{
					B1GlobalHelper.SetVisible(FTLabel.Label, true);
					int hpper = Mathf.Max(0, Mathf.FloorToInt(PBaseCharacter.HPRate * 100f));
					string text = B1StringHelper.StrBuilder.Append("♡").Append(hpper).Append("%").ToString();
					B1GlobalHelper.SetText(FTLabel.Label, text, true);
					
					// From 30 percent up, the label is white and animated. Below 30 percent the
					// animation controller is stopped and disabled, and the label is forced on in
					// opaque red so it stays visible.
					if (PBaseCharacter.HPRate >= 0.3f)
					{
						FTLabel.Label.Color = Color.white;
						FTLabel.dmgController.Play();
					}
					else
					{
						FTLabel.dmgController.Stop();
						FTLabel.dmgController.enabled = false;
						FTLabel.Label.gameObject.SetActive(true);
						FTLabel.Label.Enable();
						FTLabel.Label.Color = Color.red;
						FTLabel.Label.Opacity = 1.0f;
					}
				}
				else {
					FTLabel.Label.IsVisible = false;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Preloads the active skill object and every auto skill object before the base caching.
	/// </summary>
	public override void Cache()
	{
		if (activeSkill != null && activeSkill.Data != null
			&& string.IsNullOrEmpty(activeSkill.Data.Obj) == false)
		{
			B1ObjectHelper.gCacheManager.Load(activeSkill.Data.Obj, activeSkill.Data.Path, false, -1);
		}

		if (autoActiveSkill != null)
		{
			for (int i = 0; i < autoActiveSkill.DataList.Length; ++i)
			{
				B1ObjectSpawn bulletData = autoActiveSkill.DataList[i];
				if (string.IsNullOrEmpty(bulletData.Obj) == false)
				{
					B1ObjectHelper.gCacheManager.Load(bulletData.Obj, bulletData.Path, false, -1);
				}
			}
		}

		base.Cache ();
	}

	/// <summary>
	/// Slot 0 uses the leader, slot 2 the third character, and slot 1 the secondary or, failing
	/// that, the third. Set must run before UpdateWeapon, which uses the weapon names it writes,
	/// and UpdateWeapon fills the Bullet[0] data that setupAnimationController relies on.
	/// </summary>
	public override void Initialize()
	{
		if (DeployIndex == 0)
		{
			if (B1SceneDataBridge.Instance.leader.ID > 0)
				Set(B1SceneDataBridge.Instance.leader);
		}
		else if (DeployIndex == 1)
		{
			if (B1SceneDataBridge.Instance.secondary.ID > 0 && B1SceneDataBridge.Instance.secondary.ID != uint.MaxValue)
				Set(B1SceneDataBridge.Instance.secondary);
			else if (B1SceneDataBridge.Instance.third.ID > 0 && B1SceneDataBridge.Instance.third.ID != uint.MaxValue)
				Set(B1SceneDataBridge.Instance.third);
		}
		else if (DeployIndex == 2)
		{
			if (B1SceneDataBridge.Instance.third.ID > 0)
				Set(B1SceneDataBridge.Instance.third);
		}
		
		UpdateWeapon(primaryWeaponName, secondaryWeaponName);
		setupAnimationController();

		UpdateHP(0f);

		base.Initialize();
	}

	public void SetLowerWalkAnimBaseSpeed(float speed)
	{
		if (_lowerBodyAnimTrackEntry != null)
		{
			// Base scale is animation duration over speed. A 1.2 s loop at speed 2.4 gives 0.5,
			// and the current walk speed is then reapplied.
			_lowerWalkAnimBaseSpeed = _lowerBodyAnimTrackEntry.Animation.duration / speed;
			SetWalkAnimSpeed(_lowerWalkSpeed);
		}
	}
	
	public void SetWalkAnimSpeed(float speed)
	{
		if (_lowerBodyAnimTrackEntry != null)
		{
			_lowerWalkSpeed = speed;
			// Track time scale is base times walk speed. The speed is stored only while the
			// lower-body track exists.
			_lowerBodyAnimTrackEntry.TimeScale = _lowerWalkAnimBaseSpeed * _lowerWalkSpeed;
		}
	}

	public override void Release (B1Object pureObj)
	{
		base.Release (pureObj);
	}
}
