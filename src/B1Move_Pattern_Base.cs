using UnityEngine;

/// <summary>
/// A movement pattern: a path of points (offsets from where the movement starts) walked at
/// MoveSpeed, once or in a loop. Pattern prefabs (Prefab/NPC/Move/) describe the path with their
/// child objects; Cache reads those children into Points when the prefab is loaded into the cache.
/// </summary>
public class B1Move_Pattern_Base : MonoBehaviour
{
	public Vector3[] Points = new Vector3[0];
	public float MoveSpeed = 1f;
	public bool Loop = true;

	public virtual void Cache()
	{
		if ((Points == null || Points.Length == 0) && transform.childCount > 0)
		{
			Points = new Vector3[transform.childCount];
			for (int i = 0; i < transform.childCount; ++i)
			{
				Points[i] = transform.GetChild(i).localPosition;
			}
		}
	}
}
