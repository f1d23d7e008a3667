using UnityEngine;

/// <summary>
/// Class : B1LevelSpawnCacheOnly
/// </summary>
public class B1LevelSpawnCacheOnly : MonoBehaviour
{
    /// <summary>
    /// 리소스 경로
    /// </summary>
    [SerializeField]
    private B1Enums.RESOURCEPATH _resourcePath = B1Enums.RESOURCEPATH.PATH_NPC;
    /// <summary>
    /// The spawn object.
    /// </summary>
    [SerializeField]
    protected string _spawnObjectName;
    #region Property
    /// <summary>
    /// Only the resource path is exposed. The spawn name has no accessor here.
    /// </summary>
    public B1Enums.RESOURCEPATH ResourcePath
    {
        get { return _resourcePath; }
        set { _resourcePath = value; }
    }
    #endregion Property
}
