/*
 * Spawns randomly chosen prefabs from NpcObjects every SpawnTime seconds, choosing only among
 * those unlocked so far. UpdateSpawnBox unlocks indices 0, 1, 2 and so on at the cumulative times
 * in SpawnRates and ends after the last. Spawn waits until the first unlock, then instantiates one
 * unlocked prefab at a random offset from this object on each interval. The two coroutines share
 * SpawnBox, whose key count sets the range of the random pick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 1. SpawnRates, Npcobjects 두 배열의 크기는 같아야함.
/// </summary>
public class B1SpawnRandomObject : MonoBehaviour
{
    public float SpawnTime;             // 스폰주기
    public float[] SpawnRates;          // 스폰될 시간
    public GameObject[] NpcObjects;     // 스폰될 오브젝트

    public float SpawnPosMinX;          // 스폰위치의 최소치
    public float SpawnPosMaxX;          // 스폰위치의 최대치
    public float SpawnPosMinY;          // 스폰위치의 최소치
    public float SpawnPosMaxY;          // 스폰위치의 최대치
    
    public bool IsUse;                  // 사용 여부

    private int nCurrentIndex;          // 현재 스폰되는 인덱스

    protected Dictionary<int, int> SpawnBox = new Dictionary<int, int>();

    protected List<int> UpdateIndex = new List<int>();
    
    void Awake()
    {
        if (SpawnRates.Length != NpcObjects.Length)
        {
            Debug.Assert(false, gameObject.name + " : SpawnRates and Npcroot have different of Count.");
            // A length mismatch stops setup here, so neither coroutine starts.
            return;
        }

        if (IsUse == true)
        {
            StartCoroutine("UpdateSpawnBox");
            StartCoroutine("Spawn");
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// 셋될 오브젝트의 비율을 적는다.
    /// </summary>
    void UpdateSpawnRatio()
    {
        // Gives every unlocked index an equal integer share of 100; e.g. 3 entries each get 33. A
        // new dictionary is built and swapped in because a Dictionary cannot be changed while its
        // keys are being enumerated.
        int nSpawnRatio = 100 / SpawnBox.Count;

        Dictionary<int, int> box = new Dictionary<int, int>();
        foreach (int value in SpawnBox.Keys)
            box.Add(value, nSpawnRatio);

        SpawnBox = box;
    }

    /// <summary>
    /// 스폰 테이블에 셋될 오브젝트를 올린다.
    /// </summary>
    /// <returns></returns>
    IEnumerator UpdateSpawnBox()
    {
        while (true)
        {
            float SpawnTime = SpawnRates[nCurrentIndex];

            if (nCurrentIndex > 0)
                SpawnTime -= SpawnRates[nCurrentIndex - 1];

            yield return new WaitForSeconds(SpawnTime);

            // Keys are added in order from 0, so they always run from 0 to Count - 1.
            SpawnBox.Add(nCurrentIndex, 0);
            UpdateSpawnRatio();

            nCurrentIndex++;

            // Stops once every index is unlocked.
            if (SpawnRates.Length == nCurrentIndex)
                break;
        }
    }
    
    /// <summary>
    /// SpawnBox에 올라온 오브젝트 중에서 몬스터를 스폰한다.
    /// </summary>
    /// <returns></returns>
    IEnumerator Spawn()
    {
        // Polls every SpawnTime until the first index is unlocked.
        while (SpawnBox.Count == 0)
            yield return new WaitForSeconds(SpawnTime);

        while (true)
        {
            // Integer Random.Range excludes the upper bound, so nIndex is always one of the
            // unlocked keys.
            int nIndex = Random.Range(0, SpawnBox.Count);

            // fixupPosition is applied to the prefab before instantiating and again to the new
            // instance.
            Vector3 SpawnPos = B1ObjectHelper.fixupPosition(NpcObjects[nIndex],new Vector3(transform.position.x + Random.Range(SpawnPosMinX, SpawnPosMaxX),
                                     transform.position.y + Random.Range(SpawnPosMinY, SpawnPosMaxY),
                                     transform.position.z));

            GameObject GObject = Instantiate(NpcObjects[nIndex], SpawnPos, transform.rotation);
            GObject.transform.position = B1ObjectHelper.fixupPosition(GObject, SpawnPos);

            yield return new WaitForSeconds(SpawnTime);
        }
    }
    
}
