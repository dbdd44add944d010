using UnityEngine;

public class laserPaal : MonoBehaviour {

// "double_bottom", "double_front" "double_top" "triple" / Animator
// "single_bottom_right", "single_top_right", "single_top_left", "single_bottom_left" / Animation
	public string anim_type = "double_bottom";
	public bool horizontal = true;

	/// <summary>
	/// When horizontal is true, anim_type must be a state on the Animator. Otherwise it must be a
	/// clip on the legacy Animation, as listed above.
	/// </summary>
	public virtual void setType() {
		if (horizontal) ((Animator)GetComponent(typeof(Animator))).Play(anim_type); else ((Animation)GetComponent(typeof(Animation))).Play(anim_type);
	}
	public virtual void OnEnable() {
		setType ();
	}
}
