/*
 * Places a floating text label one unit above a given transform and plays one of three animator
 * states. Font size is fixed for each style or, for popText, scaled by score.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class moveText : MonoBehaviour
{
    public Animator textAnim;
    public Text score_label;

    public virtual void popText(Transform pos, string message, int score)
    {
        transform.position = pos.position;
        float posY = transform.position.y + 1;
        Vector3 position = transform.position;
        position.y = posY;
        transform.position = position;
        // score only sets the size, while message is what shows: below 100 gives 4, 100 to 199
        // gives 5, and 200 and up gives 6, so 150 shows at size 5.
        if (score < 100)
        {
            score_label.fontSize = 4;
        }
        else
        {
            if (score < 200)
            {
                score_label.fontSize = 5;
            }
            else
            {
                score_label.fontSize = 6;
            }
        }
        score_label.text = message;
        textAnim.Play("pop");
    }

    public virtual void popTextSlow(Transform pos, string message)
    {
        transform.position = pos.position;
        float posY = transform.position.y + 1;
        Vector3 position = transform.position;
        position.y = posY;
        transform.position = position;
        score_label.text = message;
        score_label.fontSize = 6;
        textAnim.Play("popSlow");
    }

    public virtual void popTextSide(Transform pos, string message)
    {
        transform.position = pos.position;
        float posY = transform.position.y + 1;
        Vector3 position = transform.position;
        position.y = posY;
        transform.position = position;
        score_label.text = message;
        score_label.fontSize = 10;
        // popSide plays on animator layer 0 at size 10, the largest of the three styles.
        textAnim.Play("popSide", 0);
    }
}
