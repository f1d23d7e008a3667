/*
 * Plays the clip named SoundName through B1SoundManager when the object awakes, if PlayOnAwake is
 * set. A positive delayTime delays the sound through a coroutine, and zero or a negative value
 * plays it at once.
 */
using System.Collections;
using UnityEngine;

public class B1SoundClip : MonoBehaviour
{
    public string SoundName;
    public bool PlayOnAwake = true;
    public float delayTime;

    private void Awake()
    {
        if (PlayOnAwake)
        {
            if (delayTime > 0.0f)
            {
                // Starting the coroutine by name passes delayTime as PlaySound's only argument.
                this.StartCoroutine("PlaySound", delayTime);
            }
            else
            {
                B1SoundManager.Instance.PlaySound(SoundName);
            }
        }
    }

    public IEnumerator PlaySound(float delay)
    {
        yield return new WaitForSeconds(delay);
        B1SoundManager.Instance.PlaySound(SoundName);
    }
}
