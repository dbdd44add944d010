/*
 * Forwards a switch call to its parent ufoController, passing this switch's type string.
 */
using UnityEngine;
[System.Serializable]
public class ufoSwitch : MonoBehaviour
{
/// <summary>
/// Left at "activate" by the level build, which sets only parent.
/// </summary>
public string type = "activate";
public ufoController parent;
public virtual void switchUfo()
{
parent.switchUfo(type);
}
}
