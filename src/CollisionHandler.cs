/*
 * Drives one tyre's rigidbody. It tracks ground contact through collision callbacks, and it ramps
 * the torque it reports through repeated GetTyreCurrentTorque calls. SetTimeBeforeMoving holds
 * that torque at zero for a set delay, and Reset allows it again at once.
 */
using UnityEngine;

public class CollisionHandler : MonoBehaviour
{

	public bool isTouching;
	private float tyreMaxTorque = 100.0f;
	private float tyreMinTorque = 0.0f;
	private float tyreTorqueIncrementRate = 0.0f;
	private float tyreTorqueDivisions = 10f;
	private float tyreMaxRotSpeed = 2000f;

	private float currTyreTorque = 0.0f;
	private Rigidbody2D tyreRBody; 
	public bool isCurrTorqueAllowed = true;
	// Use this for initialization
	void Start ()
	{
		tyreRBody = transform.GetComponent<Rigidbody2D>();
		// Gives (100 - 0) / 10 = 10, so the torque climbs 10, 20, … and reaches the 100 cap on the
		// tenth call.
		tyreTorqueIncrementRate = (tyreMaxTorque - tyreMinTorque)/tyreTorqueDivisions;
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		isTouching = true;
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		isTouching = false;	
	}

	public void SetTimeBeforeMoving(float t)
	{
		currTyreTorque = 0f;
		isCurrTorqueAllowed = false;
		// Cancelling first means only the latest delay re-enables torque.
		CancelInvoke("SetIsCurrTorqueAllowed");
		Invoke("SetIsCurrTorqueAllowed",t);
	}
	public void SetIsCurrTorqueAllowed()
	{
		isCurrTorqueAllowed = true;
	}
	public float GetTyreCurrentTorque()
	{
		if(isCurrTorqueAllowed)
		{
			currTyreTorque  = currTyreTorque + tyreTorqueIncrementRate;
			currTyreTorque = Mathf.Clamp(currTyreTorque,tyreMinTorque,tyreMaxTorque);
			return currTyreTorque;
		}
		return 0.0f;
	}
	public void OnAccel(float rotationMaxVelocity,float torque)
	{
		// Torque is added only while the tyre's spin magnitude is at or below the limit; the sign
		// of torque sets the direction.
		if(Mathf.Abs(tyreRBody.angularVelocity) <= Mathf.Abs(rotationMaxVelocity))
		{
			tyreRBody.AddTorque(torque);
		}	
	}

	public void OnAccelOpponent(float rotationMaxVelocity, float torque)
	{
		if(Mathf.Abs(tyreRBody.angularVelocity) <= Mathf.Abs(rotationMaxVelocity))
		{
			tyreRBody.AddTorque(torque);
		}	
	}

	public void JamTyre(bool isJammed)
	{
		// With fixedAngle set, the rigidbody's rotation is locked, which stops the tyre turning.
		transform.GetComponent<Rigidbody2D>().fixedAngle = isJammed;
	}

	public void Reset()
	{
		isCurrTorqueAllowed = true;
		currTyreTorque = 0.0f;
	}

}
