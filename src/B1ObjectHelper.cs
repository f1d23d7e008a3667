/*
 * Keeps static references to named scene objects and the components on them, plus helpers that
 * copy, stop, restart and re-speed move scripts, keep positions inside a horizontal band and spawn
 * damage effects. Awake fills the references with GameObject.Find and GetComponent, so it must run
 * after Player, Floor, Stage and GameController exist, or the transform and GetComponent reads on
 * them throw. Other code then reads the static fields, and Clear nulls most of them. Several
 * helpers share B1GlobalStaticValue.TempVector3 as scratch space, so its value only lasts until
 * the next helper writes it.
 */
using UnityEngine;

public static class B1ObjectHelper
{
    //static hiararchy object.
    public static GameObject EnterBox = null;
    public static GameObject Player = null;
    public static Transform PlayerCachedTransform = null;
    public static GameObject GameController = null;
    public static GameObject Floor = null;
    public static Transform FloorCachedTransform = null;
    public static GameObject LevelRoot = null;
    public static GameObject Stage = null;
    public static GameObject Fade = null;
    public static GameObject Spatial = null;

    public static B1GlobalValue gValue = null;
    public static B1GameFloor gFloor = null;
    public static B1PlayerMoveController gMoveController = null;
    public static B1PlayerController gPlayerController = null;
    public static B1GameUISlotController gSlotController = null;
    public static B1GameManager gGameManager = null;
    public static B1LevelManager gLevelManager = null;
    public static B1ResourceCacheManager gCacheManager = null;
    public static B1GameController gGameController = null;
    public static B1CameraShakeController gCameraShakeController = null;

    /// <summary>
    /// Wraps GameObject.Find so each lookup can assign a static field through an out parameter;
    /// Find leaves null when no active object has that name.
    /// </summary>
    private static void FindHierarchyObject(out GameObject obj, string objName )
    {
        obj = GameObject.Find( objName );
    }

    /// <summary>
    /// Assigns null when src has no T; src itself must not be null.
    /// </summary>
    private static void FindHierarchyComponent<T>(out T comp, GameObject src) where T : MonoBehaviour
    {
        comp = src.GetComponent(typeof(T)) as T;
    }

    /// <summary>
    /// Order matters here: Player and Floor transforms are cached right after their lookups.
    /// Stage's B1GameManager must be found before its cacheManager is read. Player carries the
    /// movement, player and slot controllers; GameController carries the game controller, global
    /// values and camera shake.
    /// </summary>
    public static void Awake()
    {
        FindHierarchyObject(out EnterBox, "EnterBox");
        FindHierarchyObject(out Player, "Player");
        PlayerCachedTransform = Player.transform;
        FindHierarchyObject(out GameController, "GameController");
        FindHierarchyObject(out Floor, "Floor");
        FloorCachedTransform = Floor.transform;
        FindHierarchyObject(out Stage, "Stage");
        FindHierarchyObject(out Fade, "ActiveObject_Fade");
        FindHierarchyObject(out Spatial, "WorldSpatial");

        gGameManager = Stage.GetComponent(typeof(B1GameManager)) as B1GameManager;
        gLevelManager = Stage.GetComponent(typeof(B1LevelManager)) as B1LevelManager;
        gCacheManager = gGameManager.cacheManager;

        FindHierarchyComponent<B1GameFloor>(out gFloor, Floor);
        FindHierarchyComponent<B1PlayerMoveController>(out gMoveController, Player);
        FindHierarchyComponent<B1PlayerController>(out gPlayerController, Player);
        FindHierarchyComponent<B1GameUISlotController>(out gSlotController, Player);

        FindHierarchyComponent<B1GameController>(out gGameController, GameController);
        FindHierarchyComponent<B1GlobalValue>(out gValue, GameController);
        FindHierarchyComponent<B1CameraShakeController>(out gCameraShakeController, GameController);
    }

    /// <summary>
    /// Drops the cached references so a later Awake can look them up again. gGameManager and
    /// gCameraShakeController are not reset here.
    /// </summary>
    public static void Clear()
    {
        EnterBox = null;
        Player = null;
        PlayerCachedTransform = null;
        GameController = null;
        Floor = null;
        FloorCachedTransform = null;
        Stage = null;
        Fade = null;
        Spatial = null;

        gValue = null;
        gFloor = null;
        gMoveController = null;
        gPlayerController = null;
        gSlotController = null;
        gLevelManager = null;
        gCacheManager = null;
        gGameController = null;
    }

    /// <summary>
    /// Copies every public field that reflection finds on src's runtime type onto dest; properties
    /// and private fields are not copied. dest must be of that type or a subtype, or SetValue
    /// throws. Returns false when either side is null.
    /// </summary>
    public static bool copyComponentData(Component src, Component dest)
    {
        if (src == null || dest == null)
            return false;
        var fields = src.GetType().GetFields();
        foreach (var field in fields)
        {
            field.SetValue(dest, field.GetValue(src));
        }
        return true;
    }

    /// <summary>
    /// Holds the same three move-script type names that instantiateComponents copies.
    /// </summary>
    public static string[] componentsNames = new string[] { "B1Move_Normal", "B1Move_Targeting", "B1Move_Pattern" };
    
    //find component.
    public static T GetSafeComponent<T>(this GameObject obj) where T : class
    {
        return obj.GetComponent(typeof(T)) as T;
    }
    public static T GetSafeComponent<T>(this Component obj) where T : class
    {
        return obj.GetComponent(typeof(T)) as T;
    }

    /// <summary>
    /// Returns a plain Component array, so callers cast each entry to T themselves.
    /// </summary>
    public static Component[] GetSafeComponentsInChildren<T>(this MonoBehaviour obj) where T : class
    {
        Component[] result = obj.GetComponentsInChildren(typeof(T));

        return result;
    }

    /// <summary>
    /// Unity's bool conversion on sample is false both when src has no T and when the component is
    /// destroyed. In those cases nothing is added to dest. Otherwise a new T is added even if dest
    /// already has one, and src's public fields are copied onto it.
    /// </summary>
    public static void instantiateComponent<T>(GameObject src, GameObject dest) where T : MonoBehaviour
    {
        T sample = src.GetSafeComponent<T>();
        if (sample)
            copyComponentData(sample, dest.AddComponent<T>());
    }

    public static void instantiateComponents(GameObject src, GameObject dest)
    {
        instantiateComponent<B1Move_Normal>(src, dest);
        instantiateComponent<B1Move_Targeting>(src, dest);
        instantiateComponent<B1Move_Pattern>(src, dest);
    }

    /// <summary>
    /// Stops every B1MoveBase, then every B1Move_Pattern, on the object itself; children are not
    /// touched.
    /// </summary>
    public static void stopMoveScripts(GameObject obj)
    {
        B1MoveBase[] comps = obj.GetComponents<B1MoveBase>();
        for (int i = 0; i < comps.Length; ++i)
            comps[i].Stop();
        B1Move_Pattern[] comps1 = obj.GetComponents<B1Move_Pattern>();
        for (int i = 0; i < comps1.Length; ++i)
            comps1[i].Stop();
    }

    /// <summary>
    /// Skips objects with no B1Object, destroyed objects, objects whose move scripts are disabled,
    /// and the player. Only then are all move scripts restarted.
    /// </summary>
    public static void reStartMoveScripts(GameObject obj)
    {
        B1Object pObject = obj.GetSafeComponent<B1Object>();

        if (pObject == null)
            return;

        if (pObject.IsDestroy)
            return;

        if (pObject.IsPossibleMoveScript == false)
            return;

        if (pObject.IsTypeOf(B1Enums.ObjectTypeDef.OTD_PLAYER))
            return;

        B1MoveBase[] comps = obj.GetComponents<B1MoveBase>();
        for (int i = 0; i < comps.Length; ++i)
            comps[i].Restart();
        B1Move_Pattern[] comps1 = obj.GetComponents<B1Move_Pattern>();
        for (int i = 0; i < comps1.Length; ++i)
            comps1[i].Restart();
    }

    /// <summary>
    /// Adds speed as a delta to each script, but stores it on the status as-is. For example,
    /// MoveSpeed 3 with speed 2 becomes 5, while LinkMoveSpeed becomes 2.
    /// </summary>
    public static void speedMoveScripts(GameObject obj, float speed)
    {
        B1MoveBase[] comps = obj.GetComponents<B1MoveBase>();
        for (int i = 0; i < comps.Length; ++i)
            comps[i].MoveSpeed += speed;

        if (obj.GetSafeComponent<B1ObjectStatus>())
        {
            obj.GetSafeComponent<B1ObjectStatus>().LinkMoveSpeed = speed;
        }
    }

    /// <summary>
    /// Unlike speedMoveScripts, this overwrites each MoveSpeed with speed, and the status is left
    /// alone.
    /// </summary>
    public static void speedSubsMoveSCripts(GameObject obj, float speed)
    {
        B1MoveBase[] comps = obj.GetComponents<B1MoveBase>();
        for (int i = 0; i < comps.Length; ++i)
            comps[i].MoveSpeed = speed;
    }

    /// <summary>
    /// Takes direction and speed from the first B1MoveBase and flattens the direction onto the XY
    /// plane. It then stops all move scripts and drives the object with a B1Move_Normal at 70%
    /// speed, rotating the transform by the flattening angle. Example: dir (0,0.6,0.8) at speed 10
    /// becomes (0,1,0) at speed 7, with a rotation of about 53.13° around (-1,0,0).
    /// </summary>
    public static void reflectionMoveScripts(GameObject obj)
    {
        Vector3 dir = Vector3.zero;
        float speed = 0;
        float smoother = 0.7f;

        B1MoveBase comp = obj.GetSafeComponent<B1MoveBase>();
        if (comp != null)
        {
            dir = comp.MoveDir;
            speed = comp.MoveSpeed;
        }
        if (dir != Vector3.zero)
        {
            dir.Normalize();
            B1GlobalStaticValue.TempVector3.x = dir.x;
            B1GlobalStaticValue.TempVector3.y = dir.y;
            B1GlobalStaticValue.TempVector3.z = 0;
            Vector3 new_dir = B1GlobalStaticValue.TempVector3.normalized;

            stopMoveScripts(obj);
            B1Move_Normal script = obj.GetSafeComponent<B1Move_Normal>();
            if (script == null)
                script = obj.AddComponent<B1Move_Normal>();
            script.MoveSpeed = speed * smoother;
            script.MoveDir = new_dir;
            script.Restart();

            float angle = Vector3.Angle(dir, new_dir);
            Vector3 axis = Vector3.Cross(dir, new_dir).normalized;
            // When dir is already in the XY plane, the angle is 0 and the cross product is zero,
            // so a fixed axis keeps AngleAxis valid.
            if (axis == Vector3.zero)
                axis = Vector3.back;
            Quaternion rotation = Quaternion.AngleAxis(angle, axis);

            obj.transform.rotation *= rotation;
        }
    }

    /// <summary>
    /// Shifts only x so the object's extent stays between 0 and 8. An extent is 0.6 on each side,
    /// or 60% of the collider width. With children, each child's extent is measured from its x
    /// relative to position.x. Without children, the object's own collider is used. Example: a
    /// collider 2 wide gives 1.2; x 0.5 moves to 1.2, and x 7.5 moves to 6.8.
    /// </summary>
    public static Vector3 fixupPosition(GameObject obj, Vector3 position)
    {
        float ExtensionValue = 0.6f;    //확장값(오브젝트는 실제 크기의 60%를 기준으로 한다.)
        float xValue = position.x;

        Transform TChildren_Transforms = obj.transform;

        if (TChildren_Transforms.childCount > 0)
        {
            float MinValue = 99999;
            float MaxValue = -99999;

            for (int i = 0; i < TChildren_Transforms.childCount; i++)
            {
                Transform tChildren_Objects = TChildren_Transforms.GetChild(i);

                // A null child ends the scan, so later children are not measured.
                if (tChildren_Objects == null)
                    break;

                float xPos = tChildren_Objects.position.x - xValue;
                float mValue = xPos - ExtensionValue;

                if (tChildren_Objects.gameObject.GetComponent<Collider>())
                    mValue = xPos - (tChildren_Objects.gameObject.GetComponent<Collider>().bounds.size.x * ExtensionValue);

                if (mValue < MinValue)
                    MinValue = mValue;

                mValue = xPos + ExtensionValue;
                if (tChildren_Objects.gameObject.GetComponent<Collider>())
                    mValue = xPos + (tChildren_Objects.gameObject.GetComponent<Collider>().bounds.size.x * ExtensionValue);

                if (mValue > MaxValue)
                    MaxValue = mValue;
            }

            // position.x + MinValue is the world x of the leftmost child edge, so a negative value
            // is pushed right by exactly that overlap.
            if (position.x + MinValue < 0) // 왼쪽
            {
                xValue += (position.x + MinValue) * -1;
            }
            else if (position.x + MaxValue > 8f) // 오른쪽
            {
                xValue += (8f - (position.x + MaxValue));
            }
        }
        else
        {
            if (obj.GetComponent<Collider>())
                ExtensionValue = (obj.GetComponent<Collider>().bounds.size.x) * ExtensionValue;

            if (position.x - ExtensionValue < 0) // 왼쪽
            {
                xValue += (position.x - ExtensionValue) * -1;
            }
            else if (position.x + ExtensionValue > 8f) // 오른쪽
            {
                xValue += (8f - (position.x + ExtensionValue));
            }
        }

        B1GlobalStaticValue.TempVector3.x = xValue;
        B1GlobalStaticValue.TempVector3.y = position.y;
        B1GlobalStaticValue.TempVector3.z = position.z;

        // Vector3 is a struct, so the return value is a copy and survives later writes to the
        // shared TempVector3.
        Vector3 fixup_position = B1GlobalStaticValue.TempVector3;
        return fixup_position;
    }


    /// <summary>
    /// Spawns the effect at the target when the attacker's IsDamageSpawnTarget is set, otherwise at
    /// the attacker. A bounding box, when present, replaces x and y with its center. The effect
    /// rotation always comes from the attacker.
    /// </summary>
    public static void SpawnDamageObject(B1ObjectStatus Attacker, B1ObjectStatus Target)
    {
        GameObject tempDamageObj = null;
        B1BoundingBox tempBBox = null;

        if (Attacker.IsDamageSpawnTarget == true)
        {
            B1GlobalStaticValue.TempVector3 = Target.transform.position;
            tempBBox = Target.getCurrentBoundingBox();
        }
        else
        {
            B1GlobalStaticValue.TempVector3 = Attacker.transform.position;
            tempBBox = Attacker.getCurrentBoundingBox();
        }

        if (tempBBox != null)
        {
            B1GlobalStaticValue.TempVector3.x = tempBBox.getCenter().x;
            B1GlobalStaticValue.TempVector3.y = tempBBox.getCenter().y;
        }

        Vector3 pos = B1GlobalStaticValue.TempVector3;
        // The side with the higher Priority supplies the effect, and ties go to the attacker.
        // Priorities are banded by dividing by 10000. With integer priorities, 12345 and 19999
        // share band 1 and use EqualBandWidth, while different bands use UpBandWidth. An empty Obj
        // name spawns nothing.
        if (Attacker.Priority < Target.Priority)
        {
            if (Attacker.Priority / 10000 == Target.Priority / 10000)
            {
                if (string.IsNullOrEmpty(Target.Damage_EqualBandWidth.Obj) == false)
                {
                    tempDamageObj = B1ObjectManager.Instance.InitialObject(Target.Damage_EqualBandWidth.Obj, pos, Attacker.transform.rotation);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Target.Damage_UpBandWidth.Obj) == false)
                {
                    tempDamageObj = B1ObjectManager.Instance.InitialObject(Target.Damage_UpBandWidth.Obj, pos, Attacker.transform.rotation);
                }
            }
        }
        else
        {
            if (Attacker.Priority / 10000 == Target.Priority / 10000)
            {
                if (string.IsNullOrEmpty(Attacker.Damage_EqualBandWidth.Obj) == false)
                {
                    tempDamageObj = B1ObjectManager.Instance.InitialObject(Attacker.Damage_EqualBandWidth.Obj, pos, Attacker.transform.rotation);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Attacker.Damage_UpBandWidth.Obj) == false)
                {
                    tempDamageObj = B1ObjectManager.Instance.InitialObject(Attacker.Damage_UpBandWidth.Obj, pos, Attacker.transform.rotation);
                }
            }
        }

        if (tempDamageObj != null)
        {
            B1Object pDamageObject = tempDamageObj.GetSafeComponent<B1Object>();

            // Attaching effects follow whoever they spawned on. A target that is already destroyed
            // does not become a parent, so the effect stays unparented.
            if (pDamageObject.Attach == true)
            {
                if (Attacker.IsDamageSpawnTarget == true)
                {
                    if (Target.IsDestroy == false)
                        tempDamageObj.transform.parent = Target.transform;
                }
                else
                {
                    tempDamageObj.transform.parent = Attacker.transform;
                }
            }
        }
    }

}
