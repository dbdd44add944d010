/*
 * Forwards a sector-passed call, with title_transform, to elc.
 */
using System;
using UnityEngine;

[Serializable]
public class levelExit : MonoBehaviour
{
    public endlessController elc;
    public Transform title_transform;

    public virtual void pasSector()
    {
        elc.passSector(title_transform);
    }
}
