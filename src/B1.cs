/*
 * Holds several pieces of 2D battle logic that share B1ObjectManager.Instance. B1CollisionHelper
 * runs overlap tests between boxes, circles and points, using getMin/getMax as x/y extents.
 * B1GameUISlotController reads the players each frame to drive the skill slots, the tag gauge and
 * the SP stacks, and its actions stay locked until the game controller signals the start of player
 * movement. B1WeaponController and B1Weapon put weapon attachments onto a Spine skeleton. The
 * B1Destroy_* components each wait for their own condition, then call CallbackDestroy and hand the
 * object to ReleaseObject, and B1BulletBase supplies bullet stats and hit handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public static class B1CollisionHelper
{
	/// <summary>
	/// A scratch buffer for OBBToBox that every call overwrites, so its contents hold only until
	/// the next call.
	/// </summary>
	internal static Vector3[] obbCorners = new Vector3[4];

	/// <summary>
	/// The overlap is strict, so boxes that only touch do not count: x 0..2 against 2..4 gives 2
	/// &gt; 2, which is false. Overlapping boxes also return false unless both minimum y values are
	/// at or below 14.
	/// </summary>
	public static bool BoxToBox(B1BoundingBox box1, B1BoundingBox box2)
	{
		if (box1 == null || box2 == null)
		{
			return false;
		}

		if (box1.getMin().x < box2.getMax().x && box1.getMax().x > box2.getMin().x)
		{
			if (box1.getMin().y < box2.getMax().y && box1.getMax().y > box2.getMin().y)
			{
				if (box1.getMin().y <= 14f && box2.getMin().y <= 14f)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A null box counts as a hit here, where the other tests return false. The box is compared
	/// with the manager's EnterBox using the same strict x/y overlap as BoxToBox, with no y limit.
	/// </summary>
	public static bool EnterBoxToBox(B1BoundingBox box)
	{
		if (box == null)
		{
			return true;
		}

		B1BoundingBox enter = B1ObjectManager.Instance.EnterBox;

		if (enter.getMin().x < box.getMax().x && enter.getMax().x > box.getMin().x)
		{
			if (enter.getMin().y < box.getMax().y && enter.getMax().y > box.getMin().y)
			{
				return true;
			}
		}

		return false;
	}

	public static bool PointToCircle(Vector2 origin, float radius, Vector2 point)
	{
		// Compares squared distances so no square root is needed, and a point on the rim counts:
		// origin (0,0), radius 5, point (3,4) gives 25 >= 25, which is true.
		return (radius * radius >= (Mathf.Pow(origin.x - point.x, 2) + Mathf.Pow(origin.y - point.y, 2)));
	}

	/// <summary>
	/// x1/y1 are the offsets from the circle centre to the box maximum and x2/y2 the offsets to its
	/// minimum. Their signs place the centre in one of nine regions around the box. In a corner
	/// region the nearest box corner is tested, in an edge region only the gap along one axis is
	/// tested, and inside the box the result is true. Box (2,2)-(4,4) with origin (0,0) and radius
	/// 3 gives x2 = 2 and y2 = 2, so 4 + 4 = 8 &lt; 9 returns true. Tangent contact is false
	/// because the comparisons are strict.
	/// </summary>
	public static bool BoxToCircle(Vector2 origin, B1BoundingBox box, float radius)
	{
		if (box == null)
		{
			return false;
		}

		double doubleSquareRadius = radius * radius;

		float x1 = box.getMax().x - origin.x;
		float y1 = box.getMax().y - origin.y;
		float x2 = box.getMin().x - origin.x;
		float y2 = box.getMin().y - origin.y;

		// x1 < 0 means the box's maximum x is left of the centre, so the whole box lies to the
		// left.
		if (x1 < 0f)
		{
			if (y1 < 0f) 
			{
				return ((x1 * x1 + y1 * y1) < doubleSquareRadius);
			}
			else if (y2 > 0) 
			{
				return ((x1 * x1 + y2 * y2) < doubleSquareRadius);
			}
			else 
			{
				// The centre's y falls within the box's y range, so only the horizontal gap
				// matters.
				return (Mathf.Abs(x1) < radius);
			}						
		}
		else if (x2 > 0f) 
		{
			if (y1 < 0f) 
			{
				return ((x2 * x2 + y1 * y1) < doubleSquareRadius);
			}
			else if (y2 > 0f) 
			{
				return ((x2 * x2 + y2 * y2) < doubleSquareRadius);
			}
			else 
			{
				// x2 is positive here, so it is already the gap to the box's left edge.
				return (x2 < radius);
			}
		}
		else 
		{
			// The centre's x falls within the box's x range, so only the vertical gap counts; if y
			// also falls within range, the centre is inside the box.
			if (y1 < 0f) 
			{
				return (Mathf.Abs(y1) < radius);
			}
			else if (y2 > 0f) 
			{
				return (y2 < radius);
			}
			else
			{
				return true;
			}
		}
	}

	/// <summary>
	/// Inclusive on every edge, unlike BoxToBox: a point exactly on a box edge counts as inside.
	/// </summary>
	public static bool BoxToPoint(B1BoundingBox box, Vector2 point)
	{
		if (box == null)
		{
			return false;
		}
		
		if (box.getMin().x <= point.x && box.getMax().x >= point.x)
		{
			if (box.getMin().y <= point.y && box.getMax().y >= point.y)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// obbBox is given in the local space of obbBoxTransform. Its four corners go to world space
	/// and are tested inside box; then box's corners go into the OBB's local space and are tested
	/// inside obbBox. Only corners are checked, so two boxes crossing in a plus shape with no
	/// corner inside the other return false.
	/// </summary>
	public static bool OBBToBox(B1BoundingBox obbBox, Transform obbBoxTransform, B1BoundingBox box)
	{
		Vector2 obbHalfVector = (obbBox.getMax() - obbBox.getMin()) * 0.5f; 
		Vector2 obbCenter = obbBox.getMin() + obbHalfVector;

		// The corners are filled in the order top-left, top-right, bottom-right, bottom-left, with
		// z set to 0.
		obbCorners[0].x = obbBox.getMin().x;
		obbCorners[0].y = obbBox.getMax().y;
		obbCorners[0].z = 0f;
		obbCorners[1].x = obbBox.getMax().x;
		obbCorners[1].y = obbBox.getMax().y;
		obbCorners[1].z = 0f;
		obbCorners[2].x = obbBox.getMax().x;
		obbCorners[2].y = obbBox.getMin().y;
		obbCorners[2].z = 0f;
		obbCorners[3].x = obbBox.getMin().x;
		obbCorners[3].y = obbBox.getMin().y;
		obbCorners[3].z = 0f;

		Matrix4x4 matrix;
		matrix = new Matrix4x4();
		// The matrix is built from the transform's position, its rotation and its localScale.
		matrix.SetTRS(obbBoxTransform.position, obbBoxTransform.rotation, obbBoxTransform.localScale);

		for (int i = 0; i < 4; i++)
		{
			obbCorners[i] = matrix.MultiplyPoint(obbCorners[i]);

			if (BoxToPoint(box, obbCorners[i]))
			{
				return true;
			}
		}

		// The inverse maps world points into the OBB's unrotated local frame, so the plain min/max
		// test against obbBox applies there.
		matrix = matrix.inverse;

		// Only x and y are rewritten, because BoxToPoint reads the corners as Vector2.
		obbCorners[0].x = box.getMin().x;
		obbCorners[0].y = box.getMax().y;
		obbCorners[1].x = box.getMax().x;
		obbCorners[1].y = box.getMax().y;
		obbCorners[2].x = box.getMax().x;
		obbCorners[2].y = box.getMin().y;
		obbCorners[3].x = box.getMin().x;
		obbCorners[3].y = box.getMin().y;

		for (int i = 0; i < 4; i++)
		{
			obbCorners[i] = matrix.MultiplyPoint(obbCorners[i]);

			if (BoxToPoint(obbBox, obbCorners[i]))
			{
				return true;
			}
		}

		return false;
	}
}

/// <summary>
/// The battle screen's button bar: one skill slot per hero of the team (slot n follows the hero
/// deployed at n; its button, or Z/X/C, casts that hero's active skill), the walking-move button,
/// the tag cool time and the SP gauge.
/// </summary>
public class B1GameUISlotController : MonoBehaviour
{
	[SerializeField]
	private dfControl TagCoolTimeImg;
	/// <summary>
	/// Used as the divisor that turns TagRemainCoolTime into the 0..1 tag gauge in UpdateTag.
	/// </summary>
	[SerializeField]
	private float TagCoolTime;
	[SerializeField]
	private dfControl SkillSlot;
	[SerializeField]
	private dfControl SkillSlot2;
	[SerializeField]
	private dfControl SkillSlot3;
	[SerializeField]
	private dfControl SP_Start;		// 1캔만 배치해 두고, 설정된 MaxSp 갯수만큼 복제됨 
	/// <summary>
	/// Each cloned SP cell i is shifted by TermTop * i on the y axis of RelativePosition from the
	/// first cell.
	/// </summary>
	[SerializeField]
	private int TermTop;
	[SerializeField]
	private dfControl SPSliderEventBlock;
	/// <summary>
	/// currentSP is clamped to 0..SPperStack * MaxSP, which is 0..1000 with these defaults.
	/// </summary>
	[SerializeField]
	private int MaxSP = 10;
	[SerializeField]
	private int SPperStack = 100;
	[SerializeField]
	private bool CheatSkill = false;

	/// <summary>
	/// A struct, so SetupSkillSlot builds a local copy and must write it back into SkillSlots[i] to
	/// keep it.
	/// </summary>
	internal struct SkillSlotInfo
	{
		public GameObject Obj;
		public dfControl Button;
		public dfSprite Icon;
		public dfSprite CoolTime;
		public dfLabel NeedSP;
		public B1UIEventFloatValue CoolTimeValue;
		public ulong PlayerID;
	};

	/// <summary>
	/// Stays false until NotifyGameStartPlayerMove fires (subscribed in Awake); until then
	/// TryUseActiveSkill and TryTag return at once.
	/// </summary>
	private bool IsPossibleUseSlotAction = false;
	internal SkillSlotInfo[] SkillSlots = new SkillSlotInfo[3];
	private B1UIEventFloatValue TagCoolTimeValue = null;
	private float TagRemainCoolTime = 0f;
	/// <summary>
	/// Set only if exactly three players exist at setup; otherwise they stay 0 and TryTag ignores
	/// those indexes.
	/// </summary>
	private ulong LeaderIDOnGameStart = 0;
	private ulong SecondaryIDOnGameStart = 0;
	private ulong ThirdIDOnGameStart = 0;

	/// <summary>
	/// FillSP updates the gauges only once SetupSPStack has created these arrays with MaxSP
	/// entries.
	/// </summary>
	private B1UIEventFloatValue[] SPStackValues = null;
	private dfControl[] SPStacks = null;
	private float currentSP = 0f;

	/// <summary>
	/// Adds the value rather than assigning it. With SPperStack 100 and MaxSP 10, adding 250 to 0
	/// fills cells 0 and 1, sets cell 2 to 50 and clears the rest.
	/// </summary>
	public float FillSP
	{
		set
		{
			currentSP = Mathf.Clamp(currentSP + value, 0, SPperStack * MaxSP);

			if (SPStackValues != null && SPStackValues.Length == MaxSP)
			{
				int filledCount = (int)(currentSP / SPperStack);

				for (int i=0; i<filledCount; ++i)
				{
					SPStackValues[i].fValue = 100f;
				}

				// At the cap of 1000, filledCount equals MaxSP, so the partial-cell write is
				// skipped and index 10 is never touched.
				if (filledCount < MaxSP)
				{
					SPStackValues[filledCount].fValue = (currentSP % SPperStack) * (100f / SPperStack);
					for (int i = filledCount + 1; i < MaxSP; ++i)
					{
						SPStackValues[i].fValue = 0f;
					}
				}
			}
		}		
	}

	public float CurrentSP
	{
		get
		{
			// Whole stacks only, truncated: a currentSP of 250 reads as 2.
			return (float)((int)(currentSP / SPperStack));
		}
	}

	void TrySlotAction()
	{
		IsPossibleUseSlotAction = true;
	}

	public void SetupSlotUI()
	{
		if (TagCoolTimeImg != null)
		{
            TagCoolTimeValue = TagCoolTimeImg.GetSafeComponent<B1UIEventFloatValue>();
		}

		// The order of this shared list decides which player each tag index 0..2 refers to for the
		// rest of the battle.
		B1ObjectManager.Instance.getPlayers(B1GlobalStaticValue.TempObjectList);
		if (null != B1GlobalStaticValue.TempObjectList && B1GlobalStaticValue.TempObjectList.Count == 3)
		{
			LeaderIDOnGameStart = B1GlobalStaticValue.TempObjectList[0].GameID;
			SecondaryIDOnGameStart = B1GlobalStaticValue.TempObjectList[1].GameID;
			ThirdIDOnGameStart = B1GlobalStaticValue.TempObjectList[2].GameID;
		}

		SetupItemSlot();
		SetupSkillSlot();

		SetupDecal();
	}

	void SetupDecal()
	{
	}

	void SetupItemSlot(int nIndex, uint activeItemID)
	{
	}

	void SetupItemSlot()
	{
	}

	/// <summary>
	/// Binds slot n to the hero deployed at n (its skill icon, cool time overlay and SP label, by
	/// the tags of the slot's children). A slot with no hero is hidden.
	/// </summary>
	void SetupSkillSlot()
	{
		// Slot i is paired with the player that getPlayer(i) returns, and PlayerID stays 0 when
		// there is none.
		dfControl[] slotControls = { SkillSlot, SkillSlot2, SkillSlot3 };

		for (int i = 0; i < SkillSlots.Length; ++i)
		{
			SkillSlotInfo slot = new SkillSlotInfo();
			dfControl control = slotControls[i];
			B1Player Player = B1ObjectManager.Instance.getPlayer(i);
			slot.PlayerID = (null == Player) ? 0 : Player.GameID;

			if (control != null)
			{
				slot.Obj = control.gameObject;
				slot.Button = control;
				// Takes the first B1UIEventFloatValue found under the slot and uses it as the cool
				// time fill.
				slot.CoolTimeValue = control.GetComponentInChildren<B1UIEventFloatValue>();

				for (int iter = 0; iter < control.transform.childCount; iter++)
				{
					Transform ObjChild = control.transform.GetChild(iter);
					if (null == ObjChild)
					{
						continue;
					}

					if (string.Equals(ObjChild.tag, "sprite1"))
					{
						slot.Icon = B1ObjectHelper.GetSafeComponent<dfSprite>(ObjChild);
						if (null != Player && null != slot.Icon)
						{
							slot.Icon.SpriteName = Player.ActiveSkill.SkillIconName;
						}
					}
					else if (string.Equals(ObjChild.tag, "sprite4"))
					{
						slot.CoolTime = B1ObjectHelper.GetSafeComponent<dfSprite>(ObjChild);
					}
					else if (string.Equals(ObjChild.tag, "label1"))
					{
						slot.NeedSP = B1ObjectHelper.GetSafeComponent<dfLabel>(ObjChild);
					}
				}

				if (null == Player)
				{
					slot.Obj.SetActive(false);
				}
			}

			SkillSlots[i] = slot;
		}
	}

	void SetupSPStack()
	{
		if (MaxSP < 1)
			return;

		// SP_Start itself is cell 0, and cells 1..MaxSP-1 are clones placed under the same parent.
		SPStacks = new dfControl[MaxSP];
		SPStacks[0] = SP_Start;
		SPStackValues = new B1UIEventFloatValue[MaxSP];
		SPStackValues[0] = SPStacks[0].GetSafeComponent<B1UIEventFloatValue>();

		for (int i = 1; i < MaxSP; ++i)
		{
			SPStacks[i] = Instantiate<dfControl>(SP_Start, SP_Start.transform.position, SP_Start.transform.rotation);
			SPStacks[i].transform.parent = SP_Start.transform.parent;
			SPStacks[i].RelativePosition += new Vector3(0, TermTop * i, 0);
			SPStackValues[i] = SPStacks[i].GetSafeComponent<B1UIEventFloatValue>();
		}

		if (SPSliderEventBlock != null)
		{
			// Sets the event block's z-order to MaxSP, the number of SP cells.
			SPSliderEventBlock.ZOrder = MaxSP;
		}
	}

	/// <summary>
	/// Shows each hero's skill state on its slot: the overlay and gauge follow the recharge, and a
	/// slot whose skill is active or whose hero is down stays shown as fully on cooldown.
	/// </summary>
	void UpdateSkillSlot()
	{
		for (int i = 0; i < SkillSlots.Length; ++i)
		{
			SkillSlotInfo slot = SkillSlots[i];
			if (null == slot.Obj)
			{
				continue;
			}

			B1Player Player = B1ObjectManager.Instance.getObject(slot.PlayerID) as B1Player;
			if (null == Player)
			{
				continue;
			}

			B1PlayerActiveSkill skill = Player.ActiveSkill;
			bool blocked = Player.IsDestroy || skill.skillActivating;
			// A skill counts as ready only when it is not blocked and its recharge has reached
			// zero within float.Epsilon.
			bool ready = !blocked && skill.rechargeRemainTime <= float.Epsilon;

			if (null != slot.CoolTimeValue)
			{
				if (blocked)
				{
					slot.CoolTimeValue.fValue = 1;
				}
				else
				{
					// Shows the fraction still to recharge: 3 s left of a 12 s cool time gives
					// 0.25. A CoolTimeSec of 0 shows 0 so that no division by zero occurs.
					slot.CoolTimeValue.fValue = (skill.CoolTimeSec > 0f) ? Mathf.Clamp(skill.rechargeRemainTime / skill.CoolTimeSec, 0f, 1f) : 0f;
				}
			}

			if (null != slot.Icon)
			{
				slot.Icon.Show();
				slot.Icon.SpriteName = skill.SkillIconName;
			}

			if (null != slot.CoolTime)
			{
				if (ready)
				{
					slot.CoolTime.Hide();
				}
				else
				{
					slot.CoolTime.Show();
				}
			}

			B1GlobalHelper.SetText(slot.NeedSP, skill.SkillSP.ToString());
			// The SP cost label is enabled only while the skill is ready.
			B1GlobalHelper.SetEnable(slot.NeedSP, ready);
		}
	}

	void UpdateTag()
	{
		List<B1Player> players = B1ObjectManager.Instance.getPlayers();

		if (null != TagCoolTimeValue)
		{
			// The countdown runs only while TagCoolTimeValue exists, and Update calls this only
			// when TagCoolTimeImg is set.
			TagRemainCoolTime = Mathf.Max(TagRemainCoolTime - Time.deltaTime, 0f);
			// With one player or none there is no one to tag, so the gauge is shown as full.
			if (players.Count <= 1)
			{
				TagCoolTimeValue.fValue = 1;
			}
			else
			{
				TagCoolTimeValue.fValue = Mathf.Clamp(TagRemainCoolTime / TagCoolTime, 0f, 1f);
			}
		}
		if (null != TagCoolTimeImg)
		{
			if (players.Count <= 1)
			{
				TagCoolTimeImg.Show();
			}
			else
			{
				if (TagRemainCoolTime <= float.Epsilon)
				{
					TagCoolTimeImg.Hide();
				}
				else
				{
					TagCoolTimeImg.Show();
				}
			}
		}
	}

	/// <summary>
	/// Casts the active skill of the hero bound to slot nIndex, if that hero is up and the skill is
	/// neither running nor recharging (B1Player.UseActiveSkill starts its cool time).
	/// </summary>
	public void TryUseActiveSkill(int nIndex)
	{
		if (!IsPossibleUseSlotAction)
			return;

		if (nIndex < 0 || nIndex >= SkillSlots.Length)
			return;

		B1Player player = B1ObjectManager.Instance.getObject(SkillSlots[nIndex].PlayerID) as B1Player;
		if (null == player || player.IsDestroy)
			return;

		if (player.UseActiveSkill())
		{
			// Refreshes the slots at once so the cool time shows in the same frame as the cast.
			UpdateSkillSlot();
		}
	}

	/// <summary>
	/// The walking-move button (or the S / V key) pressed and released: switches the move
	/// controller's walking move (the tighter formation) on and off.
	/// </summary>
	public void OnWalkingMoveButonDown()
	{
		B1ObjectHelper.gMoveController.EnableWalkingMove(true);
	}

	public void OnWalkingMoveButonUp()
	{
		B1ObjectHelper.gMoveController.EnableWalkingMove(false);
	}

	public void TryTag(int nIndex)
	{
		if (!IsPossibleUseSlotAction)
			return;

		ulong GameID = 0;
		// The index picks a player captured at setup, not the current deploy order.
		if (nIndex == 0)
		{
			GameID = LeaderIDOnGameStart;
		}
		else if (nIndex == 1)
		{
			GameID = SecondaryIDOnGameStart;
		}
		else if (nIndex == 2)
		{
			GameID = ThirdIDOnGameStart;
		}

		if (GameID <= 0)
			return;

		B1Player player = B1ObjectManager.Instance.getObject(GameID) as B1Player;
		if (null == player || player.IsDestroy)
			return;

		B1Player leader = B1ObjectManager.Instance.getLeader();
		if (null == leader)
			return;

		// The chosen player takes index 0 and the old leader takes the chosen player's old index.
		// Tagging the current leader leaves both indexes at 0, so nothing changes.
		leader.DeployIndex = player.DeployIndex;
		player.DeployIndex = 0;
		B1ObjectManager.Instance.RearrangePlayers();

		// If the move controller reports that no destination changed, the swap is undone: the
		// chosen player gets back its index from the old leader, and the old leader returns to 0.
		bool destChanged = B1ObjectHelper.gMoveController.rearrangeDeployMode_Tag();
		if(false == destChanged)
		{
			// swap back
			player.DeployIndex = leader.DeployIndex;
			leader.DeployIndex = 0;
			B1ObjectManager.Instance.RearrangePlayers();
		}

		List<B1Player> players = B1ObjectManager.Instance.getPlayers();
		// Clears every leader mark, then shows the mark only on whoever leads after the swap or
		// its undo.
		foreach (B1Player p in players)
		{
			B1GlobalHelper.SetVisible(p.LeaderMark, false);
		}

		// 리더는 영향받지 않음 
		B1GlobalHelper.SetVisible(B1ObjectManager.Instance.getLeader().LeaderMark, true);
	}

	private void Awake()
	{
		B1ObjectHelper.gGameController.NotifyGameStartPlayerMove += this.TrySlotAction;
	}

	void Update()
	{
		UpdateSkillSlot();
		if (TagCoolTimeImg != null)
		{
			UpdateTag();
		}
	}
}

public class B1WeaponController : MonoBehaviour
{
	/// <summary>
	/// Keyed by weapon name, so each name is instantiated at most once until Empty clears the map.
	/// </summary>
	private Dictionary<string, GameObject> weapons = new Dictionary<string, GameObject>();

	/// <summary>
	/// Destroys the weapon instances that this controller created.
	/// </summary>
	void OnDestroy()
	{
		Dictionary<string, GameObject>.Enumerator iter = weapons.GetEnumerator();
		while (iter.MoveNext())
		{
			Destroy(iter.Current.Value);
		}
	}

	public List<GameObject> getWeapons()
	{
		List<GameObject> result = new List<GameObject>();

		foreach (KeyValuePair<string, GameObject> kvp in weapons)
		{
			result.Add(kvp.Value);
		}
		return result;
	}

	public GameObject getWeapon(string weaponName)
	{
		if (string.IsNullOrEmpty(weaponName))
		{
			return null;
		}

		if (!weapons.ContainsKey(weaponName))
		{
			return null;
		}
		return weapons[weaponName];
	}

	public void changeWeapon(string weaponName)
	{
		// A name that is already loaded returns early, so calling again does not reapply its
		// attachments.
		if (string.IsNullOrEmpty(weaponName) || weapons.ContainsKey(weaponName))
		{
			return;
		}

		UnityEngine.Object obj = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_WEAPON, weaponName, typeof(GameObject));

		if (null == obj) 
			return;
		
		// The instance is placed at (-10000, -10000, 0) through the shared TempVector3.
		B1GlobalStaticValue.TempVector3.x = -10000f;
		B1GlobalStaticValue.TempVector3.y = -10000f;
		B1GlobalStaticValue.TempVector3.z = 0f;
		GameObject weapon = Instantiate(obj, B1GlobalStaticValue.TempVector3, Quaternion.identity) as GameObject;
		if (weapon == null)
		{
			return;
		}

		string slotName = weapon.GetSafeComponent<B1Weapon>().weaponSlotName;
		string attachmentName = weapon.GetSafeComponent<B1Weapon>().weaponAttachmentName;
		string secondarySlotName = weapon.GetSafeComponent<B1Weapon>().secondaryWeaponSlotName;
		string secondaryattachmentName = weapon.GetSafeComponent<B1Weapon>().secondaryWeaponAttachmentName;
		// The weapon is stored before the skeleton checks, so it stays tracked even if no
		// attachment gets set.
		weapons.Add(weaponName, weapon);

		SkeletonAnimation script = this.GetSafeComponent<SkeletonAnimation>();
		if (script != null && script.skeleton != null && script.skeleton.Data != null)
		{
			script.skeleton.SetAttachment(slotName, attachmentName);

			// The secondary attachment is applied only when both of its names are non-empty.
			if (!string.IsNullOrEmpty(secondarySlotName) && !string.IsNullOrEmpty(secondaryattachmentName))
			{
				script.skeleton.SetAttachment(secondarySlotName, secondaryattachmentName);
			}
		}
	}

	/// <summary>
	/// Destroys and forgets every loaded weapon, so a later changeWeapon instantiates it again.
	/// </summary>
	public void Empty()
	{
		foreach (KeyValuePair<string, GameObject> kvp in weapons)
		{
			Destroy(kvp.Value);
		}
		weapons.Clear();
	}
}

public class B1Weapon : MonoBehaviour
{
	public string weaponSlotName;
	public string weaponAttachmentName;
	public string secondaryWeaponSlotName;
	public string secondaryWeaponAttachmentName;

	public B1BulletBaseStat BaseInfo;
	public B1BulletEnchantStat EnchantInfo;
}

/// <summary>
/// Releases the object after one animation has played through: the named animation if it exists,
/// otherwise the first animation in the skeleton data.
/// </summary>
public class B1Destroy_EndAnimation : B1DestroyBase
{
	public string AnimationName;
	public float fOffsetTime;

	private SkeletonAnimation skel = null;

	IEnumerator DestroyEndAnimation(float duration)
	{
		yield return new WaitForSeconds(duration);
		if (null != CallbackDestroy)
		{
			CallbackDestroy(this);
		}
		B1ObjectManager.Instance.ReleaseObject(gameObject);
	}

	protected override void Awake()
	{
		skel = this.GetSafeComponent<SkeletonAnimation>();
	}

	public void Initialize()
	{
		if (gameObject.activeInHierarchy)
		{
			if (skel)
			{
				float fDuration = 0f;
				if (!string.IsNullOrEmpty(AnimationName) && skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(AnimationName) != null)
				{
					// Duration is divided by timeScale, so a 2 s animation at timeScale 2 waits 1
					// s, and fOffsetTime is added afterwards.
					fDuration = skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(AnimationName).Duration / skel.timeScale;
				}
				else
				{
					fDuration = skel.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skel.timeScale;
				}
				StartCoroutine(DestroyEndAnimation(fDuration + fOffsetTime));
			}
			else
			{
				// Without a SkeletonAnimation there is nothing to wait for, so the object is
				// released at once; an inactive object is left alone.
				B1ObjectManager.Instance.ReleaseObject(gameObject);
			}
		}
	}
}

public class B1DestroyBase : MonoBehaviour
{
	/// <summary>
	/// Invoked by subclasses just before they call ReleaseObject.
	/// </summary>
	public Action<B1DestroyBase> CallbackDestroy;

	public Transform _thisTransform = null;

	protected virtual void Awake()
	{
		_thisTransform = transform;
	}
}

public class B1Destroy_OnParentDestroy : B1DestroyBase
{
	public B1Object _parentObject = null;

	/// <summary>
	/// Watches the Parent of this object's B1Object; with no parent, Update never releases it.
	/// </summary>
	public void Initialize()
	{
		_parentObject = null;
		if (gameObject.activeInHierarchy)
		{
			_parentObject = this.GetSafeComponent<B1Object>();
			_parentObject = _parentObject.Parent;
		}
	}

	private void Update()
	{
		// Checked every frame, so release follows within one frame of the parent being marked
		// destroyed.
		if (_parentObject != null && _parentObject.IsDestroy)
		{
			if (null != CallbackDestroy)
			{
				CallbackDestroy(this);
			}
			B1ObjectManager.Instance.ReleaseObject(gameObject);
		}
	}
}

public class B1Destroy_OutOfRange : B1DestroyBase
{
	private float rangeOffsetY = 0f;

	public float RangeOffsetY
	{
		get { return rangeOffsetY; }
		set { rangeOffsetY = value; }
	}
}

/// <summary>
/// Releases a moving object once its planar distance from where Initialize was called exceeds
/// Range: moving from (0,0) to (3,4) is 5, which passes a Range of 4.
/// </summary>
public class B1Destroy_Range : B1DestroyBase
{
	public float Range;

	private Vector3 startPosition = Vector3.zero;
	private bool _despawn = true;

	public void Initialize()
	{
		startPosition = _thisTransform.position;
		_despawn = true;
	}

	private void Update() 
	{
		if (Mathf.Sqrt(Mathf.Pow(_thisTransform.position.x - startPosition.x, 2) + Mathf.Pow(_thisTransform.position.y - startPosition.y, 2)) > Range) 
		{
			// _despawn ensures the callback runs and the release or fade starts only once per
			// Initialize, even though the range check keeps passing on later frames.
			if (_despawn && null != CallbackDestroy)
			{
				CallbackDestroy(this);
			}
			if (_despawn)
			{
				_despawn = false;

				B1BulletBase Target = gameObject.GetSafeComponent<B1BulletBase>();
				// Bullets flagged for smooth despawn fade out before release; all others are
				// released right away.
				if (null != Target && true == Target.UseSmoothDespawnOnDestroy)
				{
					StartCoroutine("Despawn", Target);
				}
				else
				{
					B1ObjectManager.Instance.ReleaseObject(gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Fades the skeleton alpha linearly over 0.1 s, so it reaches 0.5 about 0.05 s in, and then
	/// releases. Without a Skel the target is released at once. If the target goes missing or
	/// inactive mid-fade, the coroutine stops without releasing.
	/// </summary>
	IEnumerator Despawn(B1Object Target)
	{
		float despawnTime = 0.1f;
		float time = despawnTime;
		if (Target.Skel == null)
		{
			B1ObjectManager.Instance.ReleaseObject(Target);
			yield break;
		}
		while (time > 0)
		{
			yield return B1GlobalStaticValue.frameWait;
			time -= Time.deltaTime;
			if (null == Target || null == Target.gameObject)
			{
				yield break;
			}
			else if (!Target.gameObject.activeInHierarchy)
			{
				yield break;
			}
			Target.Skel.skeleton.A = Mathf.Max((time / despawnTime), 0f);
		}
		B1ObjectManager.Instance.ReleaseObject(Target);
	}
}

/// <summary>
/// Releases the object DestroyTime seconds after the last Initialize.
/// </summary>
public class B1Destroy_TimeOver : B1DestroyBase
{
	public float DestroyTime;

	IEnumerator DestroyTimeOver(float duration)
	{
		yield return new WaitForSeconds(duration);
		if (null != CallbackDestroy)
		{
			CallbackDestroy(this);
		}
		B1ObjectManager.Instance.ReleaseObject(gameObject);
	}

	public void Initialize()
	{
		// Each call starts the count again from DestroyTime. An inactive object can't run the
		// coroutine, so nothing is scheduled for it.
		StopCoroutine("DestroyTimeOver");
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine("DestroyTimeOver", DestroyTime);
		}
	}
}

public class B1BulletBase : B1ObjectStatus
{
	[SerializeField]
	private float invincibleRatio;

	[SerializeField]
	private float pushForce;

	[SerializeField]
	private float pushForceRatio = 100.0f;

	[SerializeField]
	private float animationSpeed = 1.0f;

	/// <summary>
	/// The Skel timeScale applied on each Initialize; Release resets it to animationSpeed.
	/// </summary>
	private float bulletPlayBackSpeed = 1.0f;

	[SerializeField]
	private bool reflection = true;

	public float InvincibleRatio
	{
		get
		{
			return invincibleRatio;
		}
		set
		{
			invincibleRatio = Mathf.Clamp(value, 0.0f, 100.0f);
		}
	}

	public float PushForce
	{
		get
		{
			return pushForce;
		}
		set
		{
			pushForce = value;
		}
	}

	public float PushForceRatio
	{
		get
		{
			return pushForceRatio;
		}
		set
		{
			pushForceRatio = value;
		}
	}

	public float AnimationSpeed
	{
		get
		{
			return animationSpeed;
		}
	}

	public float BulletPlayBackSpeed
	{
		get
		{
			return bulletPlayBackSpeed;
		}
		set
		{
			bulletPlayBackSpeed = value;
		}
	}

	[SerializeField]
	public bool UseSmoothDespawnOnDestroy = false;

	/// <summary>
	/// When reflection is enabled and the target reflects, adds OTD_MASK to Type, turns the move
	/// scripts around and clears reflection, so it triggers once.
	/// </summary>
	protected bool IsReflection(B1Object Target)
	{
		if (null != Target as B1CharacterBase)
		{
			if (true == reflection)
			{
				if (true == ((B1CharacterBase)Target).IsReflection())
				{
					Type |= B1Enums.ObjectTypeDef.OTD_MASK;
					B1ObjectHelper.reflectionMoveScripts(this.gameObject);
					reflection = false;
					return true;
				}
			}
		}
		return false;
	}

	protected override void Awake()
	{
		// Set before base.Awake runs.
		IsEnter = true;

		base.Awake();
		if (Skel != null)
		{
			Skel.timeScale = animationSpeed;
			bulletPlayBackSpeed = animationSpeed;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void Hitted(float nDamage, float nPushForce, B1ObjectStatus Attacker)
	{
		if (false == IsVisible)
			return;

		if (!Invincible)
		{
			// The damage lands only when the roll exceeds invincibleRatio: with a ratio of 30, a
			// roll of 20 is ignored and a roll of 50 applies.
			if (UnityEngine.Random.Range(0.0f, 100.0f) > invincibleRatio)
			{
				// HP is floored and never goes below 0. Reaching 0 marks the bullet destroyed and
				// stops its move scripts; any other hit calls Damage.
				HP = Mathf.Max(0, Mathf.Floor(HP - nDamage));

				if (HP <= 0f)
				{
					IsDestroy = true;
					B1ObjectHelper.stopMoveScripts(this.gameObject);
				}
				else
				{
					Damage();
				}
			}
		}
	}

	public override bool DoAttack(B1ObjectStatus Target)
	{
		return true;
	}

	public override void Cache()
	{
		base.Cache();
	}

	public override void Initialize()
	{
		if (Skel)
		{
			// A BulletPlayBackSpeed set before this call takes effect here, before the base
			// Initialize runs.
			Skel.timeScale = bulletPlayBackSpeed;
		}

		base.Initialize();
	}

	public override void Release(B1Object pureObj)
	{
		bulletPlayBackSpeed = animationSpeed;
		base.Release(pureObj);
	}
}
