/*
 * Serializable settings for fading a logo object: two enable flags and three timing values per
 * fade, with no behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class B1LogoFadeInOut
{
    public GameObject LogoObject;
    public bool UseFadeOut;
    public bool UseFadeIn;
    public float FadeOutOffsetTime = 1.0f;
    public float FadeOutTime = 3.0f;
    public float FadeOutOffTime = 1.0f;
    public float FadeInOffsetTime = 1.0f;
    public float FadeInTime = 3.0f;
    public float FadeInOffTime = 1.0f;
}
