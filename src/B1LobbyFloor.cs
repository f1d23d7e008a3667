/*
 * On Awake, gives each direct child's renderer the texture named floorName, loaded from
 * "Textures/" in Resources; each frame the object then moves downward at speed units per second.
 */
using UnityEngine;

public class B1LobbyFloor : MonoBehaviour
{
    [SerializeField]
    string floorName;

    internal Transform _thisTransform;

    [SerializeField]
    private float speed = 2f;

    private void Awake()
    {
        _thisTransform = transform;

        Texture tex = B1AssetBundleManager.Instance.GetObject(B1Enums.RESOURCEPATH.PATH_MAP, floorName, typeof(Texture)) as Texture;
        for (int i = 0; i < _thisTransform.childCount; i++)
        {
            // Each child must have a Renderer. Reading material gives each renderer its own
            // material instance.
            _thisTransform.GetChild(i).GetComponent<Renderer>().material.mainTexture = tex;
        }
    }

    private void Update()
    {
        B1GlobalStaticValue.TempVector3 = _thisTransform.position;

        // Scaled by frame time: at speed 2, 0.5 s moves the floor down 1 unit.
        B1GlobalStaticValue.TempVector3.y += -speed * Time.deltaTime;

        _thisTransform.position = B1GlobalStaticValue.TempVector3;
    }
}
