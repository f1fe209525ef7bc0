/*
 * Binds game volume to a tk2d bar. On enable it loads the saved volume into the bar and scrollbar;
 * every frame it applies the bar's value to the listener and saves it.
 */
using UnityEngine;

public class SoundHandler : MonoBehaviour {
	public tk2dUIProgressBar progressBar;
	public tk2dUIScrollbar scrollBar;
	public Configration config;
	private float initialVolume;
	private bool isUpdatingForFirstTime = true; 
	// Use this for initialization
	void OnEnable () {
		isUpdatingForFirstTime = true;
		progressBar.Value = config.GetGameVolume ();
		scrollBar.Value = progressBar.Value;
		initialVolume = progressBar.Value;
	}
	
	// Update is called once per frame
	void Update () {
		AudioListener.volume = progressBar.Value;
		config.SetGameVolume (AudioListener.volume);
	}
}
