/*
 * Holds the single float that B1FadeInOutController steps as fade opacity.
 */
using UnityEngine;

public class B1UIEventFloatValue : MonoBehaviour
{
    public float fValue;
}
