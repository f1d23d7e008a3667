/*
 * Sets up sound entries in the inspector and registers them with B1SoundManager. Initialize must
 * be called explicitly and passes each entry's fields to AddSound in array order.
 */
using UnityEngine;

[System.Serializable]
public class B1SoundPreloadData
{
    public string Name;
    public B1Enums.SoundType Type;
    public string SoundName;
    public float Volume;
    /// <summary>
    /// The defaults of 128 and 1.0 are passed to AddSound unchanged when an entry does not set
    /// them.
    /// </summary>
    public int Priority = 128;
    public float Pitch = 1.0f;
}

public class B1SoundPreload : MonoBehaviour
{
    public B1SoundPreloadData[] SoundList;

    public void Initialize()
    {
        // A null SoundList makes this loop throw, while an empty array registers nothing.
        for (int i = 0; i < SoundList.Length; ++i)
        {
            B1SoundPreloadData data = SoundList[i];
            B1SoundManager.Instance.AddSound(data.Name, data.Type, data.SoundName, data.Volume, data.Priority, data.Pitch);
        }
    }
}
