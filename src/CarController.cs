/*
 * Drives the player's car in a 2D side-scrolling race and keeps its sound, nitro gauge and race
 * statistics up to date. Start gathers the scene objects, then ApplyConfiguration fills in engine,
 * grip, suspension, flip, nitro and down-force values from the upgrade settings. Each LateUpdate
 * reads currInput, which OnAccel, OnBrake and the two OnLeave methods set, and uses it to drive
 * the tyre motors through the tyre handlers and to spin the body while airborne. The same pass
 * applies down force, chooses the tyre speed cap from hill, overtake and base values, and
 * refreshes the distance labels. Coroutines fade the engine sound and fill or drain the nitro
 * gauge, whose clip rectangle holds the gauge state between calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarController : MonoBehaviour
{
	public Transform transCenterOfMass;
	public float springCompressionRatio = 1;
	
	private GameObject nosGameObj;
	private tk2dClippedSprite FillNos;
	
	public Transform hingeFront;
	public Transform hingeBack;
	
	public Transform body;
	
	private WheelJoint2D frontWJoint;
	private WheelJoint2D backWJoint;
	
	/// <summary>
	/// Multiplier on maxTyreSpeed while diving nose-down through the air, indexed by carIndex - 1,
	/// so carIndex must be 1 to 10; car 1 gets twice its normal cap.
	/// </summary>
	private List<float> HillAccelMultiplierList= new List<float>{2,1.98f,1.96f,1.9f,1.8f,1.75f,1.72f,1.7f,1.68f,1.65f};
	/// <summary>
	/// Added to the tyre speed cap while an opponent is close, also indexed by carIndex - 1; every
	/// entry is 100.
	/// </summary>
	private List<float> OvertakeIncrementalList= new List<float>{100,100,100,100,100,100,100,100,100,100};

	/// <summary>
	/// Replaced in ApplyConfiguration by the engine upgrade value, then raised or lowered each
	/// frame by the hill and overtake rules.
	/// </summary>
	float tyreMaxRotSpeed				= 2000f;
	/// <summary>
	/// Configured engine cap that the hill multiplier is applied to.
	/// </summary>
	float maxTyreSpeed;
	float currTyreTorque;
	float tyreNormalTorque				= 400f;
	float tyreHillUpAntiJerkTorque		= 1000f;
	/// <summary>
	/// Copied in Start after configuration, so it holds the upgraded cap rather than 2000.
	/// </summary>
	float orignalTyreMaxRotSpeed;
	float  overtakeTyreMaxRotSpeed;
	
	/// <summary>
	/// Airborne spin, in degrees per second. Accelerate spins positive from 30 upward by 4 per
	/// frame; brake spins negative from -50.
	/// </summary>
	float carMaxAngularVelocity			= 100f;
	float carCurrAngularVel;
	float angularVelIncRate				= 4;
	float angularVelDecRate				= 8;
	float carMinAngularVelocityOnBrake	= 50;
	float carMinAngularVelocityOnAccel	= 30;
	float carAngularTorque				= 100;
	
	/// <summary>
	/// Counts each nitro burst that starts, and is reported by GetAppliedNosCount.
	/// </summary>
	int nosCount						= 0;
	/// <summary>
	/// Gauge share gained per flip; three flips fill almost the whole gauge (1.002).
	/// </summary>
	float nosFillRate 					= 0.334f;
	/// <summary>
	/// Replaced in ApplyConfiguration by the nitro upgrade times GAME_SCALE.
	/// </summary>
	float nosThrustValue  				= 0.005f;
	/// <summary>
	/// Gauge clip y rises by this each frame while nitro burns, so a full gauge lasts about 200
	/// frames.
	/// </summary>
	private float NosDecRate			= 0.005f;
	private float NosAnimationRate		= 0.01f;
	
	private bool isTorqueAllowed 		= false;

	[SerializeField]public int currInput;
	
	// Thrust or gravity
	float forwardThrust					= 4000;
	/// <summary>
	/// Replaced in ApplyConfiguration by the down-force upgrade times GAME_SCALE.
	/// </summary>
	float downThrust					= 200;
	
	public bool isCarBehind;
	public bool isCarFront;

	
	
	public float TyreMaxRotation
	{
		get{
			return maxTyreSpeed;
		}
	}
	
	private PlayerTyreCollisionHandler frontTyreHandler;
	private PlayerTyreCollisionHandler backTyreHandler;
	
	public bool IsFrontTyreTouchingGround
	{
		get{
			if (frontTyreHandler != null)
				return frontTyreHandler.isTouching;
			return false;
		}
	}
	public bool IsBackTyreTouchingGround
	{
		get{
			// Tests frontTyreHandler but returns the back handler's contact flag.
			if (frontTyreHandler != null)
				return backTyreHandler.isTouching;
			return false;
		}
	}
	
	#region .... Unity Call Back Methods ....
	// Use this for initialization
	void Start () 
	{
		isNosDessipating = false;
		
		// Must come before ApplyConfiguration, which reads carIndex from this handler.
		gamePlaySceneHandler = GameObject.Find("SceneRoot").GetComponent<GamePlaySceneHandler>();
		
		// Body rigid body
		bodyRigidBody = body.GetComponent<Rigidbody2D>();
		
		// Index 1 is the collider that AjustSuspensionBounds switches on and off.
		bodyCollidersArr = body.GetComponents<BoxCollider2D>();
		
		nosGameObj = GameObject.Find("NosButton");
		FillNos = GameObject.Find("FillNos").GetComponent<tk2dClippedSprite>();
		// In this gauge a clip y of 1 means empty; filling lowers y toward 0 and burning raises it
		// back to 1.
		FillNos.ClipRect = new Rect(0,1,1,1);
		nosGameObj.SetActive(false);
		
		// Wheels joints
		frontWJoint 	= body.GetComponents<WheelJoint2D>()[0];
		backWJoint 	= body.GetComponents<WheelJoint2D>()[1];
		
		// Tyre collider handler
		frontTyreHandler	= hingeFront.GetComponent<PlayerTyreCollisionHandler>();
		backTyreHandler		= hingeBack.GetComponent<PlayerTyreCollisionHandler>();
		
		SetCenterOfMass();
		
		ApplyConfiguration();
		
		InitializeOpponentCarArr();
		
		metersInfront = GameObject.Find("MetersInFront").GetComponent<tk2dTextMesh>();
		metersInBack = GameObject.Find("MetersInBack").GetComponent<tk2dTextMesh>();
		
		orignalTyreMaxRotSpeed = tyreMaxRotSpeed;
		// Overtake cap is the configured cap plus the per-car increment, for example 1500 + 100 =
		// 1600 for a car whose engine value is 1500.
		overtakeTyreMaxRotSpeed = tyreMaxRotSpeed + OvertakeIncrementalList[(gamePlaySceneHandler.carIndex - 1)];
	    // Hide Nos game objects
		HideNosGameObj();
		
		// Spin of the back tyre sets the engine pitch in UpdateSoundFreqOnAccel.
		tyreR = backTyreHandler.GetComponent<Rigidbody2D>();
	}
	
	#endregion
	
	// InitialieOponentcar Arr method
	private void InitializeOpponentCarArr()
	{
		// Collects every object tagged OpponentCar, and its CarControllerOpponent, once at start;
		// positions, labels and the overtake check all loop over this array.
		opponentCarGObjsArr = GameObject.FindGameObjectsWithTag("OpponentCar");
		
		carCtrlOpponentArr = new CarControllerOpponent[opponentCarGObjsArr.Length];
		int index = 0;
		foreach(GameObject carGObj in opponentCarGObjsArr)
		{
			carCtrlOpponentArr[index] = carGObj.GetComponent<CarControllerOpponent>();
			index++;
		}
	}
	
	// Set center of mass co-ordinates
	private void SetCenterOfMass()
	{
		// Converts the marker's world position into the body's local space, which is the frame
		// Rigidbody2D.centerOfMass is given in.
		var comOffset = body.InverseTransformPoint(transCenterOfMass.position);
		body.GetComponent<Rigidbody2D>().centerOfMass = comOffset;
	}
	
	// Applies the updrade configration changes
	public void ApplyConfiguration()
	{
		Configration config = GameObject.Find("SceneRoot").GetComponent<Configration>();

		// Apply the tyre engine speed and torque.
		tyreMaxRotSpeed = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Engine,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Engine)));
		maxTyreSpeed 	=tyreMaxRotSpeed;
		
		// Apply tyre grip
		frontTyreHandler.GetComponent<CircleCollider2D>().sharedMaterial.friction = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Tyre,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Tyre)));
		backTyreHandler.GetComponent<CircleCollider2D>().sharedMaterial.friction = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Tyre,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Tyre)));
		
		// Apply the car shawk or suspension
		JointSuspension2D sus = frontWJoint.suspension;
		sus.dampingRatio = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Shawks,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Shawks)));
		frontWJoint.suspension = sus;
		
		sus = backWJoint.suspension;
		sus.dampingRatio = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Shawks,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Shawks)));
		backWJoint.suspension = sus;
		
		// Apply car angular velocity
		carMaxAngularVelocity = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Flips,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Flips)));
		
		nosThrustValue = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Nitro,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.Nitro))) * GamePlaySceneHandler.GAME_SCALE;
		
		downThrust = config.GetValue(gamePlaySceneHandler.carIndex,Configration.UpgradeType.DownForce,(config.GetCartUpgradeIndex(gamePlaySceneHandler.carIndex,Configration.UpgradeType.DownForce))) * GamePlaySceneHandler.GAME_SCALE;
	}
	

	
	// LateUpdate
	void LateUpdate()
	{
		// Horizontal speed only, used for the burnout smoke window of 1 to 20.
		velBody = Mathf.Abs(bodyRigidBody.velocity.x);
			
		if(IsBackTyreTouchingGround)
		{
			if(currInput == 1 || currInput == -1)
			{
				if(velBody >= 1 && velBody <= 20)
					tyreBurnoutPS.emissionRate = 100;
				else
					tyreBurnoutPS.emissionRate = 0;
			}
			else
			{
				tyreBurnoutPS.emissionRate = 0;
			}
		}
		else
		{
			tyreBurnoutPS.emissionRate = 0;	
		}
		
		// Rotation is frozen for only one frame after take-off; this branch unfreezes it and skips
		// contact checks for that frame.
		if(bodyRigidBody.freezeRotation)
		{
			bodyRigidBody.freezeRotation = false;	
		}
		else if(IsFrontTyreTouchingGround && IsBackTyreTouchingGround)
		{ 
			isbothTyreTouchingGround = true;
			isInAirForFirstFrame = false;
		}
		else if(!IsFrontTyreTouchingGround && !IsBackTyreTouchingGround)
		{
			isbothTyreTouchingGround = false;
			// On the first frame with both tyres off the ground, spin is zeroed so the car leaves
			// the ramp without leftover rotation and the player's flip input starts from 30 or
			// -50.
			if(!isInAirForFirstFrame)
			{
				bodyRigidBody.angularVelocity = 0;
				bodyRigidBody.freezeRotation = true;
				carCurrAngularVel = 0;
				
				isInAirForFirstFrame = true;
			}
		}

		if(currInput == 1)
		{
			OnAccel();
		}
		else if(currInput == -1)
		{
			OnBrake();
		}
		else if(currInput == 0 && !isbothTyreTouchingGround)
		{
			AdjustRotationOfCarToStraight();
		}

		// Runs before the hill check below, so a hill dive can replace the overtake cap set here.
		CheckIfAnyCarIsCloserThenOverTake();
		
		SetMetersInFrontText();
		
		// Apply the down force of the car.
		if(!isNosDessipating)
		{
			AddDownForce(downThrust);
		}
		
		// Front first, then back: the back hinge can re-enable the collider the front just
		// disabled, so it ends up enabled when either tyre's local y is 2 or more.
		AjustSuspensionBounds(hingeFront);
		AjustSuspensionBounds(hingeBack);
		
		// Caps falling speed at 120 units per second.
		if(bodyRigidBody.velocity.y <= -120)
		{
			bodyRigidBody.velocity = new Vector2(bodyRigidBody.velocity.x,-120);
		}
		
		// A hill dive means falling faster than 10, airborne, with body z between 10 and 90
		// degrees; for car 3 the cap becomes maxTyreSpeed * 1.96.
		if(bodyRigidBody.velocity.y < -10 && !IsBackTyreTouchingGround && !IsFrontTyreTouchingGround  && bodyRigidBody.transform.eulerAngles.z >= 10 && bodyRigidBody.transform.eulerAngles.z <= 90 )
		{
			tyreMaxRotSpeed = maxTyreSpeed * HillAccelMultiplierList[gamePlaySceneHandler.carIndex-1];
		}
		else if(tyreMaxRotSpeed != overtakeTyreMaxRotSpeed)
		{
			tyreMaxRotSpeed = maxTyreSpeed;
		}
		// Body z of 130 to 230 degrees with a tyre touching counts as landing upside down.
		if((IsFrontTyreTouchingGround || IsBackTyreTouchingGround) && bodyRigidBody.transform.eulerAngles.z >= 130 && bodyRigidBody.transform.eulerAngles.z <= 230 )
		{
			gamePlaySceneHandler.OnCarFellDown();
		}
		
		// Puts the torque back to normal each frame; no code shown here changes it.
		currTyreTorque = tyreNormalTorque;
		
		ApplyNosSound();
	}
	
	void AjustSuspensionBounds(Transform tyre)
	{
		// A tyre pushed 2 or more units up in local space turns on the second body collider; only
		// the front hinge's call turns it off.
		if(tyre.localPosition.y >= 2)
		{
			bodyCollidersArr[1].enabled = true;
		}
		else if(tyre == hingeFront)
		{
			bodyCollidersArr[1].enabled = false;
		}
	}
	
	void AdjustRotationOfCarToStraight()
	{
		bodyRigidBody.angularVelocity = 0;
		float currRotZ 	= body.transform.eulerAngles.z;
		float endRotZ	= 0;
		// Takes 2% of the way toward the nearer level angle each frame; 30 degrees becomes 29.4,
		// and 300 becomes 301.2.
		if(currRotZ >= 0 && currRotZ <= 180)
		{
			endRotZ 		= Mathf.Lerp(currRotZ,0,0.02f);
		}
		else if(currRotZ >= 180 && currRotZ <= 360)
		{
			endRotZ 		= Mathf.Lerp(currRotZ,360,0.02f);
		}
		body.transform.eulerAngles = new Vector3(0,0,endRotZ);
	}

	// Resets the sound
	public void ResetSound()
	{
		StopCoroutine(ReduceSoundOfCarOnAccel());
		raiseSound.pitch = minPitch;
		raiseSound.volume = minSound;
	}
	
	public void ResetSpeedAndRotation()
	{
		bodyRigidBody.velocity 			= new Vector3(0,0);
		bodyRigidBody.angularVelocity 	= 0;
	}
	
	IEnumerator ReduceSoundOfCarOnAccel()
	{
		// Each frame lowers volume and pitch by 0.02 until both reach their minimums or nitro
		// sound starts; volume 1 takes 45 frames to reach 0.1. The flag blocks
		// UpdateSoundFreqOnAccel while the fade runs.
		while(!isNosSoundRunning && (raiseSound.volume > minSound || raiseSound.pitch > minPitch))
		{
			yield return new WaitForEndOfFrame();
			raiseSound.volume 	= Mathf.Clamp(raiseSound.volume-soundIncRate,minSound,maxSound);
			raiseSound.pitch 	= Mathf.Clamp(raiseSound.pitch-pitchDecRate,minPitch,maxPitch);
			runningCarReduceThread = 1;
		}
		runningCarReduceThread = 0;
	}
	float soundIncRate = 0.02f;
	float pitchRate = 0.01f;
	float pitchDecRate = 0.02f;
	
	
	float minSound	= 0.1f;
	float maxSound 	= 1;
	
	float minPitch	= 0;
	float maxPitch	= 0.6f;
	
	public AudioSource raiseSound;
	public AudioSource skidSound;
	
	public ParticleSystem tyreBurnoutPS;
	
	private void UpdateSoundFreqOnAccel()
	{
		// Raises volume by 0.02 per call, and moves pitch 2% toward the back tyre's spin scaled so
		// that 2000 deg/s at 60 fps gives 1; the clamp keeps it at or below 0.6.
		if(!isNosSoundRunning && runningCarReduceThread == 0 && tyreR.angularVelocity != 0)
		{
			raiseSound.volume 	= Mathf.Clamp(raiseSound.volume + soundIncRate,minSound,maxSound);
			
			raiseSound.pitch 	= Mathf.Lerp(raiseSound.pitch, (Mathf.Abs(tyreR.angularVelocity)*Time.deltaTime*60)/2000,0.02f);
			raiseSound.pitch 	= Mathf.Clamp(raiseSound.pitch,minPitch,maxPitch);
		}
	}
	
	// Apply the nos sound on app
	private void ApplyNosSound()
	{
		// While nitro is burning, volume may go up to 1.5 and pitch heads toward 2, clamped at
		// 1.8.
		if(isNosSoundRunning)
		{
			raiseSound.volume 	= Mathf.Clamp(raiseSound.volume + (soundIncRate*2),minSound,(maxSound*1.5f));
			raiseSound.pitch 	= Mathf.Lerp((raiseSound.pitch*Time.deltaTime*60),2,0.06f);
			raiseSound.pitch 	= Mathf.Clamp(raiseSound.pitch,minPitch,(maxPitch*3));
		}
	}
	
	
	bool isNosSoundRunning;
	public bool IsInDestroyingPosition = false;
	
	// On accelrate method
	public void OnAccel()
	{
		brakePressedTime = 0;
		if(gamePlaySceneHandler.isPlayerCarRunnable)
		{
			UpdateSoundFreqOnAccel();
			
			// A fresh press, not one repeated each frame, restarts the sound at its minimum and
			// resets the airborne spin ramp.
			if(!isAccelPressed && !isNosSoundRunning)
			{
				raiseSound.pitch = minPitch;
				raiseSound.volume = minSound;
				carCurrAngularVel = 0;
			}
			
			isAccelPressed = true;
			
			SetCarAngularVelocityOnAccel(carAngularTorque,carMaxAngularVelocity);
			// Rolling backward with both tyres down at speed -4 or below jams the tyres instead of
			// driving them.
			if(body.GetComponent<Rigidbody2D>().velocity.x < 0)
			{
				OnTyreJamAccel();
			}
			else
			{
				canTyreSpin = true;
			}

			if(canTyreSpin)
			{
				// Accelerating asks for negative tyre speed and torque; braking asks for positive.
				OnMotor(frontWJoint,-tyreMaxRotSpeed,-currTyreTorque);
			}
		}
		currInput = 1;
	}
	
	// On brake 
	public void OnBrake()
	{
		
		if(gamePlaySceneHandler.isPlayerCarRunnable)
		{
			UpdateSoundFreqOnAccel();
			
			if(!isBrakePressed && !isNosSoundRunning)
			{
				carCurrAngularVel = 0;
				raiseSound.volume = minSound;
			}
			isBrakePressed = true;
			SetCarAngularVelocityOnBrake(-carAngularTorque,-carMaxAngularVelocity);

			// The reverse motor only engages with both tyres down and after the brake has been
			// held past 0.02 seconds.
			if(IsFrontTyreTouchingGround && IsBackTyreTouchingGround)
			{
				IncrementBrakePressedTime();
				if(isBrakePressedForAwhile)
				{
					// Still moving forward at 4 or more jams the tyres, so braking stops the car
					// before it reverses.
					if(body.GetComponent<Rigidbody2D>().velocity.x > 0)
					{ 
						if(IsBackTyreTouchingGround || IsFrontTyreTouchingGround)
						{
							OnTyreJamBrake();
						}
					}
					else
					{
						canTyreSpin = true;
					}
					if(canTyreSpin)
					{
						OnMotor(frontWJoint,tyreMaxRotSpeed,currTyreTorque);
					}
				}
			}
		}
		currInput = -1;
	}
	
	// Increment the brake time.
	private void IncrementBrakePressedTime()
	{
		// At 60 fps (about 0.0167 s a frame) the time reaches 0.033 on the second call, and the
		// third call sets the flag.
		if(brakePressedTime <= 0.02f)
		{
			brakePressedTime = brakePressedTime + Time.deltaTime;
		}
		else
		{
			isBrakePressedForAwhile = true;
		}
	}
	
	// On leave accel
	public void OnLeaveAccel()
	{
		frontTyreHandler.JamTyre(false);
		backTyreHandler.JamTyre(false);
		frontTyreHandler.Reset();
		backTyreHandler.Reset();
		isAccelPressed = false;
		
		// The acceleration input is set to 0 if brake isnt pressed.
		currInput = (isBrakePressed ? -1 : 0);
		OnMotorLeave(frontWJoint);
		OnMotorLeave(backWJoint);
		
		// StartCoroutine needs an active object, and nitro sound has its own fade through
		// TurnOffNosSound.
		if(gameObject.activeSelf && !isNosSoundRunning)
		{
			StartCoroutine(ReduceSoundOfCarOnAccel());
		}
	}
	
	// On left brake
	public void OnLeaveBrake()
	{
		brakePressedTime = 0;
		isBrakePressedForAwhile = false;
		frontTyreHandler.JamTyre(false);
		backTyreHandler.JamTyre(false);
		frontTyreHandler.Reset();
		backTyreHandler.Reset();
		isBrakePressed = false;
		
		// The acceleration input is set to 0 if accelerate isnt pressed.
		currInput = (isAccelPressed ? 1 : 0);
		OnMotorLeave(frontWJoint);
		OnMotorLeave(backWJoint);
		
		if(gameObject.activeSelf && !isNosSoundRunning)
		{
			StartCoroutine(ReduceSoundOfCarOnAccel());
		}
	}	
	
	bool isBrakePressedForAwhile;
	float brakePressedTime;
	
	//Set the car angular velocity on acceleration
	private void SetCarAngularVelocityOnAccel(float torque, float maxAngularVel)
	{ 
		// If the car is in the air.
		if(!isbothTyreTouchingGround)
		{
			// Starts at 30, then adds 4 per frame up to the flip limit: with a limit of 100 it
			// runs 30, 34, ..., 98, 100.
			if(carCurrAngularVel == 0)
			{
				carCurrAngularVel = carMinAngularVelocityOnAccel;
				bodyRigidBody.angularVelocity 	= carCurrAngularVel;
			}
			else if(carCurrAngularVel <= maxAngularVel)
			{ 
				carCurrAngularVel = (carCurrAngularVel + angularVelIncRate <= maxAngularVel )? carCurrAngularVel + angularVelIncRate :  maxAngularVel;	
				bodyRigidBody.angularVelocity 	= carCurrAngularVel;
			}
		}
	}
	
	//Set the car angular velocity on brakeing.
	private void SetCarAngularVelocityOnBrake(float torque, float maxAngularVel)
	{
		if(!isbothTyreTouchingGround)
		{
			// Starts at -50 and is cleared once both tyres are on the ground.
			if(carCurrAngularVel == 0)
			{
				carCurrAngularVel = -carMinAngularVelocityOnBrake;
				bodyRigidBody.angularVelocity 	= carCurrAngularVel;
			}
			else if( (-carCurrAngularVel) <=  (-maxAngularVel))
			{ 
				carCurrAngularVel =  (-(carCurrAngularVel - angularVelDecRate) <= (-maxAngularVel)) ? (carCurrAngularVel - angularVelDecRate) :  maxAngularVel;
				bodyRigidBody.angularVelocity 	= carCurrAngularVel;
			}
		}
		else
		{
			carCurrAngularVel = 0;
		}
	}
	
	
	// On motor method.
	private void OnMotor(WheelJoint2D wheelJoint,float tyreMaxSpeed,float torque )
	{
		// Both tyre handlers get the same target speed and torque.
		frontTyreHandler.OnAccel(tyreMaxSpeed,torque);
		backTyreHandler.OnAccel(tyreMaxSpeed,torque);
	}
	
	// On motor leave.
	private void OnMotorLeave(WheelJoint2D wheelJoin)
	{
		wheelJoin.useMotor = false;
	}
	
	// On Tyre to jam when car moves in reverse direction on accel.
	public void OnTyreJamAccel()
	{
		if(IsFrontTyreTouchingGround && IsBackTyreTouchingGround)
		{
			// Only a backward speed of 4 or more with both tyres down jams them; any other case
			// frees them and allows spin.
			if(body.GetComponent<Rigidbody2D>().velocity.x <= -4)
			{
				frontTyreHandler.JamTyre(true);
				backTyreHandler.JamTyre(true);
				canTyreSpin = false;
			}
			else
			{
				frontTyreHandler.JamTyre(false);
				backTyreHandler.JamTyre(false);
				canTyreSpin = true;
			}
		}
		else
		{
			frontTyreHandler.JamTyre(false);
			backTyreHandler.JamTyre(false);
			canTyreSpin = true;
		}
	}
	bool canTyreSpin = true;
	bool isAccelPressed;
	bool isBrakePressed;
	
	// On Tyre to jam when car moves in reverse direction on brake.
	public void OnTyreJamBrake()
	{
		if(IsFrontTyreTouchingGround && IsBackTyreTouchingGround)
		{
			// Mirror of OnTyreJamAccel for forward motion at 4 or more while braking.
			if(body.GetComponent<Rigidbody2D>().velocity.x >= 4)
			{
				frontTyreHandler.JamTyre(true);
				backTyreHandler.JamTyre(true);
				canTyreSpin = false;
			}
			else
			{
				frontTyreHandler.JamTyre(false);
				backTyreHandler.JamTyre(false);
				canTyreSpin = true;
			}
		}
		else
		{
			frontTyreHandler.JamTyre(false);
			backTyreHandler.JamTyre(false);
			canTyreSpin = true;
		}
	}

	// Assign nos
	public void AssignNosThrustValue(int flipCount)
	{
		// The first flip reward shows the button with an empty gauge.
		if(!nosGameObj.activeSelf)
		{
			
			nosGameObj.SetActive(true);
			FillNos.ClipRect = new Rect(0,1,1,1);
		}
		
		// Reward is capped at three flips, 0.334 * 3 = 1.002 of the gauge.
		if(flipCount > 3)
		{
			flipCount = 3;
		}
		
		StartCoroutine(	
			              ShowNosFillAnimation(nosFillRate*flipCount)
		              );
	}
	
	// Show the nos fill animation
	IEnumerator ShowNosFillAnimation(float to)
	{
		 // The target is measured from the current clip y: at y 1 with two flips it is 1 - 0.668 =
		 // 0.332, reached in steps of 0.01 a frame, about 67 frames.
		 to = (FillNos.ClipRect.y - to);
		// Filling stops when nitro starts burning or the button is hidden.
		while(nosGameObj.activeSelf && !isNosDessipating && FillNos.ClipRect.y > to) 
		{
			yield return new WaitForEndOfFrame();
			FillNos.ClipRect = new Rect(0,Mathf.Clamp(FillNos.ClipRect.y-NosAnimationRate,0,1),1,1);
		}
		FillNos.ClipRect = new Rect(0,to,1,1);
	}
	
	// Apply the nos to car (on touch event)
	public IEnumerator ApplyNosToCar()
	{
		if(nosGameObj.activeSelf)
		{
			// Needs some charge, that is clip y below 1; the burn then raises y by 0.005 a frame
			// until empty, pushing the car each frame.
			if(FillNos.ClipRect.y < 1)
			{
				nosCount++;
				isNosDessipating = true;
				isNosSoundRunning = true;
				StopCoroutine(ReduceSoundOfCarOnAccel());
				// Hiding schedules HideNosGameObj in 3 seconds; ShowNosParticles then cancels
				// that, so the flame object stays visible.
				HideNosParticles();
				ShowNosParticles(0);
				forwardThrust = nosThrustValue;
				while(FillNos.ClipRect.y < 1)
				{
					yield return new WaitForEndOfFrame();
					FillNos.ClipRect = new Rect(0,FillNos.ClipRect.y+NosDecRate,1,1);
					if(FillNos.ClipRect.y > 1)
					{
						FillNos.ClipRect = new Rect(0,1,1,1);
					}
					AddNos(forwardThrust);
				}
				isNosDessipating 	= false;
				HideNosParticles();
				nosGameObj.SetActive(false);
				CancelInvoke("TurnOffNosSound");
				// Sound stays raised for half a second after the gauge empties.
				Invoke("TurnOffNosSound",0.5f);
			}
		}
	}
	
	// This method make the nos empty.
	public void MakeNosEmpty()
	{
		StopCoroutine(ShowNosFillAnimation(0));
		StopCoroutine(ApplyNosToCar());
		isNosDessipating 	= false;
		// Resets the gauge to empty and hides the button and flames.
		FillNos.ClipRect = new Rect(0,1,1,1);
		HideNosParticles();
		nosGameObj.SetActive(false);
	}
	
	// Turns off the Nos sound
	private void TurnOffNosSound()
	{
		isNosSoundRunning = false;
		// Fades the engine only if no pedal is held; otherwise the pedal handlers manage the
		// sound.
		if(currInput == 0)
		{
			StartCoroutine(ReduceSoundOfCarOnAccel());
		}
	}
	
	// Show nos particles
	void ShowNosParticles(int index)
	{
		CancelInvoke("HideNosGameObj");
		nosGameObjArr[index].SetActive(true);
		ParticleSystem[] rightBackFireParticle = nosGameObjArr[index].GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in rightBackFireParticle)
		{
			p.emissionRate = 100;
		}
	}
	
	// Hide nos particles
	void HideNosParticles()
	{
		foreach(GameObject gameObj in nosGameObjArr)
		{
			ParticleSystem[] rightBackFireParticle = gameObj.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p in rightBackFireParticle)
			{
				p.emissionRate = 0;
			}
			// Runs once per element, so several hide calls are queued 3 seconds ahead.
			Invoke("HideNosGameObj",3);
		}
	}
	
	int runningCarReduceThread;
	
	// On car fell down
	public void OnCarFellDown()
	{
		currInput =0;
		statcrashCount++;
	}
	
	// Set the flip count of the car
	public void OnFlip(int flipCount)
	{
		statflipCount = statflipCount + flipCount;
	}
	
	// On race strat gets called on start of the countdown.
	public void OnRaceStart()
	{
		// Time since level load when the countdown starts; finish time is measured from this.
		timeSinceStart = Time.timeSinceLevelLoad;
	}
	
	// Called when race finishes
	public void OnRaceFinish()
	{
		statfinishTime = Time.timeSinceLevelLoad - timeSinceStart;
	}
	
	// Freezs the rotation and velocity on collision with the wall
	public void OnCarFreez()
	{
		bodyRigidBody.velocity = new Vector2(0,0);
		hingeBack.GetComponent<Rigidbody2D>().freezeRotation = true;
		hingeFront.GetComponent<Rigidbody2D>().freezeRotation = true;
	}
	private float timeSinceStart;
	
	
	[SerializeField]public int statPosition = 1;	// Statisctics on current position
	[SerializeField]public float statfinishTime;	// Statisctics on car finshtime
	[SerializeField]public int statflipCount;		// Statisctics on flip count
	[SerializeField]public int statcrashCount;		// Statisctics on crash count
	
	// Get the current position of the car in the race
	public int GetPosition()
	{
		// Rank is 1 plus the number of opponents whose body x is ahead of this car's.
		statPosition = 1;
		if(carCtrlOpponentArr != null)
		{
			foreach(CarControllerOpponent carCtrl in carCtrlOpponentArr)
			{
				if(carCtrl.body.position.x - body.position.x > 0)
				{
					statPosition++;
				}
			}
		}
		return statPosition;
	}
	
	// Get the no of opponent in the race
	public int GetNoOfOpponents()
	{
		return carCtrlOpponentArr.Length;
	}
	
	// Get total nos used in the race
	public int GetAppliedNosCount()
	{
		return nosCount;
	}
	
	// Hide all the nos game objects
	private void HideNosGameObj()
	{
		foreach(GameObject gameObj in nosGameObjArr)
		{
			gameObj.SetActive(false);
		}
	}
	
	public void SetMetersInFrontText()
	{
		
		float val = 0;
		float nearestBack = -10000000;
		float neartestFront = 10000000;
		
		foreach(CarControllerOpponent carCtrl in carCtrlOpponentArr)
		{
			val = (carCtrl.body.position.x - body.position.x);
			
			// Only off-screen opponents count; the sentinels ±10,000,000 mean none was found on
			// that side.
			if(!carCtrl.body.GetComponent<OpponentOnRenderer>().isVisible && val >= 0 && neartestFront > val )
			{
				neartestFront = val;
			}
			
			if(!carCtrl.body.GetComponent<OpponentOnRenderer>().isVisible && val <= 0 && nearestBack < val)
			{
				nearestBack = val;
			}
		}
		
		if(neartestFront != 10000000)
		{
			// An opponent 35.7 ahead shows "35 m >>"; one at -12.4 truncates to -12 and shows "<<
			// 12 m".
			metersInfront.text = ((int)neartestFront + " m >>");
		}
		else
		{
			metersInfront.text = string.Empty;
		}
		metersInfront.Commit();
		
		
		
		if(nearestBack != -10000000)
		{
			metersInBack.text = ("<< " + -((int)nearestBack) + " m");
		}
		else
		{
			metersInBack.text = string.Empty;
		}
		metersInBack.Commit();
	} 
	
	
	private tk2dTextMesh metersInfront;
	private tk2dTextMesh metersInBack;
	
	private void CheckIfAnyCarIsCloserThenOverTake()
	{
		float val = 0;
		foreach(CarControllerOpponent carCtrl in carCtrlOpponentArr)
		{
			// Uses the opponent's absolute local x minus this car's local x; the first opponent
			// between -20 and 100 sets the overtake cap and stops the loop.
			val = (Mathf.Abs(carCtrl.body.localPosition.x) - body.localPosition.x);
			
			if(val >= -20 && val <= 100)
			{
				tyreMaxRotSpeed = overtakeTyreMaxRotSpeed;
				break;
			}
			else
			{
				tyreMaxRotSpeed = orignalTyreMaxRotSpeed;
			}
		}
	}

	private GameObject[] opponentCarGObjsArr;
	private CarControllerOpponent[] carCtrlOpponentArr;
	
	
	
	private void AddDownForce(float downF)
	{
		if((IsFrontTyreTouchingGround || IsBackTyreTouchingGround) && (currInput == 1 || currInput == -1))
		{
			// Angle is body z minus 90 degrees, in radians; at z 0 it gives a relative force of
			// (0, -downF), and at z 30 it gives (0.5, -0.866) times downF.
			double angle = ((body.transform.localEulerAngles.z - 90) * Mathf.PI) / 180;
			bodyRigidBody.AddRelativeForce(new Vector2(Mathf.Cos((float)angle) * downF, Mathf.Sin((float)angle) * downF));
		}
	}
	private void AddNos(float thrustVal)
	{
		// Pushes along the body's facing only when z is within 90 degrees of level, 0 to 90 or 270
		// to 360.
		if((body.transform.eulerAngles.z >= 0 && body.transform.eulerAngles.z <= 90) || (body.transform.eulerAngles.z <= 360 && body.transform.eulerAngles.z >= 270))
		{
			bodyRigidBody.AddForce(body.transform.right * forwardThrust * 0.8f);
		}
	}
	
	public GameObject[] nosGameObjArr;
	private GamePlaySceneHandler gamePlaySceneHandler;
	
	/// <summary>
	/// True while nitro burns; it halts the fill animation and down force.
	/// </summary>
	public bool isNosDessipating; 
	public Rigidbody2D bodyRigidBody;
	
	private BoxCollider2D[] bodyCollidersArr;
	bool isbothTyreTouchingGround = false;

	
	
	/// <summary>
	/// Makes sure the take-off spin reset happens only once per jump.
	/// </summary>
	private bool isInAirForFirstFrame = false;
	
	float velBody;
	public IEnumerator nosCoroutine;
	
	private Rigidbody2D tyreR;
}
