using Spine.Unity;
using UnityEngine;

/// <summary>
/// Base of the character reactions (damage, death, push) that B1CharacterBase adds to itself. An
/// action runs from Initialize while IsActive: it can tint the skeleton with newColor from
/// ColorSpawnTime for ColorRetainTime seconds, play Animation once, and spawn spawnObject at the
/// character's position plus ObjectOffset after ObjectSpawnTime seconds. Reset undoes the tint.
/// </summary>
public class B1CharacterActionBase : MonoBehaviour
{
	public bool IsActive;

	public bool IsColor;
	public Color newColor = Color.white;
	public float ColorSpawnTime;
	public float ColorRetainTime;

	public string Animation;

	public string spawnObject;
	public Vector3 ObjectOffset = Vector3.zero;
	public float ObjectSpawnTime;

	protected SkeletonAnimation skel;

	private float _elapsedTime;
	private bool _colorApplied;
	private bool _colorDone;
	private bool _spawnDone;
	private Color _prevColor = Color.white;

	protected virtual void Awake()
	{
		skel = GetComponent<SkeletonAnimation>();
	}

	protected virtual void Update()
	{
		if (!IsActive)
		{
			return;
		}

		_elapsedTime += Time.deltaTime;

		if (IsColor && !_colorDone && skel != null && skel.skeleton != null)
		{
			if (!_colorApplied && _elapsedTime >= ColorSpawnTime)
			{
				_prevColor = new Color(skel.skeleton.R, skel.skeleton.G, skel.skeleton.B, skel.skeleton.A);
				skel.skeleton.R = newColor.r;
				skel.skeleton.G = newColor.g;
				skel.skeleton.B = newColor.b;
				_colorApplied = true;
			}
			if (_colorApplied && _elapsedTime >= ColorSpawnTime + ColorRetainTime)
			{
				RestoreColor();
				_colorDone = true;
			}
		}

		if (!_spawnDone && !string.IsNullOrEmpty(spawnObject) && _elapsedTime >= ObjectSpawnTime)
		{
			_spawnDone = true;
			B1ObjectManager.Instance.InitialObject(spawnObject, transform.position + ObjectOffset, Quaternion.identity);
		}
	}

	private void RestoreColor()
	{
		if (_colorApplied && skel != null && skel.skeleton != null)
		{
			skel.skeleton.R = _prevColor.r;
			skel.skeleton.G = _prevColor.g;
			skel.skeleton.B = _prevColor.b;
		}
		_colorApplied = false;
	}

	/// <summary>
	/// Stops the running action and puts back a tint it left on the skeleton.
	/// </summary>
	public void Reset()
	{
		RestoreColor();
		IsActive = false;
	}

	/// <summary>
	/// Starts the action over: timers from zero, and Animation played once.
	/// </summary>
	public void Initialize()
	{
		_elapsedTime = 0f;
		_colorDone = false;
		_spawnDone = false;

		if (skel != null && !string.IsNullOrEmpty(Animation))
		{
			skel.loop = false;
			skel.AnimationName = Animation;
		}
	}
}
