using UnityEngine;

/// <summary>
/// Places a hero's lobby model on a UI control, as the team slots do by hand.
/// </summary>
public static class B1LobbyUIHelper
{
	/// <summary>
	/// Shows the lobby model of charTableId at the world point, parented to the anchor control, on
	/// the named layer, playing the named animation, and writes the hero's name on nameLabel. With
	/// no model for that id (an empty slot) the label is hidden.
	/// </summary>
	public static void SetHeroPosition(Vector3 position, dfControl anchor, dfLabel nameLabel, uint charTableId, string layerName, string animationName)
	{
		bool hasCharacter = SetHeroPosition(position, anchor, charTableId, layerName, animationName);
		if (nameLabel != null)
		{
			nameLabel.IsVisible = hasCharacter;
			if (hasCharacter)
			{
				nameLabel.Text = B1StringHelper.CharacterNameString(charTableId);
			}
		}
	}

	/// <summary>
	/// Returns false when no lobby model exists for charTableId (never owned, 0 or uint.MaxValue).
	/// </summary>
	public static bool SetHeroPosition(Vector3 position, dfControl anchor, uint charTableId, string layerName, string animationName)
	{
		if (charTableId == 0 || charTableId == uint.MaxValue)
		{
			return false;
		}

		GameObject player = B1LobbyManager.Instance.GetCharacter(charTableId);
		if (player == null)
		{
			return false;
		}

		player.transform.position = position;
		if (anchor != null)
		{
			player.transform.parent = anchor.transform;
		}
		player.layer = LayerMask.NameToLayer(layerName);
		player.SetActive(true);

		Spine.Unity.SkeletonAnimation anim = player.GetComponent<Spine.Unity.SkeletonAnimation>();
		if (anim != null)
		{
			anim.AnimationName = animationName;
			// One second ahead, so the first frame already shows the pose.
			anim.Update(1.0f);
		}
		return true;
	}
}
