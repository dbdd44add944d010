// The scene deathrun_world_levels, built in code as its scene file would hold it: the level container
// with the four world containers and levels 0-78 with their content, the tutorial and the three bosses.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static class WorldScene
{
	public static void Build()
	{
		var root = Obj("WorldLevels", (Transform)null);
		var lc = root.AddComponent<levelContainer>();
		lc.worldContainers = new GameObject[4];
		lc.finishBlocks = new Transform[4];
		lc.ads = new GameObject[79];
		lc.fly_id = new[] { 4, 30, 60 };
		for (int w = 0; w < 4; w++)
		{
			var world = Obj("World_" + w, root, 0, false);
			lc.worldContainers[w] = world;
			lc.finishBlocks[w] = Thing("Finish", "Finish", world.transform, 72.1f).transform;
			for (int id = MainScene.WorldFirstLevel[w]; id < MainScene.WorldFirstLevel[w + 1]; id++)
				lc.ads[id] = level(id, world.transform);
		}
		lc.tut = TutorialScene.Build(lc);
		BossScene.Build(lc);
		Placeholders.Fill(root);
	}

	static GameObject level(int id, Transform world)
	{
		var go = Obj("Level_" + id, world, 0, false);
		var info = go.AddComponent<levelController>();
		info.camSpeed = 2;
		info.time_limit = 30;
		info.endTarget = Obj("EndTarget", go, info.finish_pos + 10).transform;
		Thing("Floor", "ground", go.transform, 0, false);
		LevelContent.Build(id, info);
		return go;
	}

	/// <summary>A pickup as the scene holds it: its trigger, its animation and the script that uses both.</summary>
	public static T pickup<T>(string name, string tag, Transform parent, float z) where T : MonoBehaviour
	{
		var t = Thing<T>(name, tag, parent, z);
		t.gameObject.AddComponent<Animation>();
		var trigger = typeof(T).GetField("trigger");
		if (trigger != null) trigger.SetValue(t, t.GetComponent<Collider>());
		return t;
	}
}
