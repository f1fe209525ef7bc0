/*
 * Shows at most one gameplay tip popup per call, cycling through six slots: accel, brake, nos,
 * first three stars, fourth star, fifth star. The slot comes from a saved counter taken modulo
 * six, which advances on every attempt. Each slot's saved count is capped by its matching field,
 * so nos can appear twice and the others once. A shown tip pauses the game; if the slot's tip is
 * used up, the next slot is tried.
 */
using UnityEngine;

public class TutorialHandler : MonoBehaviour {
	public Configration config;
	public GamePlaySceneHandler gamePlaySceneHandler;
	int nosCount = 2;
	int starsFirst3Count = 1;
	int star4thCount = 1;
	int star5thCount = 1;
	int accelCount = 1;
	int brakeCount = 1;
	int maxTutorialItem = 6;

	/// <summary>
	/// Counts extra attempts within one ShowTutorial call, which bounds the recursion. It is set
	/// back to 0 as the calls return.
	/// </summary>
	int currReqursiveTutorialIteration;

	// Use this for initialization
	void Start () {
	
	}

	public void ShowTutorial () {
		ShowCurrTutorial ();
		currReqursiveTutorialIteration = 0;
	}

	void ShowCurrTutorial(){
		bool isShowingTutorial = false;
		int currAccelCount = config.GetTutorialAccelCount ();
		int currBrakeCount = config.GetTutorialBrakeCount ();
		int currNostCount = config.GetTutorialNosCount ();
		int currStarsFirst3Count = config.GetTutorialFirst3StarCount ();
		int currStar4thCount = config.GetTutorialStar4Count ();
		int currStar5thCount = config.GetTutorialStar5Count ();
		// Example: a saved counter of 6 wraps to slot 0, the accel tip.
		int currTutorialPopupNumber = config.GetCurrTutorialCount () % maxTutorialItem;

		if(currAccelCount < accelCount && currTutorialPopupNumber == 0) {
			config.SetTutorialAccelCount (currAccelCount + 1);
			gamePlaySceneHandler.ShowPopup ("accel control", "Accel button will accelerate car and rotate it in anticlockwise direction");
			isShowingTutorial = true;
		} else if(currBrakeCount < brakeCount && currTutorialPopupNumber == 1){
			config.SetTutorialBrakeCount (currBrakeCount + 1);
			gamePlaySceneHandler.ShowPopup ("brake control", "brake button will slow down car and rotate it in clockwise direction");
			isShowingTutorial = true;
		} else if(currNostCount < nosCount && currTutorialPopupNumber == 2){
			config.SetTutorialNosCount (currNostCount + 1);
			gamePlaySceneHandler.ShowPopup ("nos booster", "get nos booster by rotating car 360 degree in air");
			isShowingTutorial = true;
		} else if(currStarsFirst3Count < starsFirst3Count && currTutorialPopupNumber == 3){
			config.SetTutorialFirst3StarCount (currStarsFirst3Count + 1);
			gamePlaySceneHandler.ShowPopup ("achieve 3 stars", "first 3 stars are for 1st 2nd and 3rd position");
			isShowingTutorial = true;
		} else if(currStar4thCount < star4thCount && currTutorialPopupNumber == 4){
			config.SetTutorialStar4Count (currStar4thCount + 1);
			gamePlaySceneHandler.ShowPopup ("achieve 4th star", "4th star is gained when not more than 3 nos is applied");
			isShowingTutorial = true;
		} else if(currStar5thCount < star5thCount && currTutorialPopupNumber == 5){
			config.SetTutorialStar5Count (currStar5thCount + 1);
			gamePlaySceneHandler.ShowPopup ("achieve 5th star", "5h star is gained when you finish race without crashing");
			isShowingTutorial = true;
		} 

		// The counter advances whether or not a tip was shown, storing 1 to 6, so the next attempt
		// moves on to the following slot.
		config.SetCurrTutorialCount (currTutorialPopupNumber + 1);
		if (isShowingTutorial) {
			// Stopping time pauses the game while the popup is up.
			Time.timeScale = 0;
			gamePlaySceneHandler.isPaused = true;
		}

		// Starting from 0, up to seven attempts are made. Once every tip is used up, each
		// ShowTutorial cycles through all the slots and shows nothing.
		if (!isShowingTutorial && currReqursiveTutorialIteration < maxTutorialItem) {
			currReqursiveTutorialIteration++;
			ShowTutorial ();
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
