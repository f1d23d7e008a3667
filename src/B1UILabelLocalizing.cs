/*
 * Replaces the text of the listed labels with localized system messages, once, in Awake.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class LabelInfo
{
    public dfControl Label;
    public int SystemMessageID;
}

public class B1UILabelLocalizing : UnityEngine.MonoBehaviour
{
    [SerializeField]
    private List<LabelInfo> Labels;

    void Awake()
    {
        for (int i = 0; i < Labels.Count; ++i)
        {
            LabelInfo info = Labels[i];
            // Entries with no label or an id of zero or less are skipped, and an empty message
            // leaves the label's existing text in place.
            if (info.Label != null && info.SystemMessageID > 0)
            {
                string labelText = B1DataNodeHelper.GetSystemMessage((uint)info.SystemMessageID);
                if(string.IsNullOrEmpty(labelText) == false)
                {
                    B1GlobalHelper.SetText(info.Label, labelText);
                }
            }
        }
    }
}
