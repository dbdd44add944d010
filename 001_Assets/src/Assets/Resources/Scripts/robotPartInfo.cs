/*
 * A collectible robot part. Collecting it disables the trigger, plays the collect animation, and
 * passes the robot name and piece to the game controller's collector coroutine.
 */
using UnityEngine;

public class robotPartInfo : MonoBehaviour {
	public Animation partAnim;
	public Collider trigger;
	public string robot = "Toy";
	public int robot_piece;
	public GameObject item;
	public GameObject alternative;


	public virtual void collectPart () {
		trigger.enabled = false;
		partAnim.CrossFade ("collect");
		StartCoroutine(gameController.ggc.pg.collectPart (robot, robot_piece));
	}

	/// <summary>
	/// An uncollected part shows its item and idle animation. A collected part shows the
	/// alternative object, unless it is robot "toy" piece 1, which stays collectable.
	/// </summary>
	public virtual void resetPart () {
		if (!gameController.ggc.pg.partCollected (robot, robot_piece)) {
			trigger.enabled = true;
			partAnim.Play ("idle");
			item.SetActive(true);
			alternative.SetActive(false);
		} else if (robot == "toy" && robot_piece == 1) {
			trigger.enabled = true;
			partAnim.Play ("idle");
			item.SetActive(true);
			alternative.SetActive(false);
		}else {
			trigger.enabled = false;
			item.SetActive(false);
			alternative.SetActive(true);
		}
	}
	public virtual void OnEnable() {
		resetPart ();
	}

}
