// The tutorial (world 0, levels 0-3) as the world scene held it: the tutorial controller "Tutorial" in World_0
// and its six step containers under the tutorial levels (steps 1-3 in Level_0, step 4 in Level_1, 5 in Level_2,
// 6 in Level_3; levelContainer.loadLevel shows the level, tutController.prepareLevel the step), each with its
// content and a "tutFinish" trigger at its end.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static class TutorialScene
{
	public static tutController Build(levelContainer lc)
	{
		var tut = Add<tutController>(Obj("Tutorial", lc.worldContainers[0]));
		var steps = new GameObject[7];
		for (int s = 1; s <= 6; s++)
		{
			steps[s] = Obj("step" + s, lc.ads[s <= 3 ? 0 : s - 3], 0, false);
			Thing("tutFinish", "tutFinish", steps[s].transform, 60);
		}
		tut.step1_container = steps[1]; tut.step2_container = steps[2]; tut.step3_container = steps[3];
		tut.step4_container = steps[4]; tut.step5_container = steps[5]; tut.step6_container = steps[6];

		// level 0: step 1 jetpack (with the help hint), step 2 stars and coins, step 3 slide under laser poles
		tut.move_stars = Enumerable.Range(1, 3).Select(i => star("MoveStar_" + i, steps[i], i)).ToArray();
		tut.step1_targets = targets(steps[1]);
		Thing<tutHelp>("HelpTrigger", "Untagged", steps[1].transform, 5);
		tut.step2_targets = targets(steps[2]);
		coins(steps[2], 5);
		tut.step3_targets = targets(steps[3]);
		tut.step3_palen = palen(steps[3], 2);
		// level 1: step 4 energy
		tut.energy_stars = Enumerable.Range(1, 3).Select(i => star("EnergyStar_" + i, steps[4], i)).ToArray();
		tut.step4_palen = palen(steps[4], 2);
		tut.step4_targets = targets(steps[4]);
		// level 2: step 5 shooting: crates and moving target groups
		tut.shoot_stars = Enumerable.Range(1, 3).Select(i => star("ShootStar_" + i, steps[5], i)).ToArray();
		tut.step5_crates = crates(steps[5], 3);
		tut.step5_targets = Enumerable.Range(1, 3).Select(i => targetGroup(steps[5], i)).ToArray();
		tut.step5_energy = energy(steps[5], 2);
		tut.step5_coins = coins(steps[5], 5);
		// level 3: step 6 triggers: turbo and pause triggers, a switch door, crates, laser poles
		tut.trigger_stars = Enumerable.Range(1, 3).Select(i => star("TriggerStar_" + i, steps[6], i)).ToArray();
		tut.triggers = new[] { "turbo", "pause" }.Select((tag, i) => trigger(steps[6], tag, 8 + 4 * i)).ToArray();
		tut.step6_targets = targets(steps[6]);
		tut.step6_crates = crates(steps[6], 3);
		tut.step6_switches = new[] { switchDoor(steps[6]) };
		tut.step6_energy = energy(steps[6], 2);
		tut.step6_coins = coins(steps[6], 5);
		tut.step6_palen = palen(steps[6], 1);
		return tut;
	}

	static starInfo star(string name, GameObject step, int nmb)
	{
		var s = WorldScene.pickup<starInfo>(name, "star", step.transform, 12 * nmb + 3);
		s.star_nmb = nmb;
		return s;
	}

	/// <summary>The targets the robot runs or jets through (tag "tutTarget"): tutController counts them.</summary>
	static GameObject[] targets(GameObject step)
	{
		return Enumerable.Range(1, 3).Select(i => Thing("TutTarget_" + i, "tutTarget", step.transform, 10 * i + 5)).ToArray();
	}

	static coinInfo[] coins(GameObject step, int n)
	{
		return Enumerable.Range(1, n).Select(i => WorldScene.pickup<coinInfo>("TutCoin_" + i, "coin", step.transform, 4 * i + 2)).ToArray();
	}

	static energyInfo[] energy(GameObject step, int n)
	{
		return Enumerable.Range(1, n).Select(i =>
		{
			var e = WorldScene.pickup<energyInfo>("TutEnergy_" + i, "energy", step.transform, 20 * i);
			e.value = i == 1 ? 0.1f : 0.25f;
			return e;
		}).ToArray();
	}

	/// <summary>A laser pole: its beam kills on contact ("death"), its Animator plays the pole's pattern.</summary>
	static laserPaal[] palen(GameObject step, int n)
	{
		return Enumerable.Range(1, n).Select(i =>
		{
			var p = Thing<laserPaal>("LaserPaal_" + i, "death", step.transform, 22 * i + 3, false);
			p.gameObject.AddComponent<Animator>();
			p.anim_type = i % 2 == 1 ? "double_bottom" : "double_top";
			return p;
		}).ToArray();
	}

	static crateInfo[] crates(GameObject step, int n)
	{
		return Enumerable.Range(1, n).Select(i =>
		{
			var c = Thing<crateInfo>("TutCrate_" + i, "crate", step.transform, 7 * i + 20, false);
			c.gameObject.AddComponent<Animator>();
			c.trigger = c.GetComponent<Collider>();
			return c;
		}).ToArray();
	}

	/// <summary>A moving group of shooting targets (tag "target", hidden by a laser hit).</summary>
	static targetController targetGroup(GameObject step, int nmb)
	{
		var group = Obj("TargetGroup_" + nmb, step, 15 * nmb + 10);
		var tc = group.AddComponent<targetController>();
		tc.anim = group.AddComponent<Animation>();
		tc.delay = 0.3f * nmb;
		tc.targets = Enumerable.Range(1, 3).Select(i =>
		{
			var t = Thing<targetCol>("Target_" + nmb + "_" + i, "target", group.transform, 0);
			t.anim = t.gameObject.AddComponent<Animation>();
			t.col = t.GetComponent<BoxCollider>();
			t.objects = new[] { Obj("Base", t.gameObject), Obj("Destroyed", t.gameObject, 0, false) };
			return t;
		}).ToArray();
		return tc;
	}

	static triggerCollider trigger(GameObject step, string tag, float z)
	{
		var t = Thing<triggerCollider>(char.ToUpper(tag[0]) + tag.Substring(1) + "Trigger", tag, step.transform, z);
		t.sprite_anim = t.gameObject.AddComponent<Animator>();
		t.trigger = t.GetComponent<BoxCollider>();
		return t;
	}

	/// <summary>A switch door: three switch triggers cycle, the right one opens the door.</summary>
	static switchInfo switchDoor(GameObject step)
	{
		var go = Obj("SwitchDoor", step, 45);
		var sw = go.AddComponent<switchInfo>();
		sw.door = go.AddComponent<Animation>();
		sw.container = Obj("Door", go);
		var cols = Enumerable.Range(0, 3).Select(i =>
		{
			var c = Thing<switchCollider>("Switch_" + (i + 1), "switch", go.transform, -3);
			c.nmb = i;
			c.controller = sw;
			c.gameObject.AddComponent<SpriteRenderer>();
			c.gameObject.AddComponent<Animator>();
			return c;
		}).ToArray();
		sw.switches = cols.Select(c => c.GetComponent<SpriteRenderer>()).ToArray();
		sw.switchAnim = cols.Select(c => c.GetComponent<Animator>()).ToArray();
		sw.triggers = cols.Select(c => c.GetComponent<Collider>()).ToArray();
		return sw;
	}
}
