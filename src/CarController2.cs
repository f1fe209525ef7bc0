/*
 * Drives a car by adding torque straight to two wheel rigidbodies and spin torque to the body,
 * reading ground contact from CollisionHandler components on the wheels. Start caches those
 * handlers and sets the body's centre of mass and spin cap. Update repeats OnAccel or OnBrake
 * every frame for as long as currInput holds them. Braking locks the wheels while the car still
 * moves forward and reverses them once it has nearly stopped. Releasing both pedals unlocks the
 * wheels and adds no torque, so they roll freely.
 */
using UnityEngine;

public class CarController2 : MonoBehaviour {
	/// <summary>
	/// 	Old Car Controller
	/// </summary>
	public Transform transCenterOfMass;
	public float springCompressionRatio = 1;
	public Transform spriteSpringFront;
	public Transform spriteSpringBack;
	private float initialDistSpringFront;
	private float initialDistSpringBack;
	private float initialScaleSpringFront;
	private float initialScaleSpringBack;
	public Transform hingeFront;
	public Transform hingeBack;
	public Transform body;
	private float tyreTorque = 3000;
	private float tyreMaxRotSpeed = 20;
	private float carMaxAngularVelocity = 2;
	private float carAngularVelocity = 10000;
	private float forwardThrust = 4000;
	private float initialXFrontHinge;
	private float initialXBackHinge;
	bool isAccelPressed = false;
	bool isBrakePressed = false;
	private int currInput;

	private CollisionHandler frontTyreCHandler;
	private CollisionHandler backTyreCHandler;

	/// <summary>
	/// Valid only after Start has cached the handler; before that this throws.
	/// </summary>
	public bool IsFrontTyreTouchingGround {
		get {
			return frontTyreCHandler.isTouching;
		}
	}

	public bool IsBackTyreTouchingGround {
		get {
			return backTyreCHandler.isTouching;
		}
	}
	void Start () {
		frontTyreCHandler = hingeFront.GetComponent<CollisionHandler>();
		backTyreCHandler = hingeBack.GetComponent<CollisionHandler>();
		SetCenterOfMass();
		SetMaxAngularVelOfCar ();
	}

	/// <summary>
	/// 	Car center of mass is assigned to the middle dummy Transform
	/// </summary>
	void SetCenterOfMass() {
		// The dummy's position in the body's own space is taken once at Start, so later moves of
		// the dummy are not picked up.
		Vector3 _centerOfMass = body.InverseTransformPoint(transCenterOfMass.position);
		body.GetComponent<Rigidbody>().centerOfMass = _centerOfMass;
	}

	void SetMaxAngularVelOfCar() {
		// Caps the body's spin at 2, however much torque SetCarAngularVelocity adds each frame.
		body.GetComponent<Rigidbody>().maxAngularVelocity = carMaxAngularVelocity;
	}
	
	// Update is called once per frame
	void Update () {
		if (currInput == 1) {
			OnAccel ();
		} else if (currInput == -1) {
			OnBrake ();
		}
	}

	//	Input:: TAP
	public void OnAccel(){
		isAccelPressed = true;
		currInput = 1;
		SetCarAngularVelocity (carAngularVelocity);
		AddNos ();
		AllowTyreSpin (hingeFront);
		AllowTyreSpin (hingeBack);
		SetTorquetoJoint (hingeFront, tyreTorque, tyreMaxRotSpeed, true, true);
		SetTorquetoJoint (hingeBack, tyreTorque, tyreMaxRotSpeed, true, true);

	}
	public void OnBrake() {
		isBrakePressed = true;
		currInput = -1;
		SetCarAngularVelocity (-carAngularVelocity);
		// At 0.5 or more forward speed in x the wheels are locked to brake; slower than that,
		// negative torque drives the car in reverse.
		if (body.GetComponent<Rigidbody>().velocity.x >= 0.5f ) {
			FreezTyres(hingeFront);
			FreezTyres(hingeBack);
		} else {
			AllowTyreSpin (hingeFront);
			AllowTyreSpin (hingeBack);
			SetTorquetoJoint (hingeFront, -tyreTorque, tyreMaxRotSpeed, true, true);
			SetTorquetoJoint (hingeBack, -tyreTorque, tyreMaxRotSpeed, true, true);
		}
	}
	//	OnTouch Detected
	public void OnLeaveAccel() {
		isAccelPressed = false;
		currInput = isBrakePressed ? -1 : 0;
		// Only when no pedal remains held; otherwise the other pedal's per-frame action takes over
		// in Update.
		if(currInput == 0)
		{
			AllowTyreSpin (hingeFront);
			AllowTyreSpin (hingeBack);
			// Zero torque makes SetTorquetoJoint do nothing, so these calls leave the wheels
			// unlocked and free-rolling.
			SetTorquetoJoint (hingeFront, 0, 0, true, true);
			SetTorquetoJoint (hingeBack, 0, 0, true, true);
		}
	}
	//	OnTouch Detected
	public void OnLeaveBrake() {
		isBrakePressed = false;
		currInput = isAccelPressed ? 1 : 0;
		if(currInput == 0)
		{
			AllowTyreSpin (hingeFront);
			AllowTyreSpin (hingeBack);
			SetTorquetoJoint (hingeFront, 0, 0, true, true);
			SetTorquetoJoint (hingeBack, 0, 0, true, true);
		}
	}

	void SetCarAngularVelocity(float val) {
		// Relative torque spins the body about its own z axis, positive for accel and negative for
		// brake.
		body.GetComponent<Rigidbody>().AddRelativeTorque(0, 0, val);
	}

	void SetTorquetoJoint(Transform gObj, float tyreTorque, float maxRotSpeed, bool freeSpin, bool userMotor) {
		if (tyreTorque != 0) {
			gObj.GetComponent<Rigidbody>().maxAngularVelocity = maxRotSpeed;
			// The torque is negated, so a positive tyreTorque spins the wheel toward negative z;
			// maxAngularVelocity is set first so the spin stays capped at maxRotSpeed.
			gObj.GetComponent<Rigidbody>().AddTorque(0, 0, -tyreTorque);
		}
	}

	void FreezTyres(Transform gObj) {
		// Replaces all constraints with a z-rotation lock, so the wheel stops turning while it can
		// still move.
		gObj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ;
	}

	void AllowTyreSpin(Transform gObj) {
		// Clears every constraint, undoing FreezTyres.
		gObj.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
	}
	
	void AddNos() {
		if (IsFrontTyreTouchingGround || IsBackTyreTouchingGround) {
			double angle = ((body.transform.localEulerAngles.z*Mathf.PI) / 180);
			Vector3 force = new Vector2(Mathf.Cos((float)angle) * forwardThrust, Mathf.Sin((float)angle) * forwardThrust);
			body.GetComponent<Rigidbody>().AddForce(force);
		}
	}
}
