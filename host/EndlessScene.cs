// The scene deathrun_endless_levels, built in code as its scene file would hold it: the endless
// controller with the three sector sets (hangar, forest, haunted house).
using UnityEngine;
using static SceneKit;

public static class EndlessScene
{
	public static void Build()
	{
		var root = Obj("EndlessLevels", (Transform)null);
		var elc = root.AddComponent<endlessController>();
		elc.gc = gameController.ggc;
		Placeholders.Fill(root);
	}
}
