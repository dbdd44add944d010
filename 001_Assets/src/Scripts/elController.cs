/*
 * Builds one world's endless track from fixed pools of sectors, floors (vloeren), regular
 * backgrounds and special backgrounds, placing each new piece at a given z. spawnSector draws a
 * free sector at random, then calls spawnBackGround and spawnVloer with that sector's vloerType so
 * all three share the same z. Sectors and backgrounds are logged in circular queues. Nothing is
 * removed until the background queue has wrapped once. After that, each spawn deactivates the
 * oldest queued sector and background. resetLevels must run before a new run so that flags and
 * indices start from zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class elController : MonoBehaviour
{
	public GameObject[] backgrounds;
	/// <summary>
	/// 1 marks an entry as placed in the level. Any other value counts as free to draw.
	/// </summary>
	public int[] backgrounds_active;
	public GameObject[] sectors;
	public int[] sectors_active;
	public Collider trigger;
	public endlessController parent;
	public int wid;
	
	/// <summary>
	/// Circular log of spawned sector indices. sq_spot is the next slot to write and sq_clean is
	/// the oldest entry still to be removed.
	/// </summary>
	public int[] sectors_queue;
	public int sq_spot;
	public int sq_clean;
	public GameObject[] vloeren;
	public Mesh[] vloeren_meshes;
	public int vid;
	
	public GameObject[] special_bg;
	public int[] sbg_active;
	public int sbgid;
	/// <summary>
	/// Circular log of spawned backgrounds. Special ones are stored as 100 plus their index so
	/// cleanBackGrounds can tell the two arrays apart, which needs fewer than 100 regular
	/// backgrounds.
	/// </summary>
	public int[] background_queue;
	public int bq_spot;
	public int bq_clean;	

	/// <summary>
	/// Set only when the background queue wraps, so the level first builds up one queue's worth of
	/// pieces before anything is removed.
	/// </summary>
	public bool startCleaning = false;

	
	/// <summary>
	/// Deactivates every pooled object and rewinds all queue indices. The queue arrays keep their
	/// old contents, which later spawns overwrite.
	/// </summary>
	public virtual void resetLevels()
	{	
		vid = 0;
		for(int i = 0; i < vloeren.Length; i++)
		{
			vloeren[i].SetActive(false);
		}
		sq_spot = 0;
		sq_clean = 0;
		for(int i = 0; i < sectors.Length; i++)
		{
			sectors[i].SetActive(false);
			sectors_active[i] = 0;
		}
		bq_spot = 0;
		bq_clean = 0;
		for(int i = 0; i < backgrounds.Length; i++)
		{
			backgrounds[i].SetActive(false);
			backgrounds_active[i] = 0;
		}
		for(int i = 0; i < special_bg.Length; i++)
		{
			special_bg[i].SetActive(false);
			sbg_active[i] = 0;
		}
		startCleaning = false;
	}	
	
	public virtual void spawnSector(int skill_range, float spawnPoint)
	{		
		// Caps the draw range at the pool size, and Random.Range excludes its upper bound. For
		// example, a range of 50 with 30 sectors draws 0 to 29.
		if(skill_range >= 50 || skill_range > sectors.Length)skill_range = sectors.Length;
		int number = UnityEngine.Random.Range(0, skill_range);
		
		//check if object is already spawned. If it is, try another number
		if(sectors_active[number] == 1)
		{
			// A drawn index that is already placed triggers a fresh random draw through
			// spawnSector again, so the call does not return until it lands on a free index.
			tryNewSector(skill_range, spawnPoint);
		}else{	
			//Deactivate all non active gameobjects so they do not get in the way
			for(int i = 0; i < sectors.Length; i++)
			{
				if(sectors_active[i] != 1)
				{
					sectors[i].SetActive(false);
				}
			}
			for(int i = 0; i < backgrounds.Length; i++)
			{
				if(backgrounds_active[i] != 1)
				{
					backgrounds[i].SetActive(false);
				}
			}
			//Check if the spawn ranges from 0 to var sectors
			//This is to stop the game from telling it can spawn more sectors than there actually are
			if(skill_range >= sectors.Length)
			{
				skill_range = sectors.Length;
			}
			//activate sector and spawnplatforms to make them visible and give them a new position.	
			//enable sector and spawnplatforms
			sectors[number].SetActive(true);
			
			//get the script component that activates the platforms
			sectorController spawn_check = ((sectorController)sectors[number].GetComponent(typeof(sectorController)));
			//reset the sector
			spawn_check.resetSector();
			
			//set the spawnpoint and place it on the level
			Vector3 temp = sectors[number].transform.localPosition;
			temp.z = spawnPoint;
			sectors[number].transform.localPosition = temp;
			sectors_active[number] = 1;
			
			// The sector's vloerType decides which background and floor shape go with it, and both
			// are placed at the sector's z.
			spawnBackGround(((sectorController)sectors[number].GetComponent(typeof(sectorController))).vloerType, spawnPoint);
			
			spawnVloer(((sectorController)sectors[number].GetComponent(typeof(sectorController))).vloerType, spawnPoint);
			
			
			// Logged after spawnBackGround runs. If that call has just wrapped the background
			// queue and set startCleaning, the cleanSectors below removes the oldest sector during
			// this same spawn.
			sectors_queue[sq_spot] = number;
			sq_spot+=1;
			if(sq_spot >= sectors_queue.Length)sq_spot = 0;
			cleanSectors();
			trigger.enabled = true;
		}	
		
	}

	public virtual void tryNewSector(int last_skill_range, float spawnPoint)
	{
		spawnSector(last_skill_range, spawnPoint);	
	}
	
	/// <summary>
	/// Removes at most one sector per call, the oldest in the queue, and clears its flag so
	/// spawnSector can draw it again.
	/// </summary>
	public virtual void cleanSectors()
	{
		if(startCleaning){
			sectors[sectors_queue[sq_clean]].SetActive(false);
			sectors_active[sectors_queue[sq_clean]] = 0;
			sq_clean+=1;
			if(sq_clean >= sectors_queue.Length)sq_clean = 0;
		}
	}
	
	public virtual void spawnVloer(string type, float spawnPoint)
	{
		vloeren[vid].SetActive(true);	

		// This component's wid chooses the collider style. With 0, the flat floor uses its
		// BoxCollider, and every other case uses the MeshCollider. Both are switched off here, and
		// the matching one is turned back on below.
		if(wid == 0)((BoxCollider)vloeren[vid].GetComponent(typeof(BoxCollider))).enabled = false;
		((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = false;
		// Each floor type swaps in its own mesh and the matching collider mesh. For example, water
		// uses vloeren_meshes[5]. gat_bottom and gat_muur share index 1, and any unlisted type
		// falls back to index 0.
		if(type == "gat_midden")
		{
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[2];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[2];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
		}else if(type == "gat_groot"){
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[4];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[4];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
		}else if(type == "gat_bottom"){
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[1];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[1];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
		}else if(type == "gat_top"){
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[3];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[3];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
		}else if(type == "water_klein"){
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[6];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[6];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
		}else if(type == "water"){
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[5];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[5];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
		}else if(type == "gat_muur"){
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[1];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[1];
			((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
		}else{
			((MeshFilter)vloeren[vid].GetComponent(typeof(MeshFilter))).mesh = vloeren_meshes[0];
			if(wid == 0)
				((BoxCollider)vloeren[vid].GetComponent(typeof(BoxCollider))).enabled = true;
			else{
				((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).sharedMesh = vloeren_meshes[0];
				((MeshCollider)vloeren[vid].GetComponent(typeof(MeshCollider))).enabled = true;
			}
		}
		Vector3 temp = vloeren[vid].transform.localPosition;
		temp.z = spawnPoint;
		vloeren[vid].transform.localPosition = temp;

		// Floors are reused round-robin, so the floor placed vloeren.Length spawns ago is moved
		// forward instead of a new one being created.
		vid+=1;
		if(vid >= vloeren.Length)vid = 0;
	}
	
	public virtual void spawnBackGround(string type, float spawnPoint)
	{
		int bg_number = 0;
		if(type == "water_klein")
		{
			// The int form of Random.Range excludes its upper bound, so small water draws special
			// backgrounds 0 to 3.
			bg_number = UnityEngine.Random.Range(0, 4);
			if(sbg_active[bg_number] != 1)
			{
				special_bg[bg_number].SetActive(true);	
				Vector3 temp = special_bg[bg_number].transform.localPosition;
				temp.z = spawnPoint;
				special_bg[bg_number].transform.localPosition = temp;
				sbg_active[bg_number] = 1;
				// Stored as 100 plus the index. For example, special background 2 is logged as
				// 102, and cleanBackGrounds subtracts 100 to find it.
				background_queue[bq_spot] = (100+bg_number);
				bq_spot+=1;
				
				// When the write index wraps, cleaning switches on, and the cleanBackGrounds call
				// right after removes the entry at bq_clean, the oldest. With a queue of 3, the
				// third spawn removes the first one, leaving two placed.
				if(bq_spot >= background_queue.Length){
					startCleaning = true;
					bq_spot = 0;
				}
				
				cleanBackGrounds();
			}else{
				// An already placed pick retries with a new random draw of the same kind.
				spawnBackGround(type, spawnPoint);
			}
		}else if(type == "water"){
			// Plain water draws special backgrounds 5 to 8. Index 4 is never picked by any type.
			bg_number = UnityEngine.Random.Range(5, 9);
			if(sbg_active[bg_number] != 1)
			{
				special_bg[bg_number].SetActive(true);	
				Vector3 temp = special_bg[bg_number].transform.localPosition;
				temp.z = spawnPoint;
				special_bg[bg_number].transform.localPosition = temp;
				sbg_active[bg_number] = 1;
				background_queue[bq_spot] = (100+bg_number);
				bq_spot+=1;
								
				if(bq_spot >= background_queue.Length){
					startCleaning = true;
					bq_spot = 0;
				}
				
				cleanBackGrounds();
			}else{
				spawnBackGround(type, spawnPoint);
			}
		}else if(type == "gat_muur"){
			bg_number = UnityEngine.Random.Range(0, 4);
			if(sbg_active[bg_number] != 1)
			{
				special_bg[bg_number].SetActive(true);	
				Vector3 temp = special_bg[bg_number].transform.localPosition;
				temp.z = spawnPoint;
				special_bg[bg_number].transform.localPosition = temp;
				sbg_active[bg_number] = 1;
				background_queue[bq_spot] = (100+bg_number);
				bq_spot+=1;
								
				if(bq_spot >= background_queue.Length){
					startCleaning = true;
					bq_spot = 0;
				}
				
				cleanBackGrounds();
			}else{
				spawnBackGround(type, spawnPoint);
			}
		}else{
			// All other floor types draw from the whole regular pool and log the plain index.
			bg_number = UnityEngine.Random.Range(0, backgrounds.Length);
			if(backgrounds_active[bg_number] != 1)
			{
				backgrounds[bg_number].SetActive(true);	
				Vector3 temp = backgrounds[bg_number].transform.localPosition;
				temp.z = spawnPoint;
				backgrounds[bg_number].transform.localPosition =temp;
				backgrounds_active[bg_number] = 1;
				background_queue[bq_spot] = bg_number;
				bq_spot+=1;
								
				if(bq_spot >= background_queue.Length){
					startCleaning = true;
					bq_spot = 0;
				}
				
				cleanBackGrounds();
			}else{
				spawnBackGround(type, spawnPoint);
			}
		}
	}
	
	/// <summary>
	/// Removes the oldest background and the oldest sector once cleaning has started.
	/// </summary>
	public virtual void cleanUp()
	{
		if(startCleaning){
			cleanBackGrounds();
			cleanSectors();	
			print("clean stuff");
		}
	}
	
	public virtual void cleanBackGrounds()
	{
		if(startCleaning){
			// Values below 100 index backgrounds. Anything else indexes special_bg after removing
			// the 100 offset.
			if(background_queue[bq_clean] < 100 ){
				backgrounds[background_queue[bq_clean]].SetActive(false);
				backgrounds_active[background_queue[bq_clean]] = 0;
			}else{
				special_bg[background_queue[bq_clean]-100].SetActive(false);
				sbg_active[background_queue[bq_clean]-100] = 0;
			}
			bq_clean+=1;
			if(bq_clean >= background_queue.Length)bq_clean = 0;
		}
	}
}
