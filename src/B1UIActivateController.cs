/*
 * Switches groups of scene objects when Activate is called. Everything in UnActivateList is turned
 * off first and everything in ActivateList is turned on after that, so an object in both lists
 * ends up active. Last, FunctionName is sent to Target.
 */
using System.Collections.Generic;
using UnityEngine;

public class B1UIActivateController : MonoBehaviour
{
    public List<GameObject> UnActivateList;
    public List<GameObject> ActivateList;

    public GameObject Target;
    public string FunctionName;

    public B1UIActivateController() { }

    public void Activate()
    {
        if (UnActivateList != null)
        {
            foreach (GameObject obj in UnActivateList)
            {
                obj.SetActive(false);
            }
        }

        if (ActivateList != null)
        {
            foreach (GameObject obj in ActivateList)
            {
                obj.SetActive(true);
            }
        }

        if (Target != null && !string.IsNullOrEmpty(FunctionName))
        {
            // This object is passed as the message argument, and DontRequireReceiver means a
            // Target with no such method raises no error.
            Target.SendMessage(FunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}
