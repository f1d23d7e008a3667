/*
 * Scrolls a background floor downward each frame at a speed built from an auto-scroll base, timed
 * speed modifiers grouped by ID, and a fast-mode multiplier that ramps in and out. Awake registers
 * the enter box bounds and hooks StartAutoScroll to the game-start event, so the floor holds still
 * until that event fires. LateUpdate recomputes the speed, then moves the floor and its decoration
 * slots, and stops once all bosses are dead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class B1GameFloor : MonoBehaviour
{
	public float normalSpeed = 1.2f;
	public float fastSpeed = 3f;
	public float bossFastSpeed = 3f;
	public float fastSpeedTime = 0.5f;
	public float slowSpeedTime = 0.1f;
	public float maxFastSpeedInTime = 0.1f;
	public float minFastSpeedInTime = 0.1f;
	public float curFastSpeedRatio;

	private float gameSpeed;
	private float addSpeedMag;
	/// <summary>
	/// Modifiers keyed by ID. Each list holds stacked entries whose Variation values add to the
	/// speed.
	/// </summary>
	private Dictionary<uint, List<B1AbnormalMoveSpeed>> abnormallist = new Dictionary<uint, List<B1AbnormalMoveSpeed>>();

	private B1Enums.FloorSpeedType fsType = B1Enums.FloorSpeedType.FST_FAST;

	public Transform[] Child;
	public Transform[] ChildDecos;

	private Transform _thisTransform;

	public float GetGameSpeed()
	{
		return gameSpeed;
	}

	public B1Enums.FloorSpeedType fsTypeprop
	{
		set
		{
			fsType = value;
		}
	}

	public Transform GetCachedTransform()
	{
		if (_thisTransform == null)
		{
			_thisTransform = transform;
		}
		return _thisTransform;
	}

	/// <summary>
	/// Starts from the auto-scroll base (0 or 1) and adds each modifier, clamping at 0 after each
	/// addition. It then multiplies by the fast ratio, caps the result at fastSpeed and scales by
	/// normalSpeed. Example: base 1, one modifier of -0.3, ratio 0.5 and fastSpeed 3 give 0.7 × 2 =
	/// 1.4, and 1.4 × 1.2 = 1.68 units per second.
	/// </summary>
	private void CalcGameSpeed()
	{
		float calcedMag = addSpeedMag;
		
		if (abnormallist.Count > 0)
		{
			// The keys are copied because entries are removed from the dictionary inside the loop.
			List<uint> keys = abnormallist.Keys.ToList();
			for(int i = 0; i < keys.Count; i++)
			{
				uint abnormalID = keys[i];
				var tempList = abnormallist[abnormalID];
				for (int j = tempList.Count - 1; j >= 0; j--)
				{
					var data = tempList[j];
					// An expiring entry still counts in the frame it runs out, because it is
					// removed only after being added.
					calcedMag = Mathf.Max(0, calcedMag + data.Variation);
					if (!data.Infinite)
					{
						data.KeepTime -= Time.deltaTime;
						if (data.KeepTime <= 0)
						{
							tempList.RemoveAt(j);
						}
					}
				}

				if (abnormallist[abnormalID].Count == 0)
				{
					abnormallist.Remove(abnormalID);
				}
			}
		}

		// The ratio moves 5 per second, so a full ramp between 0 and 1 takes 0.2 seconds.
		float fastImpactTime = 5.0f;
		// Fast Speed Ratio로 서서히 skill 효과
		if (fsType == B1Enums.FloorSpeedType.FST_FAST)
		{
			if (curFastSpeedRatio < 1f)
			{
				curFastSpeedRatio += Time.deltaTime * fastImpactTime;
				curFastSpeedRatio = Math.Min(curFastSpeedRatio, 1f);
			}
		}
		else
		{
			if (curFastSpeedRatio > 0f)
			{
				curFastSpeedRatio -= Time.deltaTime * fastImpactTime;
				curFastSpeedRatio = Math.Max(curFastSpeedRatio, 0f);
			}
		}

		// Both branches apply the same multiplier, so while slowing down the falling ratio alone
		// decides how much fast speed remains.
		if (fsType == B1Enums.FloorSpeedType.FST_FAST)
		{
			if(curFastSpeedRatio > 0f)
				calcedMag *= Mathf.Max(1f, 1f + ((fastSpeed - 1f) * curFastSpeedRatio));
		}
		else
		{
			if (curFastSpeedRatio > 0f)
				calcedMag *= Mathf.Max(1f, 1f + ((fastSpeed - 1f) * curFastSpeedRatio));
		}

		calcedMag = Mathf.Clamp(calcedMag, 0f, fastSpeed);

		gameSpeed = calcedMag * normalSpeed;
	}

	public void StartAutoScroll()
	{
		addSpeedMag = 1f;
	}

	public void StopAutoScroll()
	{
		addSpeedMag = 0f;
	}

	private void Awake()
	{
		// Turns the enter box collider's world bounds into min and max corners in x and y and
		// passes them through the shared temporary vectors.
		Collider temp = B1ObjectHelper.EnterBox.GetComponent<Collider>();
		float collX = temp.bounds.center.x - (temp.bounds.size.x * 0.5f);
		float collRX = temp.bounds.center.x + (temp.bounds.size.x * 0.5f);
		float collY = temp.bounds.center.y - (temp.bounds.size.y * 0.5f);
		float collYR = temp.bounds.center.y + (temp.bounds.size.y * 0.5f);

		B1GlobalStaticValue.TempVector2.x = collX;
		B1GlobalStaticValue.TempVector2.y = collY;

		B1GlobalStaticValue.TempVector2_2.x = collRX;
		B1GlobalStaticValue.TempVector2_2.y = collYR;

		B1ObjectManager.Instance.EnterBox.setBox(B1GlobalStaticValue.TempVector2, B1GlobalStaticValue.TempVector2_2);

		B1ObjectHelper.gGameController.NotifyGameStartPlayerMove += StartAutoScroll;
	}

	private void OnEnable()
	{
		gameSpeed = normalSpeed;
	}

	/// <summary>
	/// Runs after Update. Once all bosses are dead nothing moves, and modifier timers stop
	/// counting.
	/// </summary>
	private void LateUpdate()
	{
		if (B1ObjectHelper.gGameController.AllBossDeath)
			return;

		CalcGameSpeed();

		B1GlobalStaticValue.TempVector3 = GetCachedTransform().position;
		B1GlobalStaticValue.TempVector3.y += -gameSpeed * Time.deltaTime;
		GetCachedTransform().position = B1GlobalStaticValue.TempVector3;

		// Decorations move a further 20% of the floor's step each frame, in world space.
		float childDecoSpeed = 0.2f;
		for (int i = 0; i < ChildDecos.Length; i++)
		{
			B1GlobalStaticValue.TempVector3.x = 0;
			B1GlobalStaticValue.TempVector3.y = -gameSpeed * Time.deltaTime * childDecoSpeed;
			B1GlobalStaticValue.TempVector3.z = 0;
			ChildDecos[i].position += B1GlobalStaticValue.TempVector3;
		}
	}

	public void ChangeBackground(Texture tex)
	{
		for (int i = 0; i < Child.Length; i++)
		{
			Child[i].GetComponent<Renderer>().material.mainTexture = tex;
		}
	}

	/// <summary>
	/// Only acts when the slot count and prefab count match. A slot with exactly one child has that
	/// child destroyed, and a null prefab leaves the slot empty.
	/// </summary>
	public void ChangeChildDeco(params GameObject[] deco)
	{
		if (ChildDecos.Length == deco.Length)
		{
			for (int i = 0; i < ChildDecos.Length; i++)
			{
				if (ChildDecos[i].childCount == 1)
				{
					Destroy(ChildDecos[i].GetChild(0).gameObject);
				}

				if (deco[i] != null)
				{
					B1GlobalStaticValue.TempVector3 = ChildDecos[i].position;
					// Offsets z by the floor's z before instantiating, then parents the copy to
					// the slot.
					B1GlobalStaticValue.TempVector3.z += - GetCachedTransform().position.z;

					GameObject _go = Instantiate(deco[i], B1GlobalStaticValue.TempVector3, Quaternion.identity) as GameObject;
					if (_go != null)
					{
						_go.transform.parent = ChildDecos[i];
					}
				}
			}
		}
	}

	/// <summary>
	/// A stackable effect always appends a copy. A non-stackable one is added to an empty list or
	/// replaces a single entry, and is ignored when two or more entries are already stacked.
	/// </summary>
	public void AddAbnormal(uint abnormalID, B1AbnormalMoveSpeed abnormal)
	{
		List<B1AbnormalMoveSpeed> tempList;
		if (!abnormallist.ContainsKey(abnormalID))
		{
			tempList = new List<B1AbnormalMoveSpeed>();
			abnormallist.Add(abnormalID, tempList);
		}
		if (abnormal.Stackable || abnormallist[abnormalID].Count == 0)
		{
			abnormallist[abnormalID].Add(new B1AbnormalMoveSpeed(abnormal));
		}
		else if (abnormallist[abnormalID].Count == 1)
		{
			abnormallist[abnormalID][0] = new B1AbnormalMoveSpeed(abnormal);
		}
	}

	/// <summary>
	/// Drops every stacked entry for the ID at once.
	/// </summary>
	public void RemoveAbnormal(uint abnormalID)
	{
		if (abnormallist.ContainsKey(abnormalID))
		{
			abnormallist.Remove(abnormalID);
		}
	}
}
