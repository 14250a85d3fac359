/*
 * Plays the game's sound effects through a single AudioSource and turns the music object on or
 * off, through static calls on the instance that Start assigns.
 */
using UnityEngine;

public enum GameSounds
{
	SPLASH_SCREEN,
	CLICK,
	JUMP,
	FAIL
}

/// <summary>
/// Ensures the AudioSource that Start fetches is present.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour {
	AudioSource mainAudioSource;
	
	public static SoundController instance;
	
	public AudioClip splashScreenSound;
	public AudioClip clickSound;
	public AudioClip jumpSound;
	public AudioClip failSound;
	public GameObject musicGame;
	// Use this for initialization
	void Start () {
		instance = this;
		
		mainAudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public static void ToggleMusics(bool value)
	{
		instance.musicGame.SetActive(value);
	}
	
	public static void PlaySound(GameSounds currentSound)
	{
		// PlayOneShot lets several effects overlap on the one source without replacing its clip.
		switch(currentSound)
		{
		case GameSounds.SPLASH_SCREEN:
			instance.mainAudioSource.PlayOneShot(instance.splashScreenSound);
			break;
		case GameSounds.CLICK:
			instance.mainAudioSource.PlayOneShot(instance.clickSound);
			break;
		case GameSounds.JUMP:
			instance.mainAudioSource.PlayOneShot(instance.jumpSound);
			break;
		case GameSounds.FAIL:
			instance.mainAudioSource.PlayOneShot(instance.failSound);
			break;
		}
	}
}
