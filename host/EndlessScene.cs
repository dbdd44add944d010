// The scene deathrun_endless_levels, built in code as its scene file would hold it: the endless
// controller with its start platforms and the sector trigger, and the three sector sets (hangar, forest,
// haunted house), each with its sectors (a sectorController, a floor, an "exitSector" trigger, a coin and an energy
// pickup), backgrounds, special backgrounds and floors (vloeren).
using System.Linq;
using UnityEngine;
using static SceneKit;

public static class EndlessScene
{
	// endlessController.spawnNextLevel's skill range grows to 45 before it takes the whole set (elController keeps
	// it within the set): a set of 45 sectors lets each range pick from as many sectors as it names.
	const int Sectors = 45, Backgrounds = 6, SpecialBackgrounds = 9, Floors = 6, Queue = 5;
	// floor types (elController.spawnVloer/spawnBackGround): every third sector has a hole, three have water or a
	// hole in the wall (each once a set, so the special backgrounds they take never run out); the rest "default"
	static readonly string[] holes = { "gat_midden", "gat_groot", "gat_bottom", "gat_top" };

	public static void Build()
	{
		// Built inactive so no added component's Awake or OnEnable runs before its fields are set;
		// the whole tree is activated at the end.
		var root = Obj("EndlessLevels", (Transform)null, 0, false);
		var elc = root.AddComponent<endlessController>();
		elc.startPlatform = Enumerable.Range(0, 3).Select(i => Obj("StartPlatform_" + i, root, 0, false)).ToArray();

		// the sector trigger: startEndlessMode puts it at z -25; each time the robot enters it, setTarget.finishLevel
		// moves it 50 ahead (one sector) and spawns the next sector; the robot runs on to its end target
		var enter = Thing<setTarget>("EnterSector", "enterSector", root.transform, -25);
		enter.elc = elc;
		enter.endTarget = Obj("EndTarget", enter.gameObject, 10000).transform;
		elc.sectorCollider = enter.transform;

		elc.hangarLevels = sectorSet("HangarLevels", 0, root, elc);
		elc.forestLevels = sectorSet("ForestLevels", 1, root, elc);
		elc.hauntedLevels = sectorSet("HauntedLevels", 2, root, elc);
		Placeholders.Fill(root);
		root.SetActive(true);
	}

	static GameObject sectorSet(string name, int wid, GameObject root, endlessController elc)
	{
		var go = Obj(name, root);
		var el = go.AddComponent<elController>();
		el.parent = elc;
		el.wid = wid;
		var trigger = go.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.enabled = false;
		el.trigger = trigger;
		el.sectors = Enumerable.Range(0, Sectors).Select(i => sector(i, go, elc)).ToArray();
		// One active flag per sector, and a queue of five recent picks.
		el.sectors_active = new int[Sectors];
		el.sectors_queue = new int[Queue];
		el.backgrounds = Enumerable.Range(0, Backgrounds).Select(i => Obj("Background_" + i, go, 0, false)).ToArray();
		el.backgrounds_active = new int[Backgrounds];
		el.special_bg = Enumerable.Range(0, SpecialBackgrounds).Select(i => Obj("SpecialBackground_" + i, go, 0, false)).ToArray();
		el.sbg_active = new int[SpecialBackgrounds];
		el.background_queue = new int[Queue];
		el.vloeren = Enumerable.Range(0, Floors).Select(i =>
		{
			var v = Obj("Vloer_" + i, go, 0, false);
			v.AddComponent<MeshFilter>();
			v.AddComponent<BoxCollider>();
			v.AddComponent<MeshCollider>();
			return v;
		}).ToArray();
		el.vloeren_meshes = Enumerable.Range(0, 7).Select(i => new Mesh { name = "vloer_" + i }).ToArray();
		return go;
	}

	static GameObject sector(int i, GameObject set, endlessController elc)
	{
		var go = Obj("Sector_" + i, set, 0, false);
		var sc = go.AddComponent<sectorController>();
		// Sector 2 gets gat_midden, 5 gat_groot, 8 gat_bottom, 11 gat_top and 14 gat_midden again
		// (14 / 3 = 4, 4 % 4 = 0). Sector 20 is water although 20 % 3 == 2.
		sc.vloerType = i == 10 ? "water_klein" : i == 20 ? "water" : i == 30 ? "gat_muur" : i % 3 == 2 ? holes[i / 3 % 4] : "default";
		if (sc.vloerType != "default")
			Thing(sc.vloerType.StartsWith("water") ? "Water" : "Pit", sc.vloerType.StartsWith("water") ? "water" : "death", go.transform, 0);
		Thing("Floor", "ground", go.transform, 0, false);
		// The exit at z 25 and the sector trigger's start at -25 are 50 apart, the distance
		// finishLevel moves the trigger each sector.
		var exit = Thing<levelExit>("ExitSector", "exitSector", go.transform, 25);
		exit.title_transform = Obj("Title", exit.gameObject, 0).transform;
		exit.elc = elc;
		// The coin sits 10 before the sector's centre and the energy pickup, worth 0.25, 10 after
		// it.
		WorldScene.pickup<coinInfo>("Coin", "coin", go.transform, -10);
		WorldScene.pickup<energyInfo>("Energy", "energy", go.transform, 10).value = 0.25f;
		return go;
	}
}
