/*
 * Keeps the per-scene shared state for combat feedback: pools of floating text labels, the boss HP
 * bar, the leader HP readout, preloading of item and effect resources, and the fade-out of dead
 * NPCs. Awake clones each label template into a fixed-size pool, sets each clone's draw order, and
 * hides it. The getter properties then hand slots out in ring order, re-showing each slot at its
 * template's position. The boss HP methods share BossHPCur and BossHPMax and push a percentage to
 * the progress value after every change. NpcDeathDespawn starts the NpcDespawn coroutine, which
 * fades the NPC's alpha to zero and then releases it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class B1GlobalValue : MonoBehaviour
{
	/// <summary>
	/// One pooled label: the cloned control, the tween component whose IsPlaying state marks the
	/// slot as busy, and the clone's transform, kept so a slot can be moved without looking it up
	/// again.
	/// </summary>
	public class FloatingText
	{
		public dfControl Label;
		public B1SimpleTweenComponent dmgController;
		public Transform cachedTransform;
	}
	/// <summary>
	/// Each pool list stays null until Awake builds it, and Awake skips a pool when its template is
	/// missing or the game mode does not need it. The matching getter then returns null.
	/// </summary>
	private List<FloatingText> DamageLabels = null;
	private List<FloatingText> CriticalDamageLabels = null;
	private List<FloatingText> PlayerDamageLabels = null;
	private List<FloatingText> DodgeLabels = null;
	private List<FloatingText> HPRecoveryLabels = null;
	private List<FloatingText> TimePlusLabels = null;
	private List<FloatingText> HPPercentLabels = null;
	private List<FloatingText> SkillCoolTimeLabels = null;

	[HideInInspector]
	public static int NewOpenDifficultyIndex = -1;
	/// <summary>
	/// Update writes to this only when it is non-null; the field is never assigned in this class.
	/// </summary>
	private B1UIEventFloatValue leaderHpValue;
	/// <summary>
	/// Holds dmgLabelStartX minus the damage template's world x, measured once in Awake.
	/// </summary>
	[HideInInspector]
	public float dmgLabelOffsetX;

	[SerializeField] string[] Items = null;
	[SerializeField] public string[] PowerupDropItems = null;
	[SerializeField] string NpcDeath = null;
	/// <summary>
	/// Length in seconds of the NPC fade in NpcDespawn; alpha falls in a straight line from 1 to 0
	/// over this time.
	/// </summary>
	[SerializeField] float NpcDespawnTime = 0;

	public string DropItem_Gold = null;
    public string DropItem_GoldBundle = null;
    public string DropItem_NormalBox = null;
	public string DropItem_PremiumBox = null;
    public string DropRewardNotice = null;
	public string DropGoldBundleNotice = null;
    public string DropItem_InfinityPoint = null;
    public string DropItem_TimePlus = null;

    public float decHeroHPPerSecond = 0.0f;
	public float incHeroHPPerSecond = 0.0f;
	public dfControl BossHPBar = null;
	public B1UIEventFloatValue BossHPBarProgressValue = null;
	public float BossHPMax = 0.0f;
	public float BossHPCur = 0.0f;
	public string BossAlert = null;
	public float BossAlertScroll = 0.5f;
	public string BossKill = null;
	public string LevelStart = null;

	public string Eff_Resurrection = null;

	public string Eff_Invincible = null;

	public string LifeHeart = null;

	public string Eff_GroupKill = null;
	public float Eff_GroupKillOffsetY = 0;

	public string Eff_Dodge = null;
	public float Eff_DodgeOffsetY = 0;

	public string Eff_CharLevelup = null;

	public string Eff_HPRecovery = null;

	public string Eff_Magnet = null;

	public string Eff_RunDust = null;
	public string Eff_CriticalDuration = null;
	public string Eff_AtkSpeedUp = null;
    public string Eff_Electro = null;

    public dfControl DamageLabel = null;
	/// <summary>
	/// Each label type has a template control, a cached template transform, a pool size, and a ring
	/// cursor. Every cursor starts at -1, so the first slot handed out is 0.
	/// </summary>
	private Transform _damageLabelTransformCached = null;
	public int DamageLabelPreCount = 20;
	private int currDmgLabelIndex = -1;
	public dfControl CriticalDamageLabel = null;
	private Transform _criticalDamageLabelTransformCached = null;
	public int CriticalDamageLabelPreCount = 10;
	private int currCriDmgLabelIndex = -1;
	public dfControl PlayerDamageLabel = null;
	private Transform _playerDamageLabelTransformCached = null;
	public int PlayerDamageLabelPreCount = 10;
	private int currPlayerDmgLabelIndex = -1;
    public dfControl _dodgeLabel = null;
    private Transform _dodgeLabelTransformCached = null;
    public int DodgeLabelPreCount = 3;
	private int currDodgeLabelIndex = -1;
    public dfControl _hpRecoveryLabel = null;
    private Transform _hpRecoveryLabelTransformCached = null;
    public int HPRecoveryLabelPreCount = 10;
	private int currHPRecoveryLabelIndex = -1;
    public dfControl _timePlusLabel = null;
    private Transform _timePlusLabelTransformCached = null;
    public int TimePlusLabelPreCount = 3;
	private int currTimePlusLabelIndex = -1;
    public dfControl _hpPercentLabel = null;
    private Transform _hpPercentLabelTransformCached = null;
    public int HPPercentLabelPreCount = 3;
    public dfControl _skillCoolTimeLabel = null;
    private Transform _skillCoolTimeLabelTransformCached = null;
    public int SkillCoolTimeLabelPreCount = 2;
    public float dmgLabelStartX = -16.66458f;
	private int currSkillCoolTimeLabelIndex = -1;

	/// <summary>
	/// Powerup drop items with exactly this name are skipped by Cache.
	/// </summary>
	const string dropitem_skillrecharge = "DropItem_SkillRecharge";
	/// <summary>
	/// Builds every pool before any getter can run. Draw orders are packed one pool after another
	/// by adding up the earlier pools' sizes. With the default sizes, damage labels get 0 to 19,
	/// critical labels 20 to 29, player labels 30 to 39 and dodge labels 40 to 42.
	/// </summary>
	void Awake()
	{
		if (DamageLabel != null)
		{

			if (_damageLabelTransformCached == null)
			{
				_damageLabelTransformCached = DamageLabel.transform;
			}
			DamageLabels = new List<FloatingText>(DamageLabelPreCount);
			// Each clone starts at the template's position and rotation, shares the template's
			// parent so it lives in the same UI hierarchy, and is deactivated until a getter hands
			// it out.
			for (int index = 0; index < DamageLabelPreCount; ++index)
			{
				FloatingText element = new FloatingText();
				GameObject circleObj = GameObject.Instantiate(DamageLabel.gameObject, _damageLabelTransformCached.position, _damageLabelTransformCached.rotation);
				dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
				circleObj.transform.parent = _damageLabelTransformCached.parent;
				element.Label = cacheLabel;
				element.Label.ZOrder = index;
				element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
				element.cachedTransform = cacheLabel.transform;
				DamageLabels.Add(element);
				circleObj.SetActive(false);
			}
			// Example: with the damage template at x = -10, the offset is -16.66458 - (-10) =
			// -6.66458.
			dmgLabelOffsetX = dmgLabelStartX - _damageLabelTransformCached.position.x;
		}

		if (CriticalDamageLabel != null)
		{
			if (_criticalDamageLabelTransformCached == null)
			{
				_criticalDamageLabelTransformCached = CriticalDamageLabel.transform;
			}
			CriticalDamageLabels = new List<FloatingText>(CriticalDamageLabelPreCount);
			for (int index = 0; index < CriticalDamageLabelPreCount; ++index)
			{
				FloatingText element = new FloatingText();
				GameObject circleObj = GameObject.Instantiate(CriticalDamageLabel.gameObject, _criticalDamageLabelTransformCached.position, _criticalDamageLabelTransformCached.rotation);
				dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
				circleObj.transform.parent = _criticalDamageLabelTransformCached.parent;
				element.Label = cacheLabel;
				// Critical labels are numbered after the whole damage pool, so they draw in their
				// own band above it.
				element.Label.ZOrder = DamageLabelPreCount + index;
				element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
				element.cachedTransform = cacheLabel.transform;
				CriticalDamageLabels.Add(element);
				circleObj.SetActive(false);
			}
		}

		if (PlayerDamageLabel != null)
		{
			if (_playerDamageLabelTransformCached == null)
			{
				_playerDamageLabelTransformCached = PlayerDamageLabel.transform;
			}
			PlayerDamageLabels = new List<FloatingText>(PlayerDamageLabelPreCount);
			for (int index = 0; index < PlayerDamageLabelPreCount; ++index)
			{
				FloatingText element = new FloatingText();
				GameObject circleObj = GameObject.Instantiate(PlayerDamageLabel.gameObject, _playerDamageLabelTransformCached.position, _playerDamageLabelTransformCached.rotation);
				dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
				circleObj.transform.parent = _playerDamageLabelTransformCached.parent;
				element.Label = cacheLabel;
				element.Label.ZOrder = DamageLabelPreCount + CriticalDamageLabelPreCount + index;
				element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
				element.cachedTransform = cacheLabel.transform;
				PlayerDamageLabels.Add(element);
				circleObj.SetActive(false);
			}
		}

        if (_dodgeLabel != null)
        {
            if (_dodgeLabelTransformCached == null)
            {
                _dodgeLabelTransformCached = _dodgeLabel.transform;
            }
            DodgeLabels = new List<FloatingText>(DodgeLabelPreCount);
            for (int index = 0; index < DodgeLabelPreCount; ++index)
            {
                FloatingText element = new FloatingText();
                GameObject circleObj = GameObject.Instantiate(_dodgeLabel.gameObject, _dodgeLabelTransformCached.position, _dodgeLabelTransformCached.rotation);
                dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
                circleObj.transform.parent = _dodgeLabelTransformCached.parent;
                int layerZOrder = DamageLabelPreCount + CriticalDamageLabelPreCount + PlayerDamageLabelPreCount + index;
                element.Label = cacheLabel;
                element.Label.ZOrder = layerZOrder;
                element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
                element.cachedTransform = cacheLabel.transform;
                DodgeLabels.Add(element);
                circleObj.SetActive(false);
            }
        }

        if (_hpRecoveryLabel != null)
        {
            if (_hpRecoveryLabelTransformCached == null)
            {
                _hpRecoveryLabelTransformCached = _hpRecoveryLabel.transform;
            }
            HPRecoveryLabels = new List<FloatingText>(HPRecoveryLabelPreCount);
            for (int index = 0; index < HPRecoveryLabelPreCount; ++index)
            {
                FloatingText element = new FloatingText();
                GameObject circleObj = GameObject.Instantiate(_hpRecoveryLabel.gameObject, _hpRecoveryLabelTransformCached.position, _hpRecoveryLabelTransformCached.rotation);
                dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
                circleObj.transform.parent = _hpRecoveryLabelTransformCached.parent;
                int layerZOrder = DamageLabelPreCount + CriticalDamageLabelPreCount + PlayerDamageLabelPreCount + HPRecoveryLabelPreCount + index;
                element.Label = cacheLabel;
                element.Label.ZOrder = layerZOrder;
                element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
                element.cachedTransform = cacheLabel.transform;
                HPRecoveryLabels.Add(element);
                circleObj.SetActive(false);
            }
        }

        // The time-plus pool is built only in the infinity game mode. In other modes
        // TimePlusLabels stays null and TimePlusLabelEffect always returns null.
        if (_timePlusLabel != null && B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            if (_timePlusLabelTransformCached == null)
            {
                _timePlusLabelTransformCached = _timePlusLabel.transform;
            }
            TimePlusLabels = new List<FloatingText>(TimePlusLabelPreCount);
            for (int index = 0; index < TimePlusLabelPreCount; ++index)
            {
                FloatingText element = new FloatingText();
                GameObject circleObj = GameObject.Instantiate(_timePlusLabel.gameObject, _timePlusLabelTransformCached.position, _timePlusLabelTransformCached.rotation);
                dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
                circleObj.transform.parent = _timePlusLabelTransformCached.parent;
                int layerZOrder = DamageLabelPreCount + CriticalDamageLabelPreCount + PlayerDamageLabelPreCount + HPRecoveryLabelPreCount + TimePlusLabelPreCount + index;
                element.Label = cacheLabel;
                element.Label.ZOrder = layerZOrder;
                element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
                element.cachedTransform = cacheLabel.transform;
                TimePlusLabels.Add(element);
                circleObj.SetActive(false);
            }
        }

        // This block has no template null check, so _hpPercentLabel must be assigned whenever the
        // game mode is infinity. Outside that mode the list stays null and GetHPPercentLabelEffect
        // returns null.
        if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
        {
            if (_hpPercentLabelTransformCached == null)
            {
                _hpPercentLabelTransformCached = _hpPercentLabel.transform;
            }
            HPPercentLabels = new List<FloatingText>(HPPercentLabelPreCount);
            for (int index = 0; index < HPPercentLabelPreCount; ++index)
            {
                FloatingText element = new FloatingText();
                GameObject circleObj = GameObject.Instantiate(_hpPercentLabel.gameObject, _hpPercentLabelTransformCached.position, _hpPercentLabelTransformCached.rotation);
                dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
                circleObj.transform.parent = _hpPercentLabelTransformCached.parent;
                int layerZOrder = DamageLabelPreCount + CriticalDamageLabelPreCount + PlayerDamageLabelPreCount + HPRecoveryLabelPreCount + TimePlusLabelPreCount + HPPercentLabelPreCount + index;
                element.Label = cacheLabel;
                element.Label.ZOrder = layerZOrder;
                element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
                element.cachedTransform = cacheLabel.transform;
                HPPercentLabels.Add(element);
                circleObj.SetActive(false);
            }
        }

        // This pool is built in every mode and without a template check, so _skillCoolTimeLabel
        // must always be assigned.
        if (_skillCoolTimeLabelTransformCached == null)
        {
            _skillCoolTimeLabelTransformCached = _skillCoolTimeLabel.transform;
        }
        SkillCoolTimeLabels = new List<FloatingText>(SkillCoolTimeLabelPreCount);
        for (int index = 0; index < SkillCoolTimeLabelPreCount; ++index)
        {
            FloatingText element = new FloatingText();
            GameObject circleObj = GameObject.Instantiate(_skillCoolTimeLabel.gameObject, _skillCoolTimeLabelTransformCached.position, _skillCoolTimeLabelTransformCached.rotation);
            dfControl cacheLabel = circleObj.GetSafeComponent<dfControl>();
            circleObj.transform.parent = _skillCoolTimeLabelTransformCached.parent;
            int layerZOrder = DamageLabelPreCount + CriticalDamageLabelPreCount + PlayerDamageLabelPreCount + HPRecoveryLabelPreCount + TimePlusLabelPreCount + SkillCoolTimeLabelPreCount + index;
            element.Label = cacheLabel;
            element.Label.ZOrder = layerZOrder;
            element.dmgController = cacheLabel.GetSafeComponent<B1SimpleTweenComponent>();
            element.cachedTransform = cacheLabel.transform;
            SkillCoolTimeLabels.Add(element);
            circleObj.SetActive(false);
        }
    }

	/// <summary>
	/// Pushes the leader's HP as a percentage each frame; an HPRate of 0.42 gives 42. When the
	/// object manager has no leader, it pushes 0.
	/// </summary>
	void Update()
	{
		if(leaderHpValue != null){
			B1Player temp = B1ObjectManager.Instance.getLeader ();
			if (temp != null) {
				leaderHpValue.fValue = temp.HPRate*100;
			} else {
				leaderHpValue.fValue = 0;
			}
		}
	}

	/// <summary>
	/// Hands out the next damage label in ring order. It checks only one candidate slot. If that
	/// slot's tween is still playing, the getter returns null and leaves the cursor where it is, so
	/// the next call tries the same slot again. Callers must handle null.
	/// </summary>
	public FloatingText DmgEffect
	{
		get
		{
			if (DamageLabels != null)
			{
				if (_damageLabelTransformCached == null)
				{
					_damageLabelTransformCached = DamageLabel.transform;
				}
				// Example with 20 slots: the cursor at 19 gives candidate 20, which wraps to 0. A
				// cursor still at its starting -1 gives slot 0.
				int beforeCount = currDmgLabelIndex + 1;
				if(beforeCount >= DamageLabelPreCount)
					beforeCount = 0;
				if (!DamageLabels[beforeCount].dmgController.IsPlaying())
				{
					currDmgLabelIndex = beforeCount;
					// The slot goes back to the template's position before it is shown, so
					// movement from its last tween does not carry over.
					DamageLabels[beforeCount].cachedTransform.position = _damageLabelTransformCached.position;
					DamageLabels[beforeCount].Label.gameObject.SetActive(true);
					return DamageLabels[beforeCount];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same ring handout as DmgEffect, over the critical pool and its own cursor.
	/// </summary>
	public FloatingText CriticalDmgEffect
	{
		get
		{
			if (CriticalDamageLabels != null)
			{
				if (_criticalDamageLabelTransformCached == null)
				{
					_criticalDamageLabelTransformCached = CriticalDamageLabel.transform;
				}
				int beforeCount = currCriDmgLabelIndex + 1;
				if(beforeCount >= CriticalDamageLabelPreCount)
					beforeCount = 0;
				if (!CriticalDamageLabels[beforeCount].dmgController.IsPlaying())
				{
					currCriDmgLabelIndex = beforeCount;
					CriticalDamageLabels[beforeCount].cachedTransform.position = _criticalDamageLabelTransformCached.position;
					CriticalDamageLabels[beforeCount].Label.gameObject.SetActive(true);
					return CriticalDamageLabels[beforeCount];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same ring handout as DmgEffect, over the player damage pool.
	/// </summary>
	public FloatingText PlayerDmgEffect
	{
		get
		{
			if (PlayerDamageLabels != null)
			{
				if (_playerDamageLabelTransformCached == null)
				{
					_playerDamageLabelTransformCached = PlayerDamageLabel.transform;
				}
				int beforeCount = currPlayerDmgLabelIndex + 1;
				if(beforeCount >= PlayerDamageLabelPreCount)
					beforeCount = 0;
				if (!PlayerDamageLabels[beforeCount].dmgController.IsPlaying())
				{
					currPlayerDmgLabelIndex = beforeCount;
					PlayerDamageLabels[beforeCount].cachedTransform.position = _playerDamageLabelTransformCached.position;
					PlayerDamageLabels[beforeCount].Label.gameObject.SetActive(true);
					return PlayerDamageLabels[beforeCount];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Same ring handout over the dodge pool. With the default size of 3, a fourth dodge shown
	/// while the first is still tweening gets null.
	/// </summary>
	public FloatingText DodgeLabelEffect
	{
		get
		{
			if (DodgeLabels != null)
			{
				if (_dodgeLabelTransformCached == null)
				{
					_dodgeLabelTransformCached = _dodgeLabel.transform;
				}
				int beforeCount = currDodgeLabelIndex + 1;
				if(beforeCount >= DodgeLabelPreCount)
					beforeCount = 0;
				if (!DodgeLabels[beforeCount].dmgController.IsPlaying())
				{
					currDodgeLabelIndex = beforeCount;
					DodgeLabels[beforeCount].cachedTransform.position = _dodgeLabel.transform.position;
					DodgeLabels[beforeCount].Label.gameObject.SetActive(true);
					return DodgeLabels[beforeCount];
				}
			}
			return null;
		}
	}

    /// <summary>
    /// Same ring handout over the time-plus pool, which exists only in infinity mode.
    /// </summary>
    public FloatingText TimePlusLabelEffect
	{
		get
		{
			if (TimePlusLabels != null)
			{
				if (_timePlusLabelTransformCached == null)
				{
					_timePlusLabelTransformCached = _timePlusLabel.transform;
				}
				int beforeCount = currTimePlusLabelIndex + 1;
				if(beforeCount >= TimePlusLabelPreCount)
					beforeCount = 0;
				if (!TimePlusLabels[beforeCount].dmgController.IsPlaying())
				{
					currTimePlusLabelIndex = beforeCount;
					TimePlusLabels[beforeCount].cachedTransform.position = _timePlusLabelTransformCached.position;
					TimePlusLabels[beforeCount].Label.gameObject.SetActive(true);
					return TimePlusLabels[beforeCount];
				}
			}
			return null;
		}
	}

    /// <summary>
    /// Same ring handout over the HP recovery pool.
    /// </summary>
    public FloatingText HPRecoveryLabelEffect
    {
		get
		{
			if (HPRecoveryLabels != null)
			{
				if (_hpRecoveryLabelTransformCached == null)
				{
					_hpRecoveryLabelTransformCached = _hpRecoveryLabel.transform;
				}
				int beforeCount = currHPRecoveryLabelIndex + 1;
				if(beforeCount >= HPRecoveryLabelPreCount)
					beforeCount = 0;
				if (!HPRecoveryLabels[beforeCount].dmgController.IsPlaying())
				{
					currHPRecoveryLabelIndex = beforeCount;
					HPRecoveryLabels[beforeCount].cachedTransform.position = _hpRecoveryLabelTransformCached.position;
					HPRecoveryLabels[beforeCount].Label.gameObject.SetActive(true);
					return HPRecoveryLabels[beforeCount];
				}
			}
			return null;
		}
    }

	/// <summary>
	/// Unlike the ring getters, this picks a slot by the caller's index and does not check whether
	/// its tween is playing, so it reuses a busy slot at once. Only the upper bound is tested, so
	/// index must be 0 or more; an index past the pool size returns null.
	/// </summary>
	public FloatingText GetHPPercentLabelEffect(int index)
	{
		if (HPPercentLabels != null)
		{
			if (_hpPercentLabelTransformCached == null)
			{
				_hpPercentLabelTransformCached = _hpPercentLabel.transform;
			}
			if (index < HPPercentLabels.Count)
			{
				HPPercentLabels [index].cachedTransform.position = _hpPercentLabelTransformCached.position;
				HPPercentLabels [index].Label.gameObject.SetActive (true);
				return HPPercentLabels [index];
			}
		}
		return null;
	}

    /// <summary>
    /// Same ring handout over the skill cool time pool, which has 2 slots by default.
    /// </summary>
    public FloatingText SkillCoolTimeLabelEffect
	{
		get
		{
			if (SkillCoolTimeLabels != null)
			{
				if (_skillCoolTimeLabelTransformCached == null)
				{
					_skillCoolTimeLabelTransformCached = _skillCoolTimeLabel.transform;
				}
				int beforeCount = currSkillCoolTimeLabelIndex + 1;
				if(beforeCount >= SkillCoolTimeLabelPreCount)
					beforeCount = 0;
				if (!SkillCoolTimeLabels[beforeCount].dmgController.IsPlaying())
				{
					currSkillCoolTimeLabelIndex = beforeCount;
					SkillCoolTimeLabels[beforeCount].cachedTransform.position = _skillCoolTimeLabelTransformCached.position;
					SkillCoolTimeLabels[beforeCount].Label.gameObject.SetActive(true);
					return SkillCoolTimeLabels[beforeCount];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Raises the maximum and the current HP together, so the bar's fill ratio keeps its meaning as
	/// more boss HP is added. Example: 1000/1000 plus 500 gives 1500/1500, which is 100.
	/// </summary>
	public void AddBossHPMax(float hp)
	{
		BossHPMax += hp;
		BossHPCur += hp;
		BossHPBarProgressValue.fValue = (BossHPCur / BossHPMax)*100.0f;
	}

	/// <summary>
	/// Clamps current HP at 0 so the bar never reads negative. Example: 300 current minus 500 gives
	/// 0, which is 0 percent. BossHPMax must already be non-zero from AddBossHPMax, or the division
	/// does not give a usable percentage.
	/// </summary>
	public void DecBossHP(float hp)
	{
		BossHPCur -= hp;
		BossHPCur = Mathf.Max(BossHPCur,0);
		BossHPBarProgressValue.fValue = (BossHPCur / BossHPMax)*100.0f;
	}
	/// <summary>
	/// Only the lower bound is clamped here, so current HP can rise above BossHPMax and the pushed
	/// value can exceed 100.
	/// </summary>
	public void IncBossHP(float hp)
	{
		BossHPCur += hp;
		BossHPCur = Mathf.Max(BossHPCur,0);
		BossHPBarProgressValue.fValue = (BossHPCur / BossHPMax)*100.0f;
	}
	/// <summary>
	/// Preloads resources by name through the global cache manager, so later spawns find them
	/// ready. Null or empty names are skipped. Items and powerup drops use the item path and
	/// everything else uses the effect path. The last argument is true only for the resurrection
	/// and invincible effects.
	/// </summary>
	public void Cache()
	{
		if (Items != null)
		{
			for (int i = 0; i < Items.Length; ++i)
			{
				string name = Items[i];
				if (!string.IsNullOrEmpty(name))
				{
					B1ObjectHelper.gCacheManager.Load(name, B1Enums.RESOURCEPATH.PATH_ITEM, false);
				}
			}
		}

		if (PowerupDropItems != null)
		{
			for (int i = 0; i < PowerupDropItems.Length; ++i)
			{
				string name = PowerupDropItems[i];
				if (!string.IsNullOrEmpty(name))
				{
					if(name != dropitem_skillrecharge)
						B1ObjectHelper.gCacheManager.Load(name, B1Enums.RESOURCEPATH.PATH_ITEM, false);
				}
			}
		}

		if (!string.IsNullOrEmpty(BossAlert))
		{
			B1ObjectHelper.gCacheManager.Load(BossAlert, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
		}

		if (!string.IsNullOrEmpty(Eff_Resurrection))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_Resurrection, B1Enums.RESOURCEPATH.PATH_EFFECT, true);
		}

		if (!string.IsNullOrEmpty(Eff_Invincible))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_Invincible, B1Enums.RESOURCEPATH.PATH_EFFECT, true);
		}

		if (!string.IsNullOrEmpty(Eff_Dodge))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_Dodge, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
		}

		if (!string.IsNullOrEmpty(Eff_CharLevelup))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_CharLevelup, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
		}

		if (!string.IsNullOrEmpty(Eff_HPRecovery))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_HPRecovery, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
		}

		if (!string.IsNullOrEmpty(Eff_Magnet))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_Magnet, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
		}

		if (!string.IsNullOrEmpty(Eff_RunDust))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_RunDust, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
		}

		if (!string.IsNullOrEmpty(Eff_CriticalDuration))
		{
			B1ObjectHelper.gCacheManager.Load(Eff_CriticalDuration, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
		}

        if (!string.IsNullOrEmpty(Eff_Electro))
        {
            B1ObjectHelper.gCacheManager.Load(Eff_Electro, B1Enums.RESOURCEPATH.PATH_EFFECT, false);
        }
    }

	/// <summary>
	/// Acts only on an NPC that is flagged as destroyed and uses the ghost effect; any other target
	/// is ignored. The fade is started by method name, so renaming NpcDespawn would stop the
	/// coroutine from being found.
	/// </summary>
	public void NpcDeathDespawn(B1Object Target)
	{
		if (Target != null && Target.IsDestroy && Target as B1NPC != null )
		{
			if ( ((B1NPC)Target).UseGhostEffect ){
				StartCoroutine("NpcDespawn", Target);
				if(!string.IsNullOrEmpty(NpcDeath))
				{
					// The shared static scratch vector is filled and passed straight on. The death
					// object spawns at the NPC's x, the top of its current bounding box, and a
					// fixed z of -15.
					B1GlobalStaticValue.TempVector3.x = Target.transform.position.x;
					B1GlobalStaticValue.TempVector3.y = Target.getCurrentBoundingBox().getMax().y;
					B1GlobalStaticValue.TempVector3.z = -15.0f;
					B1ObjectManager.Instance.InitialObject(NpcDeath, B1GlobalStaticValue.TempVector3, Quaternion.identity);
				}
			}
		}
	}

	/// <summary>
	/// Fades the target and then releases it to the object manager. With NpcDespawnTime of 1, alpha
	/// is 0.75 after 0.25 seconds. A time of 0 or less skips the loop and releases at once.
	/// </summary>
	private IEnumerator NpcDespawn(B1Object Target)
	{
		float time = NpcDespawnTime;

		// With neither a skeleton nor a sprite renderer there is nothing to fade. The coroutine
		// ends here without releasing the target.
		if (Target.Skel == null && Target.GetSpriteRenderer() == null)
			yield break;

		while (time > 0)
		{
			yield return B1GlobalStaticValue.frameWait;
			time -= Time.deltaTime;

			// A destroyed Unity object compares equal to null. If the target is destroyed or
			// deactivated during the fade, the coroutine stops and does not release it.
			if (Target == null || Target.gameObject == null)
				yield break;

			if (!Target.gameObject.activeInHierarchy)
				yield break;

			// A skeleton takes priority over a sprite renderer. A renderer's color is copied out,
			// changed and written back, since Color is a value type.
			if (Target.Skel != null)
			{
				Target.Skel.skeleton.A = Mathf.Max(time / NpcDespawnTime, 0.0f);
			}
			else if (Target.GetSpriteRenderer() != null)
			{
				Color c = Target.GetSpriteRenderer().color;
				c.a = Mathf.Max(time / NpcDespawnTime, 0.0f);
				Target.GetSpriteRenderer().color = c;
			}
		}

		B1ObjectManager.Instance.ReleaseObject(Target);
	}
}
