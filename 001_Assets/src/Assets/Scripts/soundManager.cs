/*
 * Plays music, one-shot effects and two looping sounds, jp_loop and run_loop; everything except
 * the music and stopping depends on ui.sfx_enabled. One-shots go through PlayClipAt, playHammer or
 * playWater. Each of these creates a temporary GameObject with its own AudioSource and destroys it
 * after the clip's length. The coroutines fade volume along a SmoothStep curve using unscaled
 * time, so fades keep running while Time.timeScale is zero; they only run when started with
 * StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

[Serializable]
public class soundManager : MonoBehaviour {
	public AudioClip[] audioLib;
	public AudioSource MusicAudioSource;
	public AudioClip newSfxClip;
	public AudioClip[] uiLib;
	public uiManager ui;
	public int timersActive;
	public AudioSource jp_loop;
	public AudioSource run_loop;

	public void onAwake() {}

	/// <summary>
	/// Fades the music from 0 to full volume over about one second of real time, whether or not
	/// effects are enabled.
	/// </summary>
	public IEnumerator playMusic() {
		MusicAudioSource.Play();
		float fadeTime = 0f;
		while (fadeTime <= 1f) {
			fadeTime += Time.unscaledDeltaTime / 1;
			MusicAudioSource.volume = Mathf.Lerp(0, 1, Mathf.SmoothStep (0, 1, fadeTime));
			if (fadeTime >= 1f) {
				yield return null;
			}
			yield return null;
		}
	}

	public void stopMusic() {
		MusicAudioSource.Stop();
	}

	/// <summary>
	/// soundclip indexes audioLib and also picks the volume group: 0, 6 and 28 play as "shoot", 8
	/// as "land", 24 and 25 as "fireworks", and any other index at the default volume.
	/// </summary>
	public void playSound(int soundclip) {
		if(ui.sfx_enabled == true){
			if(soundclip == 0 || soundclip == 6 || soundclip == 28){
				newSfxClip = audioLib[soundclip];
				PlayClipAt(newSfxClip, "shoot");
			} else if(soundclip == 8){
				newSfxClip = audioLib[soundclip];
				PlayClipAt(newSfxClip, "land");
			} else if(soundclip == 37){
				// The integer Random.Range excludes its upper bound, so this picks clip 37 or 38.
				soundclip = UnityEngine.Random.Range(37, 39);
				newSfxClip = audioLib[soundclip];
				// "explosie_organic" has no branch of its own in PlayClipAt, so it plays at the
				// default 0.8 volume.
				PlayClipAt(newSfxClip, "explosie_organic");
			} else if(soundclip == 24 || soundclip == 25){
				newSfxClip = audioLib[soundclip];
				PlayClipAt(newSfxClip, "fireworks");
			} else {
				newSfxClip = audioLib[soundclip];
				PlayClipAt(newSfxClip, "audio");
			}
		}
	}

	public void playUISound(int soundclip) {
		if(ui.sfx_enabled == true){
			newSfxClip = uiLib[soundclip];
			PlayClipAt(newSfxClip, "ui");
		}
	}

	/// <summary>
	/// Plays the start effect (clip 7), then fades the jetpack loop from 0 to 1 over about 0.25 s.
	/// </summary>
	public IEnumerator startJetPack() {
		if(ui.sfx_enabled == true){
			playSound(7);
			jp_loop.Play();
			float fadeTime = 0f;
			while (fadeTime <= 1f) {
				fadeTime += Time.unscaledDeltaTime / 0.25f;
				jp_loop.volume = Mathf.Lerp(0, 1, Mathf.SmoothStep (0, 1, fadeTime));
				if (fadeTime >= 1f) {
					yield return null;
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// Fades from whatever volume the loop has now, so a stop during the fade-in starts from a
	/// partial volume. Does nothing when the loop is not playing.
	/// </summary>
	public IEnumerator stopJetPack() {
		if(jp_loop.isPlaying){
			float fadeTime = 0f;
			float start_volume = jp_loop.volume;
			while (fadeTime <= 1f) {
				fadeTime += Time.unscaledDeltaTime / 0.25f;
				jp_loop.volume = Mathf.Lerp(start_volume, 0, Mathf.SmoothStep (0, 1, fadeTime));
				if (fadeTime >= 1f) {
					yield return null;
				}
				yield return null;
			}
			jp_loop.Stop();
		}
	}

	/// <summary>
	/// The run loop fades up only to 0.5, not full volume.
	/// </summary>
	public IEnumerator playRun() {
		if(ui.sfx_enabled == true){
			run_loop.Play();
			float fadeTime = 0f;
			while (fadeTime <= 1f) {
				fadeTime += Time.unscaledDeltaTime / 0.25f;
				run_loop.volume = Mathf.Lerp(0, 0.5f, Mathf.SmoothStep (0, 1, fadeTime));
				if (fadeTime >= 1f) {
					yield return null;
				}
				yield return null;
			}
		}
	}

	/// <summary>
	/// Stops at once, with no fade.
	/// </summary>
	public void stopRun() {
		run_loop.Stop();
	}

	/// <summary>
	/// sname only sets the volume: "coin" 0.5, "shoot" 0.75, "land" and "fireworks" 0.25, anything
	/// else 0.8. spatialBlend stays at its default, so the sound is 2D.
	/// </summary>
	public AudioSource PlayClipAt(AudioClip clip, string sname) {
		var tempGO = new GameObject("TempAudio"); // create the temp object
		tempGO.transform.position = new Vector3(0, 0, 0); // set its position
		
		var aSource = tempGO.AddComponent(typeof(AudioSource)) as AudioSource; // add an audio source
		aSource.clip = clip; // define the clip
		if(sname == "coin"){
			aSource.volume = 0.5f;
		} else if(sname == "shoot"){
			aSource.volume = 0.75f;
		} else if(sname == "land"){
			aSource.volume = 0.25f;
		} else if(sname == "fireworks"){
			aSource.volume = 0.25f;
		} else {
			aSource.volume = 0.8f;
		}
		aSource.Play(); // start the sound
		// The returned AudioSource goes away with its object after clip.length seconds, so callers
		// should not keep it past that.
		Destroy(tempGO, clip.length); // destroy object after clip duration
		return aSource;
	}

	/// <summary>
	/// Plays audioLib[12] fully 3D at the given transform, heard at full volume within 10 units.
	/// Returns null when effects are off, so callers must check the result.
	/// </summary>
	public AudioSource playHammer(Transform position) {
		if(ui.sfx_enabled == true){
			var tempGO = new GameObject("TempAudio"); // create the temp object
			tempGO.transform.position = position.position; // set its position
			
			var aSource = tempGO.AddComponent(typeof(AudioSource)) as AudioSource; // add an audio source
			aSource.clip = audioLib[12]; // define the clip
			aSource.spatialBlend = 1f;
			aSource.minDistance = 10;
			aSource.Play(); // start the sound
			Destroy(tempGO, audioLib[12].length); // destroy object after clip duration
			return aSource;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Same as playHammer, but the caller picks the audioLib index and full volume reaches only 6
	/// units.
	/// </summary>
	public AudioSource playWater(Transform position, int clip) {
		if(ui.sfx_enabled == true){
			var tempGO = new GameObject("TempAudio"); // create the temp object
			tempGO.transform.position = position.position; // set its position
			
			var aSource = tempGO.AddComponent(typeof(AudioSource)) as AudioSource; // add an audio source
			aSource.clip = audioLib[clip]; // define the clip
			aSource.spatialBlend = 1f;
			aSource.minDistance = 6;
			aSource.Play(); // start the sound
			Destroy(tempGO, audioLib[clip].length); // destroy object after clip duration
			return aSource;
		} else {
			return null;
		}
	}
}
