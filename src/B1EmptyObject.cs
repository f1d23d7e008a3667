using UnityEngine;

/// <summary>
/// Root of the game object hierarchy (B1Object and below). It carries no state of its own: it
/// declares, as virtual, the engine messages the subclasses override (the engine finds them by
/// name) and the pool steps every B1Object goes through: Cache when its prefab is loaded into the
/// cache, Initialize when it is taken into play, Release when it goes back to the pool.
/// </summary>
public class B1EmptyObject : MonoBehaviour
{
	protected virtual void Awake()
	{
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void Update()
	{
	}

	public virtual void Cache()
	{
	}

	public virtual void Initialize()
	{
	}

	public virtual void Release(B1Object pureObj)
	{
	}
}
