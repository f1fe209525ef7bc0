/*
 * Drives a 3D car whose four wheel colliders get motor torque every frame, scaled down as the body
 * speeds up, while held input adds spin torque to the body. Update first applies wheel torque and
 * then repeats the last accel or brake action for as long as currInput holds it. The input
 * handlers only set flags and currInput, so releasing one pedal falls back to the other if it is
 * still held. A nitro coroutine swaps forwardThrust for a set time, and AddNos pushes the body
 * along its heading with that thrust on every wheel torque update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarController1 : MonoBehaviour {
	/// <summary>
	/// 	New Car Controller
	/// </summary>
	public Transform transCenterOfMass;
	public Transform body;
	public WheelCollider[] wheelColliderArr = new WheelCollider[4];
	public Transform[] wheelSpriteArr = new Transform[2];
	/// <summary>
	/// Index 0 holds zero thrust, so with no nitro active AddNos adds no force.
	/// </summary>
	float[] nosThrustArr = {0, 800, 1000, 1200, 1400};
	float forwardThrust;
	float nosTime = 5;
	bool isCarInAir = true;
	float tyreTorque = 2000;
	float carMaxVel = 20;
	float tyreMinTorque = 1;
	float tyreMaxTorque = 500;
	float tyreAirTorque;
	float torqueAdjuster;
	float carMaxAngularVelocity = 4;
	private float carAngularVelocity = 5000;
	bool isAccelPressed = false;
	bool isBrakePressed = false;
	public int currInput;
	private float carInitialZPos;
	public IEnumerator nosCoroutine;

	void Start () {
		forwardThrust = nosThrustArr [0];
		carInitialZPos = transform.localPosition.z;
		SetTorqueAdjuster ();
		SetMaxAngularVelOfCar ();
	}

	/// <summary>
	/// currInput persists between frames, so a single OnAccel or OnBrake call keeps adding body
	/// torque every frame until the matching leave handler clears it.
	/// </summary>
	void Update () {
		ApplyConstantAccelaration ();
		if (currInput == 1) {
			OnAccel ();
		} else if (currInput == -1) {
			OnBrake ();
		}
		SetPositionAndRotationOfWheelSprite ();

	}

	/// <summary>
	/// 	Adds constant motor torque to joints of all tyres.
	/// </summary>
	void ApplyConstantAccelaration() {
		// Grounded wheels get tyreTorque; airborne wheels get tyreAirTorque, which keeps its
		// default of 0 and so takes the zero branch of SetTorquetoJoint.
		WheelHit _wHit;
		for(int i = 0; i < 4; i++) {
			if (wheelColliderArr [i].GetGroundHit (out _wHit)) {
				SetTorquetoJoint (wheelColliderArr[i], tyreTorque, true, true);
			} else {
				SetTorquetoJoint (wheelColliderArr[i], tyreAirTorque, true, true);
			}
		}
	}

	void SetCenterOfMass() {
		Vector3 _centerOfMass = body.InverseTransformPoint(transCenterOfMass.position);
		body.GetComponent<Rigidbody>().centerOfMass = _centerOfMass;
	}

	void SetMaxAngularVelOfCar() {
		body.GetComponent<Rigidbody>().maxAngularVelocity = carMaxAngularVelocity;
	}

	/// <summary>
	/// 	Torque Relatively decreases with increase in velocity.
	/// </summary>
	void SetTorqueAdjuster() {
		// (500 - 1) / 20 = 24.95 torque lost per unit of speed, so SetTorquetoJoint gives 500 at
		// rest and falls to 1 at carMaxVel.
		torqueAdjuster = (tyreMaxTorque - tyreMinTorque) / carMaxVel;
	}

	/// <summary>
	/// 	Adjust Position and visuals of tyre
	/// </summary>
	void SetPositionAndRotationOfWheelSprite() {
		Quaternion _quat;
		Vector3 _vec;
		// Steps by 2, so sprite 0 follows wheel collider 0 and sprite 1 follows collider 2.
		for(int i = 0; i < 4; i+=2) {
			wheelColliderArr[i].GetWorldPose(out _vec, out _quat);
			wheelSpriteArr[i / 2].position = _vec;
			wheelSpriteArr[i / 2].rotation = _quat;
		}
	}

	/// <summary>
	/// The index must be 0 to 4; after nosTime (5) seconds thrust returns to index 0, i.e. none.
	/// </summary>
	public IEnumerator AssignNosThrustValue(int index) {
		forwardThrust = nosThrustArr[index];
		yield return new WaitForSeconds(nosTime);
		forwardThrust = nosThrustArr [0];
	}

	//	Input:: TAP
	public void OnAccel(){
		isAccelPressed = true;
		currInput = 1;
		SetCarAngularVelocity (carAngularVelocity);
	}
	public void OnBrake() {
		isBrakePressed = true;
		currInput = -1;
		SetCarAngularVelocity (-carAngularVelocity);
	}
	//	OnTouch Detected
	public void OnLeaveAccel() {
		isAccelPressed = false;
		// If brake is still held, input falls back to braking rather than stopping.
		currInput = isBrakePressed ? -1 : 0;
	}
	//	OnTouch Detected
	public void OnLeaveBrake() {
		isBrakePressed = false;
		currInput = isAccelPressed ? 1 : 0;
	}

	void SetCarAngularVelocity(float val) {
		body.GetComponent<Rigidbody>().AddTorque(0, 0, val);
	}

	void SetTorquetoJoint(WheelCollider wCollider, float tyreTorque, bool freeSpin, bool userMotor) {
		if (tyreTorque == 0)
			wCollider.motorTorque = tyreTorque;
		else {
			AddNos ();
			float _carMagnitude = Mathf.Clamp(Vector3.Magnitude(body.GetComponent<Rigidbody>().velocity), 0, carMaxVel); 
			// The passed torque only gives the sign; the size comes from speed, e.g. at speed 10
			// it is 500 - 10 * 24.95 = 250.5.
			tyreTorque = (tyreTorque > 0) ? (tyreMaxTorque - _carMagnitude * torqueAdjuster) : -(tyreMaxTorque - _carMagnitude * torqueAdjuster); 
			wCollider.motorTorque = tyreTorque;
		}
	}

	/// <summary>
	/// 	Applies NOS Force on car according to the Angle of the Car
	/// </summary>
	void AddNos() {
		// Degrees to radians, e.g. 0 degrees gives a force of (forwardThrust, 0).
		double angle = ((body.transform.localEulerAngles.z*Mathf.PI) / 180);
		Vector3 force = new Vector2(Mathf.Cos((float)angle) * forwardThrust, Mathf.Sin((float)angle) * forwardThrust); 
		body.GetComponent<Rigidbody>().AddForce(force);
	}
}
