/*
 * On each pooled initialization, raises the NPC by SpawnPosYOffset before the base initialization
 * runs, so that code sees the shifted position.
 */
using UnityEngine;

public class B1NPC_OffsetSpawn : B1NPC
{
    [SerializeField] private float SpawnPosYOffset = 0;

    private Vector3 _temp;

    #region Overrided Object ( IPoolObjectUser )
    public override void Initialize()
    {
        _temp = transform.position;
        _temp.y += SpawnPosYOffset;
        transform.position = _temp;

        base.Initialize();
    }
    #endregion
}
