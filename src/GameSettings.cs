/*
 * Keeps a toggle button group showing the difficulty level stored in the configuration, syncing it
 * on Awake and again whenever the object is enabled.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
	public tk2dUIToggleButtonGroup toggleBtnGroup;
	public Configration config;

	// Use this for initialization
	void Awake ()
	{
		int value = config.GetGameDifficultyLevel ();
		toggleBtnGroup.SelectedIndex = value;
	}

	void OnEnable ()
	{
		int value = config.GetGameDifficultyLevel ();
		toggleBtnGroup.SelectedIndex = value;
	}
    
}
