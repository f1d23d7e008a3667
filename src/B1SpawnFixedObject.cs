/*
 * Spawns the prefabs in NpcObjects one after another from a coroutine at times read from
 * SpawnRates, each at a random offset from this object's position. SpawnRates holds cumulative
 * times, so each wait is the gap to the previous entry; e.g. {1, 3, 4} waits 1 s, 2 s, then 1 s.
 * With IsLoop the sequence restarts at index 0, waiting the first entry's full time again.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 1. SpawnRates, Npcobjects 두 배열의 크기는 같아야함.
/// </summary>
public class B1SpawnFixedObject : MonoBehaviour
{
    public float[] SpawnRates;          // 스폰될 시간
    public GameObject[] NpcObjects;     // 스폰될 오브젝트

    public float SpawnPosMinX;          // 스폰위치의 최소치
    public float SpawnPosMaxX;          // 스폰위치의 최대치
    public float SpawnPosMinY;          // 스폰위치의 최소치
    public float SpawnPosMaxY;          // 스폰위치의 최대치

    public bool IsLoop;                 // 반복 여부                            
    public bool IsUse;                  // 사용 여부

    private int nCurrentIndex;          // 현재 스폰되는 인덱스
    private int nLength;                // 총 스폰되는 크기

    void Awake()
    {
        if (SpawnRates.Length != NpcObjects.Length)
        {
            // A length mismatch only raises an assertion; the spawner still starts.
            Debug.Assert(false, gameObject.name + " : SpawnRates and Npcroot have different of Count.");
        }

        if (IsUse == true)
            StartCoroutine("Spawn");

        // Set after StartCoroutine, which runs Spawn only up to its first wait, so nLength is in
        // place before it is read.
        nLength = SpawnRates.Length;
    }

    void Update()
    {

    }

    /// <summary>
    /// 몬스터를 리스폰시킨다.
    /// </summary>
    /// <returns></returns>
    IEnumerator Spawn()
    {
        while (true)
        {
            float SpawnTime = SpawnRates[nCurrentIndex];

            if (nCurrentIndex > 0)
                SpawnTime -= SpawnRates[nCurrentIndex - 1];

            yield return new WaitForSeconds(SpawnTime);

            Vector3 SpawnPos = new Vector3(transform.position.x + Random.Range(SpawnPosMinX, SpawnPosMaxX),
                                     transform.position.y + Random.Range(SpawnPosMinY, SpawnPosMaxY),
                                     transform.position.z);

            // Objects come from B1ObjectManager by prefab name, are moved by fixupPosition and
            // then initialised.
            GameObject GObject = B1ObjectManager.Instance.ObjectWithoutInitial(NpcObjects[nCurrentIndex].name, SpawnPos, transform.rotation);
            if (GObject != null)
            {
                GObject.transform.position = B1ObjectHelper.fixupPosition(GObject, SpawnPos);
                B1ObjectHelper.GetSafeComponent<B1Object>(GObject).Initialize();
            }
            else
            {
                // The index is not advanced, so the same entry is retried after waiting its gap
                // again.
                continue;
            }

            if (nCurrentIndex + 1 == nLength)
            {
                if (IsLoop == true)
                    nCurrentIndex = 0;
                else
                    break;
            }
            else
                nCurrentIndex++;
        }
    }
}
