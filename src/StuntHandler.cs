/*
 * Counts full aerial rotations of the car body from its z Euler angle and reports them to
 * GamePlaySceneHandler on landing. Each direction steps a four-state machine through the quadrants
 * (0,90], (90,180], (180,270] and (270,360]: forward goes up through them and backward goes down.
 * Reaching the last quadrant adds a flip and restarts the machine. When the airborne condition
 * ends, any counted flips are passed to OnForwardFlip with the body's horizontal velocity, and the
 * count and state are cleared.
 */
using UnityEngine;

public class StuntHandler : MonoBehaviour {
	
	GamePlaySceneHandler gamePlaySceneHandler;
	public CarController carController;
	bool[] quadrantsArr; 
	int backR = 2;
	int frontR;
	bool isFrontTyreOnGround;
	bool isBackTyreOnGround;
	Vector2 dirVector;

	int rotationStateForward;
	int rotationStateBackward;

	int forwardFlips;
	int backwardFlips;

	#region main class lifecycle methods

	// Use this for initialization
	void Start () {
		// Needs an object named SceneRoot that carries a GamePlaySceneHandler.
		gamePlaySceneHandler = GameObject.Find("SceneRoot").GetComponent<GamePlaySceneHandler>();
	}
	
	// Update is called once per frame
	void Update () {
		ProcessForwardFlips ();
		ProcessBackwardFlips ();
	}

	#endregion

	#region private funcitons
	/// <summary>
	/// Counts while at least one tyre is off the ground. Example: angles 45, 135 and 225 move the
	/// state to 1, 2 and 3, and 315 then adds a flip. From state 0, an angle in (90,180] jumps
	/// straight to state 2.
	/// </summary>
	private void ProcessForwardFlips(){
		if ((carController != null) && (carController.IsFrontTyreTouchingGround == false || carController.IsBackTyreTouchingGround == false)) {
			if (rotationStateForward == 0 && (0 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 90)) {
				rotationStateForward = 1;
			} else if ((rotationStateForward == 1 || rotationStateForward == 0) && (90 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 180)) {
				rotationStateForward = 2;
			} else if (rotationStateForward == 2 && (180 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 270)) {
				rotationStateForward = 3;
			} else if (rotationStateForward == 3 && (270 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 360)) {
				forwardFlips++;
				rotationStateForward = 0;
			}

		} else {
			if (forwardFlips > 0) {
				// The count is zeroed right after reporting, so each landing reports once.
				gamePlaySceneHandler.OnForwardFlip(forwardFlips, carController.body.GetComponent<Rigidbody2D>().velocity.x, true);
			}
			forwardFlips = 0;
			rotationStateForward = 0;
		}
	}

	/// <summary>
	/// Counts only while both tyres are off the ground. Example: 315, 225 and 135 move the state to
	/// 1, 2 and 3, and 45 then adds a flip.
	/// </summary>
	private void ProcessBackwardFlips(){
		if (carController.IsFrontTyreTouchingGround == false && carController.IsBackTyreTouchingGround == false) {
			if (rotationStateBackward == 0 && (270 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 360)) {
				rotationStateBackward = 1;
			} else if ((rotationStateBackward == 1 || rotationStateForward == 0) && (180 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 270)) {
				rotationStateBackward = 2;
			} else if (rotationStateBackward == 2 && (90 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 180)) {
				rotationStateBackward = 3;
			} else if (rotationStateBackward == 3 && (0 < carController.body.transform.eulerAngles.z && carController.body.transform.eulerAngles.z <= 90)) {
				backwardFlips++;
				rotationStateBackward = 0;
			}

		} else {
			if (backwardFlips > 0) {
				gamePlaySceneHandler.OnForwardFlip(backwardFlips, carController.body.GetComponent<Rigidbody2D>().velocity.x, true);
			}
			backwardFlips = 0;
			rotationStateBackward = 0;
		}
	}
	#endregion

	/// <summary>
	/// Zeroing the counts before a landing means flips made so far are never reported.
	/// </summary>
	public void ResetFlips(){
		forwardFlips = 0;
		backwardFlips = 0;
		rotationStateBackward = 0;
	}

}
