/*
 * Drives a Spine SkeletonAnimation on the same object. playAnimation sets a clip on track 0.
 * changeAnimation can also play a one-shot clip and start RestoreAnimation. RestoreAnimation waits
 * out the clip, switches back to a looping return clip, re-enables the B1Object's move scripts and
 * raises OnRestoreAnimationCallback. CancelRestore is one flag shared by every pending restore of
 * this component; the first restore to see it after its wait clears it and stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Collections;
using Debug = UnityEngine.Debug;

public class B1AnimationController : MonoBehaviour
{
	private Spine.Unity.SkeletonAnimation skel;
    public event Action OnRestoreAnimationCallback;
	private B1Object rootObj;
	/// <summary>
	/// If this is set while no restore is running, it stays true and ends the next restore right
	/// after that restore's wait.
	/// </summary>
	private bool bCancel;

	List<String> animSets = new List<String>();

    void Awake()
    {
        skel = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(this);
        rootObj = B1ObjectHelper.GetSafeComponent<B1Object>(this);
    }

    public Spine.Unity.SkeletonAnimation GetSkeleton()
    {
        return skel;
    }


	public bool CancelRestore
	{
		set
		{
			bCancel = value;
		}
		get
		{
			return bCancel;
		}
	}

	public void AddAnimation(String animName)
	{
		// Keeps animSets free of duplicates.
		if (animSets.Contains(animName) == false)
		{
			animSets.Add(animName);
		}
	}

	public void Clear()
	{
		animSets.Clear();
	}

	public void playAnimation(String animName, bool loop = true, float animationSpeed = 1f)
	{
		if (skel)
		{
			skel.loop = loop;
			skel.AnimationName = animName;

			Spine.TrackEntry current = skel.state.GetCurrent(0);
			current.timeScale = animationSpeed;
		}
	}
	
	public void changeAnimation(String animName, String returnAnimName, float animationSpeed, bool loop = false)
    {
        if (string.IsNullOrEmpty(animName))
            return;

        if (skel)
        {
			skel.loop = loop;
			skel.AnimationName = animName;
            
			Spine.TrackEntry current = skel.state.GetCurrent(0);
			current.timeScale = animationSpeed;

			if (!loop)
			{
				// The wait is the clip's duration divided by the speed: a 1.5 s clip at speed 2
				// gives 0.75 s.
				StartCoroutine(RestoreAnimation(skel, animName, returnAnimName, skel.skeletonDataAsset.GetSkeletonData(false).FindAnimation(animName).Duration / animationSpeed));
			}
        }
    }

   

	IEnumerator RestoreAnimation(Spine.Unity.SkeletonAnimation skel, String aaa, String animName, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        while (true)
        {
			if (bCancel)
			{
				bCancel = false;
				break;
			}

			float time = 0f;
			if (skel.state.GetCurrent(0) != null)
				time = skel.state.GetCurrent(0).TrackTime;
			
            // Keeps waiting a frame while track time lies strictly inside a margin of 0.020833334
            // from both ends; with delayTime 0.75 that is between about 0.021 and 0.729. A missing
            // track reads as time 0 and restores at once.
            if (time > 0.020833334f && time < delayTime - 0.020833334f)
            {
				yield return B1GlobalStaticValue.frameWait;
                continue;
            }
            else
            {
				// A destroyed root object ends the coroutine without restoring anything or raising
				// the callback.
				if (rootObj.IsDestroy == false)
				{
					skel.loop = true;

					if (string.IsNullOrEmpty(animName) == false)
					{
						skel.AnimationName = animName;
					}

					rootObj.IsPossibleMoveScript = true;
					B1ObjectHelper.reStartMoveScripts(gameObject);

					if (OnRestoreAnimationCallback != null)
						OnRestoreAnimationCallback();
						
				}
				
                break;
            }
        }
    }
}
