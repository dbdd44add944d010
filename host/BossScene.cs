// The three boss levels (28 hangar, 53 forest, 78 haunted house) as the world scene held them: in each level its
// bossLevelController with three backgrounds (a bossLevelMover trigger each) pushing the world's finish ahead,
// the boss with its body, three target doors (bossTarget) and lanes, the move-forward trigger, and the phase
// content its script spawns: obstacles, crates, energy pickups, the level's three stars, and per boss the guns'
// lasers and sneeze tyres (hangar), logs and spikes (forest), statues, spiders, cannon ball and shield
// (haunted house). Art (animators, particles, warnings, UI) is left to Placeholders.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static class BossScene
{
	static readonly float[] lanes = { 2.5f, 0, -2.5f };

	public static void Build(levelContainer lc)
	{
		var hangar = boss<hangarBoss>(lc, 28, 1, "HangarBoss", 30, 3, out var things);
		hangar.bullets = lasers("BossLaser", things, 6);
		hangar.spikeObjects = Enumerable.Range(0, 6).Select(i => sneezeTyre(things, i)).ToArray();
		lc.boss1 = hangar;

		var forest = boss<forestBossController>(lc, 53, 2, "ForestBoss", 30, 4, out things);
		forest.spikeObjects = lasers("BossSpike", things, 6);
		forest.spike_spawnpoints = points("SpikePoint", forest.transform);
		forest.stronk_spawnpoints = points("StronkPoint", forest.transform);
		forest.boomStammen = Enumerable.Range(0, 4).Select(i =>
		{
			var log = Thing("Log_" + i, "enemy", things, 0, false);
			log.AddComponent<Animation>();
			log.SetActive(false);
			return log;
		}).ToArray();
		lc.boss2 = forest;

		var hh = boss<hhBoss>(lc, 78, 3, "HauntedBoss", 20, 5, out things);
		hh.standBeelden = Enumerable.Range(0, 3).Select(i =>
		{
			var s = Thing<standbeeldInfo>("Statue_" + i, "Untagged", things, 30 + 20 * i);
			s.transform.localPosition = new Vector3(lanes[i], 0, 30 + 20 * i);
			s.animations = s.gameObject.AddComponent<Animation>();
			s.bm = hh;
			s.laser = Thing("StatueLaser", "enemy", s.transform, -2, false);
			return s.gameObject;
		}).ToArray();
		hh.spinnen = Enumerable.Range(0, 3).Select(i => off(LevelContent.Spider(things, "BossSpider_" + i, 0))).ToArray();
		// the knight's cannon ball: a bomb, waking the statues it passes; the robot's bomb contact disables its trigger
		var kogel = Thing<triggerCollider>("Kogel", "bomb", hh.bossObject.transform, -2);
		kogel.trigger = kogel.GetComponent<BoxCollider>();
		kogel.sprite_anim = kogel.gameObject.AddComponent<Animator>();
		hh.kogel = off(kogel.gameObject);
		hh.shield = Thing<shieldInfo>("BossShield", "shield", hh.bossObject.transform, -1.5f, false).transform;
		lc.boss3 = hh;
	}

	/// <summary>A boss level: its bossLevelController and backgrounds, the boss with body, doors, lanes and
	/// move-forward trigger, and the content every boss spawns (under "BossObjects", given back as things).</summary>
	static T boss<T>(levelContainer lc, int id, int nmb, string name, int obstacles, int explosions, out Transform things) where T : MonoBehaviour
	{
		var level = lc.ads[id];
		var blc = level.AddComponent<bossLevelController>();
		blc.currentWorld = nmb;
		blc.finishLevel = lc.finishBlocks[nmb];
		blc.backgrounds = new GameObject[3];
		blc.background_triggers = new BoxCollider[3];
		for (int i = 0; i < 3; i++)
		{
			blc.backgrounds[i] = Obj("Background_" + i, level);
			var m = Thing<bossLevelMover>("BackgroundTrigger_" + i, "bossMover", blc.backgrounds[i].transform, 25);
			m.id = i;
			m.parent = blc;
			m.boss_nmb = nmb;
			blc.background_triggers[i] = m.GetComponent<BoxCollider>();
		}

		var go = Obj(name, level, 20);
		var boss = go.AddComponent<T>();
		var body = Obj("Body", go);
		var doors = Enumerable.Range(0, 3).Select(i =>
		{
			var d = Thing<bossTarget>("TargetDoor_" + i, "bossTarget", body.transform, 0, false);
			d.transform.localPosition = new Vector3(lanes[i], 2, -1);
			d.boss_nmb = nmb;
			d.parent = boss as hangarBoss;
			d.parent2 = boss as forestBossController;
			d.parent3 = boss as hhBoss;
			d.anim = d.gameObject.AddComponent<Animation>();
			return d;
		}).ToArray();
		var mover = Thing<bossLevelMover>("BossMover", "bossMover", level.transform, 0);
		mover.type = "move_back";
		mover.boss_nmb = nmb;
		mover.parent = blc;
		mover.bm = boss as hangarBoss;
		mover.bm2 = boss as forestBossController;
		mover.bm3 = boss as hhBoss;

		things = Obj("BossObjects", level).transform;
		var t = things;
		dynamic b = boss;
		b.parent = blc;
		b.bossObject = body;
		b.targetDoors = doors;
		b.obj_spawnpoints = points("SpawnPoint", go.transform);
		b.moveForward_obj = mover.transform;
		b.moveForward_obj_trigger = mover.GetComponent<BoxCollider>();
		b.explosions = Enumerable.Range(0, explosions).Select(i => Obj("Explosion_" + i, body).AddComponent<ParticleSystem>()).ToArray();
		b.Stars = level.transform.Find("Stars").Cast<Transform>().Select(s => s.gameObject).ToArray();
		b.pickups = Enumerable.Range(0, 3).Select(i => off(WorldScene.pickup<energyInfo>("BossEnergy_" + i, "energy", t, 0).gameObject)).ToArray();
		b.crate_pickups = Enumerable.Range(0, 3).Select(i =>
		{
			var c = Thing<crateInfo>("BossCrate_" + i, "crate", t, 0, false);
			c.trigger = c.GetComponent<Collider>();
			c.crate_hit = c.gameObject.AddComponent<Animator>();
			return off(c.gameObject);
		}).ToArray();
		b.obstacles = Enumerable.Range(0, obstacles).Select(i => obstacle("Obstacle_" + i, t)).ToArray();
		b.moveObstacles = Enumerable.Range(0, 4).Select(i => obstacle("MoveObstacle_" + i, t)).ToArray();
		return boss;
	}

	static GameObject off(GameObject go) { go.SetActive(false); return go; }

	/// <summary>The three lanes' points, children of the boss so they come along with it.</summary>
	static Transform[] points(string name, Transform boss)
	{
		return lanes.Select((x, i) =>
		{
			var p = Obj(name + "_" + i, boss).transform;
			p.localPosition = new Vector3(x, 0, -2);
			return p;
		}).ToArray();
	}

	/// <summary>A laser obstacle the boss drops in a lane, with the animation its animController plays.</summary>
	static GameObject obstacle(string name, Transform parent)
	{
		var a = Thing<animController>(name, "enemy", parent, 0, false);
		a.anim = a.gameObject.AddComponent<Animation>();
		return off(a.gameObject);
	}

	/// <summary>The boss's lasers or spikes (tag "bullet", enemyLaserController).</summary>
	static GameObject[] lasers(string name, Transform parent, int n)
	{
		return Enumerable.Range(0, n).Select(i =>
		{
			var l = Thing<enemyLaserController>(name + "_" + i, "bullet", parent, 0, false);
			l.gameObject.AddComponent<TrailRenderer>();
			return off(l.gameObject);
		}).ToArray();
	}

	/// <summary>A sneezed spike tyre: the level's spike tyre, of the boss type.</summary>
	static GameObject sneezeTyre(Transform parent, int i)
	{
		var st = LevelContent.SpikeTyre(parent, "SneezeTyre_" + i, 0, 0);
		st.type = "boss";
		return off(st.gameObject);
	}
}
