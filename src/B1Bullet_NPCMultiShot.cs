using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An NPC shot that splits at once: when it is initialized it spawns one Bullet per entry of
/// BulletAngles at its position plus Bullet.Offset, turned by that angle about the forward axis
/// (as are their move directions), hands each its own owner, level and attack values, and keeps
/// them in BulletGameObjs for the firing NPC's PostFire. The shell itself is spent right away.
/// </summary>
public class B1Bullet_NPCMultiShot : B1Bullet_NPC
{
	[SerializeField]
	private B1ObjectSpawn Bullet;

	[SerializeField]
	private float[] BulletAngles = { 0f };

	public List<GameObject> BulletGameObjs = new List<GameObject>();

	public override void Cache()
	{
		if (Bullet != null && !string.IsNullOrEmpty(Bullet.Obj))
		{
			B1ObjectHelper.gCacheManager.Load(Bullet.Obj, Bullet.Path, false, -1);
		}
		base.Cache();
	}

	public override void Initialize()
	{
		base.Initialize();

		BulletGameObjs.Clear();
		if (Bullet != null && !string.IsNullOrEmpty(Bullet.Obj) && BulletAngles != null)
		{
			for (int i = 0; i < BulletAngles.Length; ++i)
			{
				Quaternion q = Quaternion.AngleAxis(BulletAngles[i], Vector3.forward);
				GameObject obj = B1ObjectManager.Instance.ObjectWithoutInitial(Bullet.Obj, GetCachedTransform().position + q * Bullet.Offset, q * GetCachedTransform().rotation);
				if (obj == null)
				{
					continue;
				}

				B1MoveBase[] moves = obj.GetComponents<B1MoveBase>();
				for (int j = 0; j < moves.Length; ++j)
				{
					moves[j].MoveDir = q * moves[j].MoveDir;
				}

				B1ObjectStatus status = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(obj);
				if (status != null)
				{
					status.Parent = Parent;
					status.Level = Level;
					status.Atk = Atk;
					status.AtkSpeedPerSecond = AtkSpeedPerSecond;
					B1BulletBase bullet = status as B1BulletBase;
					if (bullet != null)
					{
						bullet.PushForce = PushForce;
						bullet.PushForceRatio = PushForceRatio;
					}
					status.Initialize();
				}
				BulletGameObjs.Add(obj);
			}
		}

		IsDestroy = true;
	}

	public override void Release(B1Object pureObj)
	{
		BulletGameObjs.Clear();
		base.Release(pureObj);
	}
}
