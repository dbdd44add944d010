// The content of a world level as its scene held it: pickups, breakables, targets, enemies and hazards,
// under the child containers levelController counts ("Coins", "Crates", "Enemies", "Targets", ...).
// Every normal level has the pickups, crates, targets, a vat and a death pit; hangar levels add the spike
// tyre, turret, ufo, laser pole and shield; forest levels the spider, katapult, cannon, rolling stone,
// falling tree and water; haunted house levels the bat, ghost, vase, plank, switch doors and tnt.
// Art is left to Placeholders; the tutorial and the boss levels have their own builds.
using System.Linq;
using UnityEngine;
using static SceneKit;

public static class LevelContent
{
	static readonly string[] partRobots = { "toy", "pig", "cannon", "machine" };

	public static void Build(int id, levelController level)
	{
		var go = level.gameObject;
		var coins = Obj("Coins", go);
		for (int i = 0; i < 3; i++) WorldScene.pickup<coinInfo>(i == 0 ? "Coin" : "Coin_" + (i + 1), "coin", coins.transform, 10 + 5 * i);
		var stars = Obj("Stars", go);
		for (int i = 1; i <= 3; i++) WorldScene.pickup<starInfo>(i == 1 ? "Star" : "Star_" + i, "star", stars.transform, 15 * i).star_nmb = i;
		int world = id < 4 ? 0 : id < 29 ? 1 : id < 54 ? 2 : 3;
		if (world == 0 || id == 28 || id == 53 || id == 78) return; // the tutorial and the bosses have their own builds

		var pickups = Obj("Pickups", go).transform;
		WorldScene.pickup<energyInfo>("Energy", "energy", pickups, 20).value = 0.1f;
		WorldScene.pickup<energyInfo>("Energy_2", "energy", pickups, 40).value = 0.25f;
		foreach (var (name, tag, z) in new[] { ("Turbo", "turbo", 25f), ("PausePoint", "pause", 30f), ("Bomb", "bomb", 35f) })
		{
			var t = Thing<triggerCollider>(name, tag, pickups, z);
			t.sprite_anim = t.gameObject.AddComponent<Animator>();
			t.trigger = t.GetComponent<BoxCollider>();
		}
		Thing("SafeZone", "safeZone", pickups, 36);
		Thing<setTarget>("SetTarget", "setTarget", pickups, 65).endTarget = level.endTarget;
		// the robot parts (four robots, six pieces each), one in every third normal level
		int n = id - 4 - (id > 28 ? 1 : 0) - (id > 53 ? 1 : 0);
		if (n % 3 == 0)
		{
			var p = WorldScene.pickup<robotPartInfo>("RobotPart", "robotPart", pickups, 50);
			p.robot = partRobots[n / 18];
			p.robot_piece = n / 3 % 6;
		}

		var crates = Obj("Crates", go).transform;
		for (int i = 0; i < 2; i++) crate(i == 0 ? "Crate" : "Crate_" + (i + 1), crates, 22 + 10 * i);
		if (world == 3) vase(crates);

		targets(Obj("Targets", go).transform);
		swingTarget(Obj("SwingTargets", go).transform);
		var hazards = Obj("Hazards", go).transform;
		Thing("Death", "death", hazards, 60);
		var vat = Thing<vatCollider>("Vat", "vat", hazards, 45, false);
		vat.trigger = vat.GetComponent<Collider>();
		var enemies = Obj("Enemies", go).transform;
		if (world == 1)
		{
			SpikeTyre(enemies, "SpikeTyre", 30, 15);
			turret(enemies);
			ufo(enemies);
			Thing<laserPaal>("LaserPole", "enemy", hazards, 48, false).gameObject.AddComponent<Animator>();
			Thing<shieldInfo>("Shield", "shield", hazards, 55, false);
		}
		else if (world == 2)
		{
			Spider(enemies, "Spider", 44);
			katapult(enemies);
			cannon(hazards);
			Thing("Water", "water", hazards, 58);
		}
		else
		{
			hitEnemy<batHit>("Bat", "bat", enemies, 44);
			hitEnemy<ghostHit>("Spookje", "enemy", enemies, 50);
			Thing<plankController>("Plank", "plank", hazards, 46, false);
			switches(hazards);
		}
	}

	static void crate(string name, Transform parent, float z)
	{
		var c = Thing<crateInfo>(name, "crate", parent, z, false);
		c.trigger = c.GetComponent<Collider>();
		c.crate_hit = c.gameObject.AddComponent<Animator>();
	}

	static void vase(Transform parent)
	{
		var go = Obj("Vase", parent, 42);
		go.tag = "vaas";
		var v = go.AddComponent<vaasInfo>();
		v.trigger = go.AddComponent<CapsuleCollider>();
		v.vaasAnim = go.AddComponent<Animation>();
		v.pickup = WorldScene.pickup<energyInfo>("VaseEnergy", "energy", go.transform, 0).gameObject;
	}

	/// <summary>A ring of seven shooting targets (levelController counts seven a child of "Targets").</summary>
	static void targets(Transform parent)
	{
		var ring = Obj("TargetRing", parent, 52);
		var tc = ring.AddComponent<targetController>();
		tc.anim = ring.AddComponent<Animation>();
		tc.targets = Enumerable.Range(0, 7).Select(i =>
		{
			var t = Thing<targetCol>(i == 0 ? "Target" : "Target_" + (i + 1), "target", ring.transform, 0);
			t.col = t.GetComponent<BoxCollider>();
			t.anim = t.gameObject.AddComponent<Animation>();
			t.objects = pair(t.transform, "Board", "Broken");
			return t;
		}).ToArray();
	}

	/// <summary>A swinging target holding an energy pickup that drops when the target is shot.</summary>
	static void swingTarget(Transform parent)
	{
		var root = Obj("SwingTarget", parent, 32);
		var tt = root.AddComponent<targetTrigger>();
		tt.rotator = root.AddComponent<Animation>();
		tt.containerObj = Obj("Rope", root);
		var hit = Thing<targetHit>("targetTrigger", "target", root.transform, 0);
		hit.col = hit.GetComponent<BoxCollider>();
		hit.anim = hit.gameObject.AddComponent<Animation>();
		hit.parent = tt;
		hit.objects = pair(hit.transform, "Board", "Broken");
		tt.targetObj = hit.gameObject;
		tt.targetAnim = hit.anim;
		var energy = WorldScene.pickup<energyInfo>("SwingEnergy", "energy", root.transform, 0);
		tt.pickup_obj = energy.transform;
		tt.rb = energy.gameObject.AddComponent<Rigidbody>();
	}

	/// <summary>Two child objects, e.g. the whole and the broken model; the second starts hidden.</summary>
	static GameObject[] pair(Transform parent, string first, string second)
	{
		return new[] { Obj(first, parent), Obj(second, parent, 0, false) };
	}

	static T hitEnemy<T>(string name, string tag, Transform parent, float z) where T : MonoBehaviour
	{
		var t = Thing<T>(name, tag, parent, z, false);
		typeof(T).GetField("trigger").SetValue(t, t.GetComponent<Collider>());
		return t;
	}

	/// <summary>A spike tyre: the pushing spikeTyre trigger with its "spike_tyre" body (tyreHealth); the hangar boss sneezes them too.</summary>
	public static spikeTyre SpikeTyre(Transform parent, string name, float z, float tyreZ)
	{
		var st = Thing<spikeTyre>(name, "tyre_trigger", parent, z);
		var tyre = Thing<tyreHealth>("spike_tyre", "enemy", st.transform, tyreZ, false);
		tyre.parent = st;
		tyre.spikeHit = tyre.gameObject.AddComponent<Animator>();
		st.tyreObj = tyre.gameObject;
		st.tyre = tyre.transform;
		st.rb = tyre.gameObject.AddComponent<Rigidbody>();
		return st;
	}

	/// <summary>Enemy lasers (tag "bullet") the player runs into.</summary>
	static GameObject[] enemyLasers(string name, Transform parent)
	{
		return Enumerable.Range(0, 3).Select(i =>
		{
			var l = Thing<enemyLaserController>(i == 0 ? name : name + "_" + (i + 1), "bullet", parent, 0, false);
			l.gameObject.AddComponent<TrailRenderer>();
			l.gameObject.SetActive(false);
			return l.gameObject;
		}).ToArray();
	}

	static Transform[] aims(string name, Transform parent)
	{
		return Enumerable.Range(0, 3).Select(i => Obj(name + "_" + i, parent, -10 - 5 * i).transform).ToArray();
	}

	static void turret(Transform enemies)
	{
		var root = Obj("Turret", enemies, 40);
		var tc = root.AddComponent<turretController>();
		tc.turretAnim = root.AddComponent<Animation>();
		tc.turret_base = Obj("TurretBase", root).transform;
		var body = Thing<turretCollider>("TurretBody", "enemy", root.transform, 0, false);
		body.parent = tc;
		tc.turretObj = body.gameObject;
		tc.turret_hit = body.gameObject.AddComponent<Animator>();
		tc.lasers = enemyLasers("TurretLaser", root.transform);
		tc.targets = aims("TurretAim", root.transform);
		var sw = Thing<turretSwitch>("TurretSwitch", "turret_switch", root.transform, -15);
		sw.parent = tc;
	}

	static void ufo(Transform enemies)
	{
		var root = Obj("Ufo", enemies, 50);
		var uc = root.AddComponent<ufoController>();
		uc.ufoAnim = root.AddComponent<Animation>();
		uc.ufo_mover = root.AddComponent<Animator>();
		var body = Thing<ufoCollider>("flying_pickup", "enemy", root.transform, 0, false);
		body.parent = uc;
		uc.ufo_Obj = body.gameObject;
		uc.ufo_hit = body.gameObject.AddComponent<Animator>();
		uc.ufo_base = body.transform;
		uc.lasers = enemyLasers("UfoLaser", root.transform);
		uc.targets = aims("UfoAim", root.transform);
		uc.target = uc.targets[1];
		var drop = Obj("UfoPickup", root);
		uc.pickup_obj = drop.transform;
		uc.rb = drop.AddComponent<Rigidbody>();
		Thing<ufoSwitch>("UfoSwitch", "ufo_switch", root.transform, -15).parent = uc;
	}

	/// <summary>A spider (spinInfo) with its body to shoot (spinHit); the haunted house boss has them too.</summary>
	public static GameObject Spider(Transform parent, string name, float z)
	{
		var root = Obj(name, parent, z);
		var si = root.AddComponent<spinInfo>();
		si.animations = root.AddComponent<Animation>();
		var body = Thing<spinHit>("SpiderBody", "spin", root.transform, 0, false);
		body.parent = si;
		si.spin_obj = body.gameObject;
		si.spinHit = body.gameObject.AddComponent<Animator>();
		si.exp_pos = body.transform;
		return root;
	}

	static void katapult(Transform enemies)
	{
		var kp = Thing<kpController>("Katapult", "enemy", enemies, 54, false);
		kp.trigger = kp.GetComponent<Collider>();
		kp.kpAnim = kp.gameObject.AddComponent<Animation>();
		Thing<kpCollider>("KatapultTrigger", "katapult", kp.transform, -12).parent = kp;
		var shot = kp.gameObject.AddComponent<KatapultShot>();
		shot.anim = kp.kpAnim;
		shot.stone = Thing("Stone", "enemy_projectile", kp.transform, 0, false);
	}

	/// <summary>The temple cannon, started and stopped by two switches; its kogel breaks on the rolling stone.</summary>
	static void cannon(Transform hazards)
	{
		var root = Obj("Cannon", hazards, 50);
		var k = root.AddComponent<kanon>();
		k.anim = root.AddComponent<Animation>();
		var kogel = Thing<kanonsKogel>("Kogel", "enemy", root.transform, -5, false);
		kogel.gameObject.AddComponent<Animation>();
		kogel.gameObject.SetActive(false);
		k.kogels = new[] { kogel.gameObject };
		var on = Thing<turretSwitch>("CannonSwitch", "turret_switch", root.transform, -20);
		on.type = "activate_k";
		on.parentk = k;
		var off = Thing<turretSwitch>("CannonStop", "turret_switch", root.transform, 10);
		off.type = "stop_k";
		off.parentk = k;
		k.trigger = new Collider[] { on.GetComponent<Collider>(), off.GetComponent<Collider>() };
		var rol = Thing<steenRol>("SteenRol", "steenRol", hazards, 40);
		rol.anim = rol.gameObject.AddComponent<Animation>();
		Thing("rol", "death", rol.transform, 8, false);
		var tree = Thing<boomVal>("FallingTree", "vallende_boom", hazards, 34);
		tree.gameObject.AddComponent<Animation>();
		Thing("Trunk", "enemy", tree.transform, 6, false);	// the fall brings it down on the robot
	}

	/// <summary>The switch doors (door, spikes, kooi, plank) and the tnt: three switches each, one of them right.</summary>
	static void switches(Transform hazards)
	{
		string[] kinds = { "door", "spikes", "kooi", "plank" };
		string[] names = { "Door", "Spikes", "Kooi", "PlankGate" };
		for (int k = 0; k <= kinds.Length; k++)
		{
			bool tnt = k == kinds.Length;
			var root = Obj(tnt ? "Tnt" : names[k], hazards, 20 + 10 * k);
			var colliders = Enumerable.Range(0, 3).Select(i =>
			{
				var sc = Thing<switchCollider>(root.name + "Switch" + (i == 0 ? "" : "_" + (i + 1)), "switch", root.transform, -8);
				sc.nmb = i;
				sc.gameObject.AddComponent<SpriteRenderer>();
				sc.gameObject.AddComponent<Animator>();
				return sc;
			}).ToArray();
			var renderers = colliders.Select(c => c.GetComponent<SpriteRenderer>()).ToArray();
			var triggers = colliders.Select(c => (Collider)c.GetComponent<BoxCollider>()).ToArray();
			if (tnt)
			{
				var t = root.AddComponent<tntSwitch>();
				t.switches = renderers;
				t.triggers = triggers;
				foreach (var c in colliders) { c.type = "tnt"; c.controller_tnt = t; }
				continue;
			}
			var si = root.AddComponent<switchInfo>();
			si.switch_type = kinds[k];
			si.door = si.rotator = root.AddComponent<Animation>();
			si.rb = root.AddComponent<Rigidbody>();
			si.pickup_obj = Obj("Prize", root).transform;
			si.spikes = new[] { "Spike", "Spike_2" }.Select(n => Thing(n, "enemy", root.transform, 0, false).AddComponent<Animation>()).ToArray();
			si.spikes_pos = si.spikes.Select(a => a.transform).ToArray();
			si.smoke = pair(root.transform, "Smoke", "Smoke_2").Select(g => g.AddComponent<ParticleSystem>()).ToArray();
			si.switches = renderers;
			si.switchAnim = colliders.Select(c => c.GetComponent<Animator>()).ToArray();
			si.triggers = triggers;
			foreach (var c in colliders) c.controller = si;
		}
	}
}

/// <summary>The katapult's "shoot" animation as the player shows it: each shot throws the stone again.</summary>
public class KatapultShot : MonoBehaviour
{
	public Animation anim;
	public GameObject stone;
	string last = "";

	void Update()
	{
		if (anim.playing == "shoot" && last != "shoot") stone.SetActive(true);
		last = anim.playing;
	}
}
