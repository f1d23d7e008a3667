// Stand-in for the Unity engine components: Component, Transform, Behaviour, MonoBehaviour, Camera,
// Renderer/SpriteRenderer, AudioSource, colliders. MonoBehaviour declares no Awake/Start/Update/...:
// the engine stand-in finds those by name through reflection.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken;
		internal bool started;
		internal bool pendingInit;
		internal bool onEnableSent;

		public Component() { owner = Engine.constructingOwner; }

		internal override string GetName() => owner != null ? owner.name : base.GetName();
		internal override void SetName(string value) { if (owner != null) owner.name = value; else base.SetName(value); }

		public GameObject gameObject => owner;
		public Transform transform => owner?.tf;

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public Component[] GetComponentsInChildren(Type type) => owner.GetComponentsInChildren(type);
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
	}

	public class Transform : Component
	{
		internal Transform parentTf;
		internal readonly List<Transform> childList = new List<Transform>();
		Vector3 lpos = Vector3.zero;
		Quaternion lrot = Quaternion.identity;
		Vector3 lscale = Vector3.one;

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }

		public Vector3 position
		{
			get { return parentTf == null ? lpos : parentTf.TransformPoint(lpos); }
			set { lpos = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTf == null ? lrot : parentTf.rotation * lrot; }
			set { lrot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}

		public Vector3 lossyScale => parentTf == null ? lscale : Vector3.Scale(parentTf.lossyScale, lscale);

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lpos, lrot, lscale);
				return parentTf == null ? m : parentTf.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
		public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

		public Transform parent
		{
			get { return parentTf; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentTf)) return;
			for (Transform a = p; a != null; a = a.parentTf)
				if (ReferenceEquals(a, this)) { Debug.LogError("Transform.SetParent: a transform can't be its own ancestor"); return; }
			Vector3 wpos = position, wscale = lossyScale;
			Quaternion wrot = rotation;
			bool wasActive = owner.activeInHierarchy;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = wpos;
				rotation = wrot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				lscale = new Vector3(ps.x != 0f ? wscale.x / ps.x : wscale.x, ps.y != 0f ? wscale.y / ps.y : wscale.y, ps.z != 0f ? wscale.z / ps.z : wscale.z);
			}
			if (wasActive != owner.activeInHierarchy) Engine.Reconcile(owner);
		}

		internal void SetParentRaw(Transform p)
		{
			parentTf?.childList.Remove(this);
			parentTf = p;
			p?.childList.Add(this);
		}

		public int childCount => childList.Count;

		public Transform GetChild(int index) => childList[index];

		/// <summary>A child by name, or by path ("a/b"); inactive children too.</summary>
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in cur.childList)
					if (!c.isDestroyed && c.owner.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { lrot = lrot * Quaternion.Euler(xAngle, yAngle, zAngle); }
		public void Rotate(Vector3 axis, float angle) { lrot = lrot * Quaternion.AngleAxis(angle, axis); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => Engine.StartCoroutine(this, methodName, null, false);

		public Coroutine StartCoroutine(string methodName, object value) => Engine.StartCoroutine(this, methodName, value, true);

		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);

		public void StopAllCoroutines() => Engine.StopAllCoroutines(this);
	}

	public class Camera : Behaviour
	{
		[SerializeField] float orthographicSizeValue = 5f;
		[SerializeField] int cullingMaskValue = -1;
		[SerializeField] int eventMaskValue = -1;
		[SerializeField] TransparencySortMode sortMode;
		[SerializeField] bool occlusion = true;

		/// <summary>The first live enabled camera whose GameObject is tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.LiveObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					foreach (Component c in go.components)
						if (c is Camera cam && !cam.isDestroyed && cam.enabledFlag) return cam;
				}
				return null;
			}
		}

		public float orthographicSize { get { return orthographicSizeValue; } set { orthographicSizeValue = value; } }
		public int cullingMask { get { return cullingMaskValue; } set { cullingMaskValue = value; } }
		public int eventMask { get { return eventMaskValue; } set { eventMaskValue = value; } }
		public TransparencySortMode transparencySortMode { get { return sortMode; } set { sortMode = value; } }
		public bool useOcclusionCulling { get { return occlusion; } set { occlusion = value; } }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>Orthographic projection: screen pixels (origin bottom-left) to world; z is the distance from the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// The camera's rotation is ignored here, and only an orthographic view is modelled;
			// Unity uses the camera's full transform and projection.
			Vector3 c = transform.position;
			float h = orthographicSizeValue, w = h * aspect;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * w, c.y + (p.y / Screen.height * 2f - 1f) * h, c.z + p.z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool enabledValue = true;
		[SerializeField] Material sharedMaterialValue;
		[NonSerialized] Material instanceMaterial;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }

		/// <summary>This renderer's own copy of its material (made on first use).</summary>
		public Material material
		{
			get
			{
				if (instanceMaterial == null)
				{
					instanceMaterial = sharedMaterialValue != null ? new Material(sharedMaterialValue) : new Material();
					instanceMaterial.name = (sharedMaterialValue != null ? sharedMaterialValue.name : "Default-Material") + " (Instance)";
				}
				return instanceMaterial;
			}
			set { instanceMaterial = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		[SerializeField] Color colorValue = Color.white;

		public Color color { get { return colorValue; } set { colorValue = value; } }
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip clipValue;
		[SerializeField] bool loopValue;
		[SerializeField] bool muteValue;
		[SerializeField] bool playOnAwakeValue = true;
		[SerializeField] int priorityValue = 128;
		[SerializeField] float volumeValue = 1f;
		[SerializeField] float maxDistanceValue = 500f;
		[NonSerialized] bool playing;

		public AudioClip clip { get { return clipValue; } set { clipValue = value; } }
		public bool loop { get { return loopValue; } set { loopValue = value; } }
		public bool mute { get { return muteValue; } set { muteValue = value; } }
		public bool playOnAwake { get { return playOnAwakeValue; } set { playOnAwakeValue = value; } }
		public int priority { get { return priorityValue; } set { priorityValue = value; } }
		public float volume { get { return volumeValue; } set { volumeValue = value; } }
		public float maxDistance { get { return maxDistanceValue; } set { maxDistanceValue = value; } }

		/// <summary>Clips are silent placeholders of no length: only a looping source keeps playing.</summary>
		public bool isPlaying => playing && loopValue && clipValue != null;
		/// <summary>
		/// Always 0 here, while Unity reports the playback position in seconds.
		/// </summary>
		public float time => 0f;

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Plays nothing and leaves isPlaying unchanged; Unity plays the clip once on top of any
		/// current clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Collider : Component
	{
		/// <summary>
		/// Every collider type but BoxCollider gives zero-size bounds at the transform's position
		/// here; Unity gives the world-space box around the collider's shape.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 centerValue = Vector3.zero;
		[SerializeField] Vector3 sizeValue = Vector3.one;

		public Vector3 center { get { return centerValue; } set { centerValue = value; } }
		public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }

		/// <summary>
		/// Rotation is ignored, so a rotated box keeps its unrotated size; Unity's bounds are
		/// axis-aligned in world space and grow to enclose the rotated box.
		/// </summary>
		public override Bounds bounds => new Bounds(transform.TransformPoint(centerValue), Vector3.Scale(sizeValue, transform.lossyScale));
	}

	public class Collider2D : Behaviour
	{
		[SerializeField] Vector2 offsetValue = Vector2.zero;

		public Vector2 offset { get { return offsetValue; } set { offsetValue = value; } }
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] float radiusValue = 0.5f;

		public float radius { get { return radiusValue; } set { radiusValue = value; } }
	}
}
