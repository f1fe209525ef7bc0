/*
 * Runs a computer-driven opponent car on 2D physics that retunes its top wheel speed against the
 * player's car every frame. Start caches joints, wheel handlers and scene objects found by name,
 * reads the difficulty level and rolls random thresholds from the per-difficulty tables. While the
 * car may run and the game is not paused, LateUpdate pushes it onto the ground, works out an
 * engine volume factor from the x gap to the player and picks a new tyreMaxRotSpeed. OnAccel reads
 * that speed and passes it to both wheel handlers, so speed changes take effect on the next accel
 * call. A nitro coroutine drains NosSlider from 1 to 0, pushing the body forward on each frame.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CarControllerOpponent : MonoBehaviour {
	public Transform transCenterOfMass;
	public float springCompressionRatio = 1;
	public Slider NosSlider;
	public Transform hingeFront;
	public Transform hingeBack;
	public Transform body;

	private WheelJoint2D frontWJoint;
	private WheelJoint2D backWJoint;
	public float tyreMaxRotSpeed = 2000;
	/// <summary>
	/// Base top speed that the boosts in IncreaseSpeedWhenLeftBehind fall back to.
	/// </summary>
	private float tyreMaxOrignalSpeed;
	private float carMaxAngularVelocity = 100;
	private float carAngularTorque = 100;
	private float[] nosThrustArr = {250, 400, 500, 600};
	/// <summary>
	/// Amount drained from NosSlider per frame during nitro; at 0.005 a full bar lasts 200 frames.
	/// </summary>
	private float nosDecValue= 0.005f; 
	private bool isTorqueAllowed;
	private int currInput;
	private float forwardThrust = 4000;
	private float downThrust = 200;
	private CollisionHandler frontTyreHandler;
	private CollisionHandler backTyreHandler;
	private bool canTyreSpin = true;
	bool isAccelPressed = false;
	bool isBrakePressed = false;
	public int carIndex = 1;
	private Rigidbody2D bodyRigidBody;
	public AudioSource raiseSound;
	public CarController playerCarController;
	private GamePlaySceneHandler gameplaySceneHandler;
	public bool isOpponentCarRunnable;
	private BaseSceneHandler baseSceneHandler;

	/// <summary>
	/// Each table holds one entry per difficulty level, indexed by difficultyIndex, so the level
	/// must be 0 to 3; entries are min and max bounds for random rolls.
	/// </summary>
	private List<float> minDistanceLeftBehindThreshold = new List<float>() {150, 100, 50, 75};
	private List<float> maxDistanceLeftBehindThreshold = new List<float>() {200, 200, 100, 150};
	private List<float> minDistanceInFrontThreshold = new List<float>() {0, 50, 100, 250};
	private List<float> maxDistanceInFrontThreshold = new List<float>() {100, 100, 200, 450};
	private List<float> minIncreaseInSpeed = new List<float>() {300, 400, 700, 400};
	private List<float> maxIncreaseInSpeed = new List<float>() {400, 600, 850, 500};
	private List<float> minOvertakeSpeed = new List<float>() {20, 250, 100, 100};
	private List<float> maxOvertakeSpeed = new List<float>() {50, 400, 200, 250};
	private List<float> minIncreaseInSpeedIfNosDessipating = new List<float>() {500, 2500, 1000, 400};
	private List<float> maxIncreaseInSpeedIfNosDessipating = new List<float>() {600, 4000, 1100, 500};
	private List<float> maxStagePercentageOfCarToOvertake = new List<float>() {70, 80, 95, 100};
	private float distanceLeftBehindThreshold;
	private float distanceInFrontThreshold;
	private float currIncreaseInSpeed;
	private float currOvertakeSpeed;
	private float overtakeSpeed;
	private float maxStagePercentage;
	private float currIncreaseInSpeedIfNosDess;
	private int difficultyIndex;
	private float xDistanceFromPlayer;
	private float distanceFromPlayer;
	/// <summary>
	/// Engine volume factor from 0 (far) to maxVolumeMultiplier (near), set by LateUpdate.
	/// </summary>
	private float volumeMultiplier;
	private float minVolumeMultiplier;
	private float maxVolumeMultiplier = 0.5f;
	/// <summary>
	/// Set to 1 while ReduceSoundOfCarOnAccel is fading the sound, which stops
	/// UpdateSoundFreqOnAccel from raising it at the same time.
	/// </summary>
	private int runningCarReduceThread;
	private float soundIncRate = 0.1f;
	private float pitchRate = 0.01f;
	private float pitchDecRate = 0.02f;
	private float minSound = 0.1f;
	private float maxSound = 0.7f;
	private float minPitch = 0;
	private float maxPitch = 0.8f;
	private float maxSoundDiminishDistance = 40;
	private float minSoundDiminishDistance = 25;
	private float tyreBoostSpeed;
	private float tyreNosBoostSpeed;
	/// <summary>
	/// True once the opponent has been boosted for falling behind; only then may the overtake
	/// branch cap its speed.
	/// </summary>
	private bool hasStartedIncreasingSpeed;
	public IEnumerator nosCoroutine;


	public bool IsFrontTyreTouchingGround {
		get {
			return frontTyreHandler.isTouching;
		}
	}

	public bool IsBackTyreTouchingGround {
		get {
			return backTyreHandler.isTouching;
		}
	}
	void Start () {
		bodyRigidBody = body.GetComponent<Rigidbody2D>();
		// The first WheelJoint2D on the body is taken as the front wheel and the second as the
		// back, so component order on the body matters.
		frontWJoint = body.GetComponents<WheelJoint2D>() [0];
		backWJoint = body.GetComponents<WheelJoint2D>() [1];
		baseSceneHandler = GameObject.Find("SceneRoot").GetComponent<BaseSceneHandler>();
		body.FindChild("TyreBurnoutSmoke").gameObject.SetActive(false);
		frontTyreHandler = hingeFront.GetComponent<CollisionHandler> ();
		backTyreHandler = hingeBack.GetComponent<CollisionHandler> ();
		SetCenterOfMass ();
		playerCarController = GameObject.Find ("PlayerCar").GetComponent<CarController> ();
		gameplaySceneHandler = GameObject.Find ("SceneRoot").GetComponent<GamePlaySceneHandler> ();
		raiseSound.Play ();
		tyreMaxOrignalSpeed = tyreMaxRotSpeed;
		// Must come before the roll below, which indexes the tables with this level.
		difficultyIndex = GameObject.Find ("SceneRoot").GetComponent<Configration> ().GetGameDifficultyLevel ();
		CalculateRandomMinAndMaxDistanceLeftBehind ();
	}

	void CalculateRandomMinAndMaxDistanceLeftBehind() {
		System.Random rand = new System.Random ();
		// Next excludes its upper bound, e.g. at difficulty 1 this threshold is a whole number
		// from 100 to 199.
		distanceLeftBehindThreshold = rand.Next (Convert.ToInt32 (minDistanceLeftBehindThreshold [difficultyIndex]), Convert.ToInt32 (maxDistanceLeftBehindThreshold [difficultyIndex]));

		distanceInFrontThreshold = rand.Next (Convert.ToInt32 (minDistanceInFrontThreshold [difficultyIndex]), Convert.ToInt32 (maxDistanceInFrontThreshold [difficultyIndex]));

		currIncreaseInSpeed = rand.Next (Convert.ToInt32 (minIncreaseInSpeed [difficultyIndex]), Convert.ToInt32 (maxIncreaseInSpeed [difficultyIndex]));

		currOvertakeSpeed = rand.Next (Convert.ToInt32 (minOvertakeSpeed [difficultyIndex]), Convert.ToInt32 (maxOvertakeSpeed [difficultyIndex]));

		currIncreaseInSpeedIfNosDess = rand.Next (Convert.ToInt32 (minIncreaseInSpeedIfNosDessipating [difficultyIndex]), Convert.ToInt32 (maxIncreaseInSpeedIfNosDessipating [difficultyIndex]));
		// Percentage of the race after which the opponent stops being boosted.
		maxStagePercentage = maxStagePercentageOfCarToOvertake [difficultyIndex];
	}

	void SetCenterOfMass() {
		Vector3 _centerOfMass = body.InverseTransformPoint(transCenterOfMass.position);
		// Rigidbody2D takes a Vector2, so the z part of the offset is dropped.
		body.GetComponent<Rigidbody2D>().centerOfMass = _centerOfMass;
	}

	/// <summary>
	/// Uses the wheel handlers and joints cached in Start, so it must run after Start; it also
	/// resets the base speed so later boosts build on the upgraded value.
	/// </summary>
	public void ApplyConfiguration() {
		Configration _config = GameObject.Find ("SceneRoot").GetComponent<Configration> ();
		tyreMaxRotSpeed = _config.GetValue (carIndex, Configration.UpgradeType.Engine, _config.GetCartUpgradeIndex (carIndex, Configration.UpgradeType.Engine));
		tyreMaxOrignalSpeed = tyreMaxRotSpeed;
		// Writes to the shared physics material, so every collider using that material gets this
		// friction.
		frontTyreHandler.GetComponent<CircleCollider2D>().sharedMaterial.friction = _config.GetValue (carIndex, Configration.UpgradeType.Tyre, _config.GetCartUpgradeIndex (carIndex, Configration.UpgradeType.Tyre));
		backTyreHandler.GetComponent<CircleCollider2D>().sharedMaterial.friction = _config.GetValue (carIndex, Configration.UpgradeType.Tyre, _config.GetCartUpgradeIndex (carIndex, Configration.UpgradeType.Tyre));
		// JointSuspension2D is a struct, so it is copied, changed and assigned back for the change
		// to reach the joint.
		JointSuspension2D _frontSuspension = frontWJoint.suspension;
		_frontSuspension.dampingRatio = _config.GetValue (carIndex, Configration.UpgradeType.Shawks, _config.GetCartUpgradeIndex (carIndex, Configration.UpgradeType.Shawks));
		frontWJoint.suspension = _frontSuspension;
		JointSuspension2D _backSuspension = backWJoint.suspension;
		_backSuspension.dampingRatio = _config.GetValue (carIndex, Configration.UpgradeType.Shawks, _config.GetCartUpgradeIndex (carIndex, Configration.UpgradeType.Shawks));
		backWJoint.suspension = _backSuspension;
		body.GetComponent<Rigidbody2D>().angularVelocity = _config.GetValue (carIndex, Configration.UpgradeType.Flips, _config.GetCartUpgradeIndex (carIndex, Configration.UpgradeType.Flips));
		nosDecValue = _config.GetValue (carIndex, Configration.UpgradeType.Nitro, _config.GetCartUpgradeIndex (carIndex, Configration.UpgradeType.Nitro));
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (isOpponentCarRunnable && !baseSceneHandler.isPaused) {
			AddDownForce ();
			// Gap minus 25, e.g. opponent at x 135 and player at x 100 gives 35 - 25 = 10.
			xDistanceFromPlayer = Mathf.Abs (Mathf.Abs (body.transform.position.x) - Mathf.Abs (playerCarController.body.transform.position.x)) - minSoundDiminishDistance;
			// With the gap of 10, 10 / 40 = 0.25; any gap from 45 up clamps to 0.5 and any gap
			// under 25 to 0.
			volumeMultiplier = Mathf.Clamp (xDistanceFromPlayer / maxSoundDiminishDistance, minVolumeMultiplier, maxVolumeMultiplier);
			// Inverted so near is loud: gap 10 gives 0.5 - 0.25 = 0.25, and a gap of 45 or more
			// gives 0, i.e. silence.
			volumeMultiplier = maxVolumeMultiplier - volumeMultiplier;
			IncreaseSpeedWhenLeftBehind ();
		}
		// Caps the falling speed at 120 on every frame, even while paused or not runnable.
		if (bodyRigidBody.velocity.y <= -120)
			bodyRigidBody.velocity = new Vector2(bodyRigidBody.velocity.x, -120);
	}

	IEnumerator ReduceSoundOfCarOnAccel() {
		// Each frame drops volume by 0.1 (clamped to 0.1 to 0.7, then scaled by volumeMultiplier)
		// and pitch by 0.02 until both reach their minimums.
		while (raiseSound.volume > minSound || raiseSound.pitch > minPitch ) {
			yield return new WaitForEndOfFrame ();
			raiseSound.volume = Mathf.Clamp (raiseSound.volume - soundIncRate, minSound, maxSound) * volumeMultiplier;
			raiseSound.pitch = Mathf.Clamp (raiseSound.pitch - pitchDecRate, minPitch, maxPitch);
			runningCarReduceThread = 1;
		}
		runningCarReduceThread = 0;
	}

	void UpdateSoundFreqOnAccel() {
		Rigidbody2D _wheelRigidBody = backTyreHandler.GetComponent<Rigidbody2D> ();
		// Skipped while the fade coroutine runs, and also while the back wheel is not turning.
		if (runningCarReduceThread == 0 && _wheelRigidBody.angularVelocity != 0) {
			raiseSound.volume = Mathf.Clamp (raiseSound.volume + soundIncRate, minSound, maxSound) * volumeMultiplier;
			// Pitch moves 1% per call toward the wheel spin divided by 2000, e.g. 1000 degrees per
			// second aims at 0.5, then it is clamped to at most 0.8.
			raiseSound.pitch = Mathf.Lerp (raiseSound.pitch, Mathf.Abs (_wheelRigidBody.angularVelocity) / 2000, 0.01f);
			raiseSound.pitch = Mathf.Clamp (raiseSound.pitch, minPitch, maxPitch);
		}
	}

	void IncreaseSpeedWhenLeftBehind() {
		// Speed used when the opponent falls behind, e.g. base 2000 plus a rolled 350 gives 2350.
		tyreBoostSpeed = tyreMaxOrignalSpeed + currIncreaseInSpeed;
		// Positive when the opponent is ahead of the player and negative when behind.
		distanceFromPlayer = body.transform.position.x - playerCarController.body.transform.position.x;
		// The first branch that matches wins. Here an already boosted opponent that has come
		// within 40 behind to distanceLeftBehindThreshold ahead is held just above the player's
		// top speed, until the race passes maxStagePercentage.
		if (tyreMaxRotSpeed > playerCarController.TyreMaxRotation && hasStartedIncreasingSpeed && distanceFromPlayer > -40 && distanceFromPlayer < distanceLeftBehindThreshold && gameplaySceneHandler.percentageCompleted < maxStagePercentage) {
			tyreMaxRotSpeed = playerCarController.TyreMaxRotation + currOvertakeSpeed;
		} else if (playerCarController.isNosDessipating && distanceFromPlayer < -distanceLeftBehindThreshold && tyreMaxRotSpeed <= tyreBoostSpeed && gameplaySceneHandler.percentageCompleted < 80) {
			tyreNosBoostSpeed = playerCarController.TyreMaxRotation + currIncreaseInSpeedIfNosDess;
			tyreMaxRotSpeed = tyreNosBoostSpeed;
			hasStartedIncreasingSpeed = true;
		} else if (!playerCarController.isNosDessipating && tyreMaxRotSpeed == tyreNosBoostSpeed) {
			tyreMaxRotSpeed = tyreMaxOrignalSpeed;
		} else if (distanceFromPlayer < -distanceLeftBehindThreshold && tyreMaxRotSpeed <= tyreBoostSpeed && gameplaySceneHandler.percentageCompleted < maxStagePercentage) {
			tyreMaxRotSpeed = tyreBoostSpeed;
			hasStartedIncreasingSpeed = true;
		} else if (gameplaySceneHandler.percentageCompleted > maxStagePercentage) {
			tyreMaxRotSpeed = tyreMaxOrignalSpeed;
		} else if (distanceFromPlayer > distanceInFrontThreshold) {
			tyreMaxRotSpeed = tyreMaxOrignalSpeed;
			CalculateRandomMinAndMaxDistanceLeftBehind ();
			hasStartedIncreasingSpeed = false;
		}
	}

	//	Input:: TAP
	public void OnAccel(){
		UpdateSoundFreqOnAccel ();
		// At the start of a press the engine sound restarts from minimum pitch and volume.
		if (isAccelPressed == false) {
			raiseSound.pitch = minPitch;
			raiseSound.volume = minSound;
		}
		isAccelPressed = true;
		// Only on the first call of a press, when currInput is not yet 1.
		if (currInput != 1) {
			backTyreHandler.SetTimeBeforeMoving (0.5f);
		}
		if (body.GetComponent<Rigidbody2D> ().velocity.x < 0) {
			OnTyreJam ();
		}
		if (canTyreSpin) {
			// The speed is negated, so a positive tyreMaxRotSpeed is passed to the wheel handlers
			// as a negative value.
			OnMotor (frontWJoint, -tyreMaxRotSpeed, frontTyreHandler.GetTyreCurrentTorque());
		}
		currInput = 1;
	}

	public void OnBrake() {
		isBrakePressed = true;
		if (currInput != -1) {
			frontTyreHandler.SetTimeBeforeMoving (0.5f);
		}
		if (body.GetComponent<Rigidbody2D> ().velocity.x > 0) {
			OnTyreJam ();
		}
		currInput = -1;
	}
	//	OnTouch Detected
	public void OnLeaveAccel() {
		frontTyreHandler.JamTyre (false);
		backTyreHandler.JamTyre (false);
		frontTyreHandler.Reset ();
		backTyreHandler.Reset ();
		isAccelPressed = false;
		// If brake is still held, input falls back to braking; both joint motors are switched off
		// either way.
		currInput = isBrakePressed ? -1 : 0;
		{
			OnMotorLeave (frontWJoint);
			OnMotorLeave (backWJoint);
		}
	}
	//	OnTouch Detected
	public void OnLeaveBrake() {
		frontTyreHandler.JamTyre (false);
		backTyreHandler.JamTyre (false);
		frontTyreHandler.Reset ();
		backTyreHandler.Reset ();
		isBrakePressed = false;
		currInput = isAccelPressed ? 1 : 0;
		{
			OnMotorLeave (frontWJoint);
			OnMotorLeave (backWJoint);
		}
	}

	void SetCarAngularVelocity(float torque, float maxAngularVel) {
		// Acts only while both wheels are off the ground: it sets the spin directly, then adds
		// torque on top.
		if (!IsFrontTyreTouchingGround && !IsBackTyreTouchingGround) {
			body.GetComponent<Rigidbody2D>().angularVelocity = maxAngularVel;
			body.GetComponent<Rigidbody2D>().AddTorque(torque);
		}
	}

	void OnMotor(WheelJoint2D wheelJoint, float tyreMaxSpeed, float torque) {
		// Both wheels are driven through their handlers with the given speed and a fixed torque of
		// -400.
		frontTyreHandler.OnAccelOpponent (tyreMaxSpeed, -400);
		backTyreHandler.OnAccelOpponent (tyreMaxSpeed, -400);
	}

	void OnMotorLeave(WheelJoint2D wheelJoin) {
		// Turning the motor off lets the wheel roll freely.
		wheelJoin.useMotor = false;
	}

	public void OnFreezCar() {
		// Stops the body and locks both wheels' rotation, which holds the car still.
		bodyRigidBody.velocity = new Vector2 (0, 0);
		hingeBack.GetComponent<Rigidbody2D> ().freezeRotation = true;
		hingeFront.GetComponent<Rigidbody2D> ().freezeRotation = true;
	}

	public void OnTyreJam() {
		// Rolling at 4 or more against the pedal with both wheels down jams them; otherwise they spin.
		canTyreSpin = !(IsFrontTyreTouchingGround && IsBackTyreTouchingGround && Mathf.Abs (bodyRigidBody.velocity.x) >= 4);
		frontTyreHandler.JamTyre (!canTyreSpin);
		backTyreHandler.JamTyre (!canTyreSpin);
	}

	/// <summary>
	/// The index is 1-based: 1 to 4 map to nosThrustArr entries 0 to 3.
	/// </summary>
	public IEnumerator AssignNosThrustValue(int index) {
		NosSlider.value = 1;
		forwardThrust = nosThrustArr[index-1];
		while(NosSlider.value != 0) {
			yield return new WaitForEndOfFrame();
			// Drains by nosDecValue and stops at exactly 0, which ends the loop; each pass pushes
			// the car with AddNos.
			NosSlider.value = NosSlider.value - nosDecValue > 0f ? NosSlider.value - nosDecValue  : 0f;
			AddNos();
		}
	}

	void AddDownForce() {
		if (IsFrontTyreTouchingGround || IsBackTyreTouchingGround) {
			if (currInput == 1 || currInput == -1) {
				// Rotated 90 degrees down from the body's z angle, e.g. 0 gives a relative force
				// of (0, -200), toward the body's local down.
				double angle = ((body.transform.localEulerAngles.z - 90) * Mathf.PI) / 180;
				Vector3 force = new Vector2(Mathf.Cos((float)angle) * downThrust, Mathf.Sin((float)angle) * downThrust); 
				body.GetComponent<Rigidbody2D>().AddRelativeForce(force);
			}
		}
	}

	/// <summary>
	/// 	Applies NOS Force on car according to the Angle of the Car and in the direction of its forward movement
	/// </summary>
	void AddNos() {
		if (IsFrontTyreTouchingGround || IsBackTyreTouchingGround) {
			double angle = ((body.transform.localEulerAngles.z)*Mathf.PI) / 180;
			// Force follows the body's heading, e.g. z 0 gives (forwardThrust, 0) and z 90 gives
			// (0, forwardThrust); it is applied only while a wheel touches ground.
			Vector3 force = new Vector2(Mathf.Cos((float)angle) * forwardThrust, Mathf.Sin((float)angle) * forwardThrust); 
			body.GetComponent<Rigidbody2D>().AddForce(force);
		}
	}
}
