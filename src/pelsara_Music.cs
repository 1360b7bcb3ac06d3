/*
 * Plays background music as an endless chain of randomly chosen clips and restarts it on level
 * loads. A coroutine plays one clip, waits for its length, picks a different index and restarts
 * itself, and Stop_Track ends the chain. Nothing starts until the settings-loaded callback has
 * fired; after that, volume changes start or stop playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class pelsara_Music : MonoBehaviour
{
	public static pelsara_Music instance;

	public List<AudioClip> musicTracks = new List<AudioClip>();

	public AudioSource musicSource;

	private bool wasPlayingGameLevel;

	private bool settingsLoaded;

	private int curTrack;

	private void Awake()
	{
		instance = this;
		curTrack = Random.Range(0, musicTracks.Count - 1);
		if (pelsara_Main_Game.instance != null)
		{
			pelsara_Main_Game.instance.cb_SettingsLoaded += Settings_Loaded;
		}
	}

	private void OnDestroy()
	{
		if (pelsara_Main_Game.instance != null)
		{
			pelsara_Main_Game.instance.cb_SettingsLoaded -= Settings_Loaded;
		}
	}

	private void OnLevelWasLoaded(int level)
	{
		bool isGameLevel = level != pelsara_GlobalVariables.scene_Initial && level != pelsara_GlobalVariables.scene_Main_Menu && level != pelsara_GlobalVariables.scene_MP_Lobby && level != MelriVia.pelsara_Manager_Scene.sceneIndexLoadingScreen;
		// Restarts on every game level and on any switch between game and non-game scenes; moving
		// between menu scenes keeps the current music.
		if (isGameLevel || isGameLevel != wasPlayingGameLevel)
		{
			Stop_Track();
			if (musicSource.volume > 0f)
			{
				curTrack = Random.Range(0, musicTracks.Count - 1);
				Start_Track();
			}
		}
		wasPlayingGameLevel = isGameLevel;
	}

	private IEnumerator PlayTrack()
	{
		musicSource.PlayOneShot(musicTracks[curTrack]);
		yield return new WaitForSeconds(musicTracks[curTrack].length);
		// Avoids repeating the last clip by taking the next index: a last index of 1 and a pick of
		// 1 give 2, and an index that reaches the count wraps to 0.
		int lastTrack = curTrack;
		curTrack = Random.Range(0, musicTracks.Count - 1);
		curTrack = ((curTrack == lastTrack) ? (++curTrack) : curTrack);
		curTrack = ((curTrack >= musicTracks.Count) ? 0 : curTrack);
		StartCoroutine(PlayTrack());
	}

	public void Music_Volume_Change()
	{
		if (pelsara_GlobalVariables.volumeMusic > 0f)
		{
			musicSource.volume = pelsara_GlobalVariables.volumeMusic;
			if (!musicSource.isPlaying)
			{
				Start_Track();
			}
		}
		else if (musicSource.isPlaying)
		{
			Stop_Track();
		}
	}

	private void Start_Track()
	{
		// Waits for settings so the saved volume is used, and stops first so only one PlayTrack
		// chain runs.
		if (settingsLoaded)
		{
			musicSource.volume = pelsara_GlobalVariables.volumeMusic;
			Stop_Track();
			StartCoroutine(PlayTrack());
		}
	}

	private void Stop_Track()
	{
		// StopAllCoroutines ends the PlayTrack chain, so no further clip is queued.
		StopAllCoroutines();
		musicSource.Stop();
	}

	public void Settings_Loaded()
	{
		settingsLoaded = true;
		Music_Volume_Change();
	}
}
