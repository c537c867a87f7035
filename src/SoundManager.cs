/*
 * Awake adds two AudioSources to this persistent object: one plays looping background music and
 * one plays one-shot effects. Clips are picked by index into bgm and se, and muting plays at
 * volume 0 rather than skipping.
 */
using UnityEngine;

// Plays background music and sound effects with the volumes of SoundVolume.
public class SoundManager : SMonoBehaviour<SoundManager>
{
	public enum TypeSE
	{
		TapPrivate = 0,
		BuyAutoProd = 1,
	}

	public AudioClip[] bgm;
	public AudioClip[] se;
	public SoundVolume volume = new SoundVolume ();

	AudioSource bgmSource;
	AudioSource seSource;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		bgmSource = gameObject.AddComponent<AudioSource> ();
		seSource = gameObject.AddComponent<AudioSource> ();
	}

	public void PlayBGM (int num)
	{
		bgmSource.clip = bgm [num];
		bgmSource.loop = true;
		// Volume is applied when the music starts, so later volume changes reach it only at the
		// next PlayBGM.
		bgmSource.volume = volume.Mute ? 0f : volume.BGM;
		bgmSource.Play ();
	}

	public void PlaySE (int num)
	{
		seSource.PlayOneShot (se [num], volume.Mute ? 0f : volume.SE);
	}
}
