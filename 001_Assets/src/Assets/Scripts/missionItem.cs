/*
 * Lays out and labels one mission row, showing the title above a coloured reward line and playing
 * the animator state named by type. updateStatus refreshes the text and state without moving the
 * row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class missionItem : MonoBehaviour
{
    public Text mission_nmb;
    public Text mission_title;
    public Animator mission_anim;
    public RectTransform trans;

    public virtual void setMissionInfo(int nmb, string title, string reward, string type, Transform xpos)
    {
        trans.localScale = new Vector3(1, 1, 1);
        string missionColor;
        // Rows sit 240 units apart relative to xpos: with xpos at y 0, mission 1 lands at 10 and
        // mission 2 at -230.
        float posY = xpos.localPosition.y - nmb * 240 + 250;
        Vector3 position = trans.localPosition;
        position.y = posY;
        trans.localPosition = position;
        position = trans.localPosition;
        position.x = 0;
        trans.localPosition = position;
        mission_nmb.text = nmb + string.Empty;
        missionColor = "FFB41AFF";
        if (type == "disabled")
        {
            missionColor = "A7A7A7FF";
        }
        // Rich text puts the reward on a second line at size 40, in grey when type is "disabled".
        mission_title.text = title + "\n<size=40><color=\"#" + missionColor + "\">" + reward + "</color></size>";
        mission_anim.Play(type);
    }

    public virtual void updateStatus(string title, string reward, string type)
    {
        string missionColor;
        missionColor = "FFB41AFF";
        if (type == "disabled")
        {
            missionColor = "A7A7A7FF";
        }
        mission_title.text = title + "\n<size=40><color=\"#" + missionColor + "\">" + reward + "</color></size>";
        mission_anim.Play(type);
    }
}
