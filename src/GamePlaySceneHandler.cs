/*
 * Runs one race: Awake reads the saved theme, stage and car, and Start spawns four opponent cars
 * and the player car. A three-step countdown is chained through Invoke calls, and when it ends the
 * player and opponents are allowed to move. Each frame, Update handles Escape for pausing or
 * leaving, copies the player's position, flip and nos counts into the HUD, and drives the camera
 * controller. Click and touch callbacks are routed by GameObject name to car controls, pause and
 * resume, and scene loads. Public callbacks handle a fall and respawn, and the end of the race,
 * using Invoke delays.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class GamePlaySceneHandler : BaseSceneHandler
{
	public static float GAME_SCALE = 1.0F;

	public Color[] carDriftColor1;

	//PlayerCar
	public CarController playerCarCtrl;
	public Transform forwardFlipAnimParent;

	public GameObject carCrashParticle;
	public GameObject gameOverPopup;

	public GameObject nextBtn;

	/// <summary>
	/// StartCounter indexes elements 0, 1 and 2, so this array needs at least three entries.
	/// </summary>
	public tk2dFadingAnimation[] startCounterObsArr;
	public tk2dFadingAnimation startCounterParent;

	public GameStatsHandler gameStatsHandler;

	public tk2dTextMesh txtPercentageCompleted;
	public int percentageCompleted = 0;
	public tk2dTextMesh txtCurrCarPos;
	public tk2dTextMesh txtNosCount;
	public tk2dTextMesh txtFlipCount;
	public GameObject overallPercentageCompleted;
	public GameObject gamePausepopup;

	public TutorialHandler tutorialHandler;

	public GoogleMobileAdsDemoScript admobHandler;

	public GameObject MeParent;

	public bool isPlayerCarRunnable;

	private Configration config;
	private CarDifficultyController carDifficultyCtrl;

	public  bool canFollowCamera = true;

	/// <summary>
	/// Set to the player body's x after spawning, so the completion percentage is measured from the
	/// car's actual start.
	/// </summary>
	private float gameStartPos;
	/// <summary>
	/// While this is 0, UpdatePerentageCompleted leaves the percentage text unchanged.
	/// </summary>
	public float gameEndPos;
	public int playerLevel = 10;

	public int carIndex = 1;

	[SerializeField]
	public int themeIndex = 1;

	[SerializeField]
	public int stageIndex = 1;

	public MessagePopupHandler messagePopupHandler;

	private int startCounter = 0;
	/// <summary>
	/// The player's local x, placed between the opponent slots 21.8 and 41.8.
	/// </summary>
	private float playerPos = 31.8F;
	/// <summary>
	/// Pool of car prefab numbers. InitializeCars draws from it without replacement.
	/// </summary>
	private List<int> listCarIndex = new List<int>{1, 2, 3, 4, 5, 6, 7, 8};

	private List<float> listCarStartingPos = new List<float>{11.8F, 21.8F, 41.8F, 51.8F};

	private List<GameObject> listOpponentCars = new List<GameObject>();

	private float yPos = 15.3F;

	private MainCameraController mainCamCtrl;
	/// <summary>
	/// True while no fall is being handled. OnCarFellDown clears it and CarAjustBackAfterFellDown
	/// sets it again.
	/// </summary>
	private bool hasFellDown = true;
	private Vector3 carPosOfFellDown;

	private bool isGameEnded;

	/// <summary>
	/// Stays -1 until OnGameEnd stores the finishing position.
	/// </summary>
	private int position = -1;

	void Awake ()
	{
		// Pause sets timeScale to 0 and some buttons reload the scene without restoring it, so it
		// is reset here.
		Time.timeScale = 1f;
		Application.targetFrameRate = 60;

		config = this.GetComponent<Configration> ();
		AudioListener.volume = config.GetGameVolume ();

		carDifficultyCtrl = this.GetComponent<CarDifficultyController> ();

		// These must be read before Start, because InitializeCars uses them for car choice, engine
		// value and drift colour.
		themeIndex = config.GetCurrTheme ();
		stageIndex = config.GetCurrStage ();
		carIndex = config.GetCurrCar ();
		
		// Hidden until HideStartCounterPanel runs after the countdown.
		overallPercentageCompleted.SetActive(false);
	}
	// Use this for initialization
	void Start ()
	{
		StopAllCoroutines ();

		Resources.UnloadUnusedAssets ();

		GoogleMobileAdsDemoScript.isGameInProgress = true;

		// car spawn	
		InitializeCars ();

		// Must run after InitializeCars, which assigns playerCarCtrl.
		gameStartPos = playerCarCtrl.body.position.x;

		this.Invoke ("StartCounter", 1);
		tutorialHandler.ShowTutorial();
	}

	/// <summary>
	/// Each call fades in one countdown element and plays its sound. Starting from the 1 s Invoke
	/// in Start, the calls run at 1, 2 and 3 s for indices 0, 1 and 2, and HideStartCounterPanel
	/// follows at 4 s.
	/// </summary>
	private void StartCounter ()
	{
		startCounterObsArr [startCounter].StartFadeAnimation (tk2dFadingAnimation.AnimationType.FadeIn);
		startCounterObsArr [startCounter].GetComponent<AudioSource> ().Play ();
			
		startCounter += 1;
		if (startCounter < 3)
			this.Invoke ("StartCounter", 1);
		else
			this.Invoke ("HideStartCounterPanel", 1);
	}

	/// <summary>
	/// Ends the countdown: starts the player car, lets opponents run and shows the percentage
	/// display.
	/// </summary>
	private void HideStartCounterPanel ()
	{
		MeParent.SetActive (false);
		overallPercentageCompleted.SetActive(true);
		playerCarCtrl.OnRaceStart ();
		MakeCarsRunnable (true);
		isPlayerCarRunnable = true;
		startCounterParent.GetComponent<AudioSource> ().Play ();
		startCounterParent.StartFadeAnimation (tk2dFadingAnimation.AnimationType.FadeOut);
	}

	private void MakeCarsRunnable (bool isOpponentCarRunnable)
	{
		foreach (GameObject oppoCar in listOpponentCars) {
			oppoCar.GetComponent<CarControllerOpponent> ().isOpponentCarRunnable = isOpponentCarRunnable;
		}
	}

	/// <summary>
	/// Four opponents take the slots 11.8, 21.8, 41.8 and 51.8 in draw order. The drawn index is
	/// removed before it is compared with the player's car, so if the player's car number is drawn,
	/// i -= 1 repeats that slot. This can happen at most once, so the loop always ends.
	/// </summary>
	private void InitializeCars ()
	{	
		CarControllerOpponent otherCarCtrl = null;
		GameObject tmpBodyGameObj = null;
		CarController tmpCarController = null;
		GameObject oppCar = null;
		int startingPosCount = 0;
		int randomIndex = 0;
		int carIndexFromList = 0;
		var randomGenerator = new System.Random ();
		for (int i = 1; i <= 4; i++) {
			randomIndex = randomGenerator.Next (0, listCarIndex.Count);
			carIndexFromList = listCarIndex [randomIndex];
			listCarIndex.RemoveAt (randomIndex);

			if (carIndex != carIndexFromList) {
				// Opponents and the player are built from the same prefab, "Car/Car" plus the car
				// number. Each side then destroys the components it does not use.
				oppCar = GameObject.Instantiate (Resources.Load ("Car/Car" + carIndexFromList) as GameObject) as GameObject;
				otherCarCtrl = oppCar.GetComponent<CarControllerOpponent> ();
				// The opponent's top tyre speed comes from the difficulty controller for the
				// current theme and stage.
				otherCarCtrl.tyreMaxRotSpeed = carDifficultyCtrl.GetCurrentCarEngineValue (themeIndex, stageIndex);

				otherCarCtrl.hingeBack.gameObject.AddComponent<CollisionHandler> ();
				otherCarCtrl.hingeBack.gameObject.layer = 9;

				otherCarCtrl.hingeFront.gameObject.AddComponent<CollisionHandler> ();
				otherCarCtrl.hingeFront.gameObject.layer = 9;

				oppCar.tag = "OpponentCar";

				//opponent car            
				oppCar.layer = 9;
				oppCar.transform.parent = this.transform.FindChild ("GamePanel").transform;
				tmpBodyGameObj = oppCar.transform.FindChild ("Body").gameObject;
				tmpBodyGameObj.layer = 13;
				tmpBodyGameObj.AddComponent<OpponentOnRenderer> ();
				oppCar.name = "Car" + i;
				oppCar.transform.localScale = new Vector3 (1, 1, 1);
				oppCar.transform.localPosition = new Vector3 (listCarStartingPos [startingPosCount], yPos, 0);
				// Opponents are driven by CarControllerOpponent, so the player-side CarController
				// and its nos objects are removed.
				tmpCarController = oppCar.GetComponent<CarController> ();
				foreach (GameObject nosObj in tmpCarController.nosGameObjArr)
					Destroy (nosObj);
				Destroy (tmpCarController);
				listOpponentCars.Add (oppCar);
				startingPosCount += 1;
			} else {
				i -= 1;
			}
		}
		

		//player
		GameObject playerCar = GameObject.Instantiate (Resources.Load ("Car/Car" + carIndex) as GameObject) as GameObject;
		playerCarCtrl = playerCar.GetComponent<CarController> ();
		playerCar.name = "PlayerCar";
		playerCar.tag = "Player";

		playerCar.layer = 8;
		playerCar.transform.parent = this.transform.FindChild ("GamePanel").transform;
		GameObject playerCarBody = playerCar.transform.FindChild ("Body").gameObject;
		// MeParent is attached 2.3 units above the player body so it moves with the car.
		MeParent.transform.parent = playerCarBody.transform;
		MeParent.transform.localPosition = new Vector3 (0, 2.3F, 0F);


		// Player Setup
		playerCarBody.GetComponent<tk2dSprite>().SortingOrder = 300;
		// Both player tyres get a PlayerTyreCollisionHandler that holds the body's Rigidbody2D.
		playerCarCtrl.hingeFront.gameObject.AddComponent<PlayerTyreCollisionHandler> ().carRigidBody = playerCarBody.GetComponent<Rigidbody2D> ();
		playerCarCtrl.hingeFront.gameObject.tag = "Player";
		playerCarCtrl.hingeFront.gameObject.layer = 8;
		playerCarCtrl.hingeBack.gameObject.AddComponent<PlayerTyreCollisionHandler> ().carRigidBody = playerCarBody.GetComponent<Rigidbody2D> ();
		playerCarCtrl.hingeBack.gameObject.tag = "Player";
		playerCarCtrl.hingeBack.gameObject.layer = 8;
		
		// Indexed by themeIndex - 1, so theme 1 uses element 0. The array needs one colour per
		// theme.
		playerCarCtrl.tyreBurnoutPS.startColor = this.carDriftColor1 [themeIndex - 1];

		playerCarCtrl.hingeFront.GetComponent<tk2dSprite>().SortingOrder = 301;
		playerCarCtrl.hingeBack.GetComponent<tk2dSprite>().SortingOrder = 301;

		playerCarBody.tag = "Player";
		playerCarBody.layer = 11;

		// The camera controller is added at runtime. Update calls its OnUpdate each frame, and it
		// needs the references set just below.
		this.gameObject.AddComponent<MainCameraController> ().playerCamera = UnityEngine.Camera.main;
		mainCamCtrl = this.gameObject.GetComponent<MainCameraController> ();
		mainCamCtrl.playerCarCtrl = playerCarCtrl;
		mainCamCtrl.backTyreCollisionHandler = playerCarCtrl.hingeBack.GetComponent<PlayerTyreCollisionHandler> ();
		mainCamCtrl.playerCarTrans = playerCarBody.transform;
		mainCamCtrl.carRigidbody = playerCarBody.GetComponent<Rigidbody2D> ();
		playerCarBody.AddComponent<StuntHandler> ().carController = playerCar.GetComponent<CarController> ();
		playerCarBody.AddComponent<CollisionOfGameObjs> ();

		playerCar.transform.localScale = new Vector3 (1, 1, 1);
		playerCar.transform.localPosition = new Vector3 (playerPos, yPos, 0);
		listCarStartingPos.RemoveAt (3);
		// The player keeps CarController, so the opponent and AI components are removed.
		Destroy (playerCar.GetComponent<CarControllerOpponent> ());
		Destroy (playerCar.GetComponent<AICar> ());
		// Each opponent gets the player's controller. CarAjustBackAfterFellDown assigns it again
		// after a respawn.
		foreach (GameObject go in listOpponentCars) {
			go.GetComponent<CarControllerOpponent> ().playerCarController = playerCar.GetComponent<CarController> ();
		}
	}

	// Update is called once per frame
	private void Update ()
	{
		// The first Escape pauses and shows the pause popup. A second Escape while paused restores
		// time and goes to the main menu.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (!isPaused) {
				GoogleMobileAdsDemoScript.isGameInProgress = false;
				Time.timeScale = 0f;
				isPaused = true;
				gamePausepopup.SetActive (true);
			}
			else {
				Time.timeScale = 1f;
				isPaused = false;
                StartCoroutine(ChangeLevelAfterFrame());
				Application.LoadLevel ("MainMenuScene");
			}
		}
		// Ties the physics step to the last frame's duration, so physics runs one step per
		// rendered frame.
		Time.fixedDeltaTime = Time.deltaTime;

		// After the game ends the HUD stops updating, so the final values stay on screen.
		if (!isGameEnded) {
			txtCurrCarPos.text = string.Empty + playerCarCtrl.GetPosition ();
			txtFlipCount.text = string.Empty + playerCarCtrl.statflipCount;
			txtNosCount.text = string.Empty + playerCarCtrl.GetAppliedNosCount ();
			UpdatePerentageCompleted ();
		}
		if (mainCamCtrl != null)
			mainCamCtrl.OnUpdate ();
	}

	/// <summary>
	/// Example: start x 31.8, end 1031.8, car at 531.8 gives 500 / 1000 * 100 = 50, shown as "50%".
	/// A car behind the start is clamped to 0%. Once the car passes gameEndPos, the text is no
	/// longer updated.
	/// </summary>
	private void UpdatePerentageCompleted ()
	{
		if (gameEndPos != 0) {
			if (playerCarCtrl.body.position.x < gameEndPos) {
				float currDistanceToEnd = playerCarCtrl.body.position.x - gameStartPos;
				if (currDistanceToEnd < 0)
					currDistanceToEnd = 0;
				percentageCompleted = System.Convert.ToInt32 (currDistanceToEnd / (gameEndPos - gameStartPos) * 100);
				txtPercentageCompleted.text = percentageCompleted + "%";
			}
		}
	}

	/// <summary>
	/// When the app resumes (pause false) and the game is not already paused, it pauses with the
	/// popup. If the race has ended, time is restored and the popup hidden, but isPaused stays
	/// true, so a later Escape goes straight to the main menu.
	/// </summary>
	public void OnApplicationPause (bool pause)
	{
		if (pause) {
			if (isGameEnded) {
				Time.timeScale = 1f;
			}
		}
		else {
			if (!isPaused) {
				GoogleMobileAdsDemoScript.isGameInProgress = false;
				Time.timeScale = 0f;
				isPaused = true;
				if (!isGameEnded)
					gamePausepopup.SetActive (true);
				else {
					Time.timeScale = 1f;
					gamePausepopup.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Routes by GameObject name, so button names in the scene must match these strings exactly.
	/// </summary>
	public override void OnClick (GameObject touchedGameObj)
	{
		switch (touchedGameObj.name) {
		case "Restart":
			{
				SceneManager.LoadScene ("MainMenuScene");
				break;
			}
		case "RestartCurrentLevel":
			{
				
				Application.LoadLevel (Application.loadedLevelName);
				break;
			}

		case "PauseButton":
			{
				if (!isPaused) {
					GoogleMobileAdsDemoScript.isGameInProgress = false;
					Time.timeScale = 0f;
					isPaused = true;
					gamePausepopup.SetActive (true);
				}
				break;
			}
		case "NextLevel":
			{
				// Advances only if the theme has a next stage. On the last stage the click does
				// nothing.
				if (config.GetStageMaxIndex(themeIndex) >= stageIndex + 1) {
					config.SetCurrStage(stageIndex + 1);
					Application.LoadLevel (Application.loadedLevelName);
				}
				break;
			}
		case "NosButton":
			{
				OnNosButton ();
				break;
			}	
		case "RestartButton":
			{
				Application.LoadLevel (Application.loadedLevelName);
				break;
			}	
		case "ResumeButton":
			{
				GoogleMobileAdsDemoScript.isGameInProgress = true;
				Time.timeScale = 1f;
				isPaused = false;
				gamePausepopup.SetActive (false);
				break;
			}	
		case "MainMenuButton":
			{
				GoogleMobileAdsDemoScript.isGameInProgress = false;
				Time.timeScale = 1f;
				isPaused = false;
                // Leaves through ChangeLevelAfterFrame, so the main menu loads one frame later.
                StartCoroutine(ChangeLevelAfterFrame());
				break;
			}	
		case "HideCar":
			{
				GameObject.Find ("PlayerCar").SetActive (false);
				
				break;
			}	
		case "OkPopupButton":
			{
				Time.timeScale = 1f;
				isPaused = false;
				messagePopupHandler.HidePopup ();
				break;
			}
		}
	}
    /// <summary>
    /// yield return null waits one frame before loading the main menu.
    /// </summary>
    IEnumerator ChangeLevelAfterFrame()
    {
        yield return null;
        Application.LoadLevel("MainMenuScene");
    }
	/// <summary>
	/// A running nos coroutine is stopped before a new one starts, so repeated presses restart the
	/// boost instead of stacking. The coroutine runs on this handler, so it must also be stopped
	/// here.
	/// </summary>
	private void OnNosButton ()
	{
		if (playerCarCtrl.nosCoroutine != null)
			StopCoroutine (playerCarCtrl.nosCoroutine);
		playerCarCtrl.nosCoroutine = playerCarCtrl.ApplyNosToCar ();
		StartCoroutine (playerCarCtrl.nosCoroutine);
	}

	/// <summary>
	/// Presses start accelerating or braking, and OnTouchLeave releases them.
	/// </summary>
	public override void OnTouchEnter (PointerEventData eventData, GameObject touchedGameObj)
	{
		switch (touchedGameObj.name) {
		case "Accel":
			{
				playerCarCtrl.OnAccel ();  

				break;
			}
		case "Brake":
			{
				playerCarCtrl.OnBrake ();
				break;
			}

		case "RestartBtn":
			{
				Application.LoadLevel (Application.loadedLevelName);
				break;
			}
		}
	}

	public override void OnTouchLeave (PointerEventData eventData, GameObject touchedGameObj)
	{
		switch (touchedGameObj.name) {
		case "Accel":
			{
				playerCarCtrl.OnLeaveAccel ();
				break;
			}
		case "Brake":
			{
				playerCarCtrl.OnLeaveBrake ();
				break;
			}
		}
	}

	/// <summary>
	/// The hasFellDown guard ignores repeated calls until the respawn has run. The body is stopped,
	/// moved 1000 units down and made kinematic, which takes it out of play. The camera stops
	/// following, nos and flips are cleared, and the respawn is scheduled for 2 s later.
	/// </summary>
	public void OnCarFellDown ()
	{
		if (hasFellDown) {
			var readyForRespawnParticle = GameObject.Instantiate (this.carCrashParticle) as GameObject;
			readyForRespawnParticle.SetActive (true);
			hasFellDown = false;
			carPosOfFellDown = playerCarCtrl.body.transform.localPosition;
			readyForRespawnParticle.transform.position = new Vector3 (playerCarCtrl.body.position.x, playerCarCtrl.body.position.y, -10.0F);
			readyForRespawnParticle.GetComponent<AudioSource> ().Play ();
			isPlayerCarRunnable = false;
			playerCarCtrl.bodyRigidBody.angularVelocity = 0.0F;
			playerCarCtrl.bodyRigidBody.velocity = new Vector2 (0.0F, 0.0F);
			playerCarCtrl.bodyRigidBody.angularVelocity = 0.0F;
			canFollowCamera = false;
			playerCarCtrl.body.transform.position = new Vector3 (carPosOfFellDown.x, carPosOfFellDown.y - 1000F, carPosOfFellDown.z);
			playerCarCtrl.bodyRigidBody.isKinematic = true;
			playerCarCtrl.ResetSound ();
			playerCarCtrl.MakeNosEmpty ();
			playerCarCtrl.OnCarFellDown ();
			playerCarCtrl.bodyRigidBody.GetComponent<StuntHandler> ().ResetFlips ();
			this.Invoke ("CarAjustBackAfterFellDown", 2.0F);
		}
	}

	/// <summary>
	/// Runs only while a fall is pending. It restores both flags, places the body 25 units above
	/// the fall point and upright, and makes it dynamic again.
	/// </summary>
	public void CarAjustBackAfterFellDown ()
	{
		if (!isPlayerCarRunnable && !hasFellDown) {
			playerCarCtrl.bodyRigidBody.GetComponent<StuntHandler> ().ResetFlips ();
			isPlayerCarRunnable = true;
			hasFellDown = true;

			GameObject playerCar = playerCarCtrl.gameObject;
			playerCar.name = "PlayerCar";
			playerCarCtrl.body.transform.localPosition = new Vector3 (carPosOfFellDown.x, carPosOfFellDown.y + 25F, carPosOfFellDown.z);
			playerCarCtrl.body.transform.localEulerAngles = new Vector3 (0, 0, 0);
			playerCarCtrl.bodyRigidBody.isKinematic = false;
			// Takes the controller and camera references again from the same objects, then gives
			// the refreshed controller to every opponent.
			playerCarCtrl = playerCar.GetComponent<CarController> ();
			MainCameraController mainCamCtrl = this.GetComponent<MainCameraController> ();
			mainCamCtrl.carRigidbody = playerCarCtrl.body.GetComponent<Rigidbody2D> ();

			playerCarCtrl.bodyRigidBody.angularVelocity = 0.0F;

			mainCamCtrl.playerCamera = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();
			canFollowCamera = true;
			foreach (GameObject go in listOpponentCars) {
				go.GetComponent<CarControllerOpponent> ().playerCarController = playerCarCtrl;
			}
		}
	}

	/// <summary>
	/// The guard makes this run once. The finishing position is taken now, and the game-over popup
	/// appears 2 s later.
	/// </summary>
	public void OnGameEnd ()
	{
		if (!isGameEnded) {
			playerCarCtrl.OnRaceFinish ();
			isPlayerCarRunnable = false;
			position = playerCarCtrl.GetPosition ();
			GoogleMobileAdsDemoScript.isGameInProgress = false;
			this.Invoke ("EnableGameOverPopup", 2.0F);
			isGameEnded = true;
		}
	}

	public void OnPlayerCarFreez ()
	{
		playerCarCtrl.OnCarFreez ();
	}

	public void OnOpponentGameEnd (GameObject opponentCar)
	{
		CarControllerOpponent opponentCarCtrl = opponentCar.GetComponent<CarControllerOpponent> ();
		opponentCarCtrl.isOpponentCarRunnable = false;
	}

	public void OnFreezOpponent (GameObject opponentCar)
	{
		CarControllerOpponent opponentCarCtrl = opponentCar.GetComponent<CarControllerOpponent> ();
		opponentCarCtrl.OnFreezCar ();	
	}

	/// <summary>
	/// Shows an ad, then the stats popup with the position stored by OnGameEnd.
	/// </summary>
	private void EnableGameOverPopup ()
	{
		admobHandler.ShowAds ();
		this.gameStatsHandler.ShowPopup (carDifficultyCtrl, position);
	}

	/// <summary>
	/// The flip count sets the nos thrust and is shown in the "Text" child. Stopping before playing
	/// restarts the animation from its beginning when flips come quickly.
	/// </summary>
	public void OnForwardFlip (int flipCount, float xVelocity, bool flipDir)
	{
		forwardFlipAnimParent.gameObject.SetActive (true);
		playerCarCtrl.AssignNosThrustValue (flipCount);

		GameObject flipObj = forwardFlipAnimParent.gameObject;
		tk2dFadingAnimation flipDoubleFadAnim = flipObj.GetComponent<tk2dFadingAnimation> ();

		tk2dTextMesh numTxt = forwardFlipAnimParent.FindChild ("Text").GetComponent<tk2dTextMesh> ();				
		numTxt.text = flipCount.ToString ();
		// Commit applies the new text to the mesh.
		numTxt.Commit ();

		flipDoubleFadAnim.GetComponent<Animation> ().Stop ();
		flipDoubleFadAnim.GetComponent<Animation> ().Play ();
		flipDoubleFadAnim.StartFadeAnimation (tk2dFadingAnimation.AnimationType.FadeInOut);


		playerCarCtrl.OnFlip(flipCount);
	}

	/// <summary>
	/// Shows a popup with only an OK button. The "OkPopupButton" click restores time and hides it.
	/// </summary>
	public void ShowPopup(string heading, string body)
	{
		messagePopupHandler.ShowPopupOnlyOkBtn (heading, body);
	}
}
