/*
 * Holds references to a consumable slot's image, count and focus controls, plus its numeric id.
 */
using UnityEngine;


/// <summary>
/// 소비성 UI심볼들
/// </summary>
public class B1UIConsumeInvenIdentity : MonoBehaviour
{
    public dfControl Img;
    public dfControl Count;
    public dfControl Focus;

    private uint id;
    public uint ID
    {
        get { return id; }
        set { id = value; }
    }

}
