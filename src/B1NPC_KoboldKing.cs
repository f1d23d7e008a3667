/*
 * Boss NPC that keeps up to maxPanelNum panel objects orbiting around itself in evenly spaced
 * slots. Initialize allocates the slot arrays, spawns startPanelNum panels and starts a loop that
 * adds a panel after a delay picked from PanelSpawnTime by elapsed time. Update turns the shared
 * Angle and places every live panel on a circle set by PanelOffset. Release returns the panels to
 * the object manager and resets the slot state for reuse.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/*
Boss Monster - Kobold King
*/
[System.Serializable]
public class KoboldPanleSpawnTime
{
    /// <summary>
    /// A threshold on the boss's elapsed time, paired with the spawn interval that applies once it
    /// is reached.
    /// </summary>
    public float ElapsedTime;
    public float SpawnTime;
}
public class B1NPC_KoboldKing : B1NPC
{
    public int startPanelNum = 2; //2
    public int maxPanelNum = 6; //6
    public string PanelObject;
    public KoboldPanleSpawnTime[] PanelSpawnTime;

    /// <summary>
    /// Degrees per second; the sign sets the turning direction.
    /// </summary>
    public float rotatePanelPerSec = -180;
    private float Angle = 0;

    public Vector3 PanelOffset = new Vector3 (0, -1, 0);
    private GameObject[] Panels;
    private Transform[] PanelTransforms;

    private int currPanelIndex = 0;
    private float AnglePerPanel;

    protected override void Awake ()
    {
        base.Awake ();
    }

    // Use this for initialization
    protected override void OnEnable ()
    {
        base.OnEnable ();
    }

    // Update is called once per frame
    protected override void Update ()
    {
        if (Panels != null)
        {
            float incAngle = rotatePanelPerSec *  Time.deltaTime;

            // The % 360 keeps the sign in C#, so at -180 per second Angle stays within (-360, 0].
            Angle = (Angle + incAngle) % 360;
            for(int i = 0; i < Panels.Length; i++)
            {
                if (Panels[i] == null)
                {
                    continue;
                }
                // With 6 slots AnglePerPanel is 60, so slot 2 sits at 120 degrees plus the running
                // Angle.
                float currAngle = (AnglePerPanel * i) + Angle;
                // Rotating PanelOffset around -z gives the x/y offset from the boss, while z is
                // kept from the panel itself.
                Vector3 vOffset = Quaternion.AngleAxis(currAngle, Vector3.back) * PanelOffset;

                B1GlobalStaticValue.TempVector3 = _thisTransform.position;
                B1GlobalStaticValue.TempVector3.x += vOffset.x;
                B1GlobalStaticValue.TempVector3.y += vOffset.y;
                B1GlobalStaticValue.TempVector3.z = PanelTransforms[i].transform.position.z;

                PanelTransforms[i].transform.position = B1GlobalStaticValue.TempVector3;
            }
        }
        base.Update ();
    }
    public override void Cache ()
    {
        if(!string.IsNullOrEmpty(PanelObject))
        {
            B1ObjectHelper.gCacheManager.Load(PanelObject, B1Enums.RESOURCEPATH.PATH_NPC);
        }
        base.Cache ();
    }

    public override void Initialize ()
    {
        if (maxPanelNum > 0)
        {
            Panels = new GameObject[maxPanelNum];
            PanelTransforms = new Transform[maxPanelNum];
            // The spacing uses maxPanelNum rather than the live count, so slot positions stay
            // fixed even when some slots are empty.
            AnglePerPanel = 360.0f / maxPanelNum;
            if (PanelObject != null)
            {
                // SpawnPanel never yields before it finishes, so each StartCoroutine completes at
                // once and the starting panels fill consecutive slots.
                for (int i = 0; i < startPanelNum; i++)
                {
                    StartCoroutine(SpawnPanel());
                }
                StartCoroutine(checkSpawnPanel());
            }
        }
        base.Initialize ();
    }

    public override void Release (B1Object pureObj)
    {
        //패널 해제
        if (Panels != null)
        {
            for (int i = 0; i < Panels.Length; i++)
            {
                GameObject panel = Panels[i];
                if (panel != null)
                {
                    B1ObjectManager.Instance.ReleaseObject (panel);
                }
            }
            // Nulling Panels stops Update from placing panels and makes any pending SpawnPanel
            // exit early.
            Panels = null;
            PanelTransforms = null;
        }

        Angle = 0;
        currPanelIndex = 0;

        base.Release (pureObj);
    }

    IEnumerator checkSpawnPanel()
    {
        while (true)
        {
            float currSpawnTime = 0;
            if (PanelSpawnTime != null)
            {
                for (int i = 0; i < PanelSpawnTime.Length; i++)
                {
                    KoboldPanleSpawnTime spawnTime = PanelSpawnTime[i];
                    // The last reached entry in array order wins; if none is reached, the wait is
                    // 0 seconds.
                    if (fElapsedTime >= spawnTime.ElapsedTime)
                    {
                        currSpawnTime = spawnTime.SpawnTime;
                    }
                }
            }

            // IsDestroy is checked before each wait, and the loop ends only once it is set.
            if (IsDestroy)
            {
                yield break;
            }
            yield return new WaitForSeconds(currSpawnTime);
            StartCoroutine(SpawnPanel());
        }
    }
    IEnumerator SpawnPanel()
    {
        if(Panels == null)
        {
            yield break;
        }

        bool checkNullPanel = false;

        // Takes the current slot if it is empty; otherwise it scans forward with wraparound for an
        // empty slot, and no panel is spawned when all maxPanelNum slots are full.
        if (Panels[currPanelIndex] == null)
        {
            checkNullPanel = true;
        }
        else
        {
            for (int i = 0; i < maxPanelNum; i++)
            {
                currPanelIndex++;
                if (currPanelIndex >= maxPanelNum)
                {
                    currPanelIndex = 0;
                }

                if (Panels[currPanelIndex] == null)
                {
                    checkNullPanel = true;
                    break;
                }
            }
        }

        if (checkNullPanel == false)
        {
            yield break;
        }

        float currAngle = (currPanelIndex * AnglePerPanel) + Angle;
        Vector3 vOffset = Quaternion.AngleAxis(currAngle, Vector3.back) * PanelOffset;
        // The panel is created here, then gets the boss's Level and has its Initialize called
        // explicitly.
        Panels[currPanelIndex] = B1ObjectManager.Instance.ObjectWithoutInitial(PanelObject, _thisTransform.position + vOffset, Quaternion.identity);

        if (Panels[currPanelIndex] != null)
        {
            //생성된 패널에 대한 옵션 설정
            B1ObjectStatus currObject = B1ObjectHelper.GetSafeComponent<B1ObjectStatus>(Panels[currPanelIndex]);
            currObject.Level = Level;
            currObject.Initialize();

            PanelTransforms[currPanelIndex] = Panels[currPanelIndex].transform;

            // Parenting to the boss and calling AddChlid tie the panel into the boss's object
            // hierarchy.
            PanelTransforms[currPanelIndex].parent = _thisTransform;
            AddChlid(B1ObjectHelper.GetSafeComponent<B1Object>(Panels[currPanelIndex]));
        }
        // Moving past the filled slot makes the next spawn try the following slot first; with 6
        // slots, index 5 wraps to 0.
        currPanelIndex++;
        if(currPanelIndex >= maxPanelNum)
        {
            currPanelIndex = 0;
        }
        yield break;
    }
}
