/*
 * Drives an opponent car each frame: while CarControllerOpponent allows it, the car accelerates
 * and its body's Rigidbody2D gets torque pushing it back toward level. In the air a nearly level
 * body is frozen in rotation; on the ground the freeze is lifted and a stronger torque counters
 * large tilts.
 */
using UnityEngine;

public class AICar : MonoBehaviour
{
    CarControllerOpponent carCtrlOpp;
    private float angularTorque = 1000.0f;
    private float angularTorqueOnGround = 4000.0f;

    public float adjustmentAngularFactor = 1.0f;

    private int fpsDelay = 10;
    private int currFpsDelay;
    private Rigidbody2D bodyR2D;

    GamePlaySceneHandler gameplaySceneHandler;
    
	void Start ()
    {
        // Start needs a CarControllerOpponent on this object whose body carries a Rigidbody2D, and
        // a scene object named SceneRoot with a GamePlaySceneHandler.
        carCtrlOpp = transform.GetComponent<CarControllerOpponent>();
        bodyR2D = carCtrlOpp.body.GetComponent<Rigidbody2D>();
        gameplaySceneHandler = GameObject.Find("SceneRoot").GetComponent<GamePlaySceneHandler>();
	}

	void Update ()
    {

        if (carCtrlOpp.isOpponentCarRunnable)
        {
            carCtrlOpp.OnAccel();
            AdjustRotationalOfCar();
        }
    }

    private void AdjustRotationalOfCar()
    {
        if(!carCtrlOpp.IsBackTyreTouchingGround && !carCtrlOpp.IsFrontTyreTouchingGround)
        {
            
            // localEulerAngles.z lies in [0, 360), so while airborne z = 120 gets a torque of
            // -1000 and z = 350 gets +1000.
            if (carCtrlOpp.body.localEulerAngles.z >= 0 && carCtrlOpp.body.localEulerAngles.z <= 30)
            {
                bodyR2D.angularVelocity = 0;
                // The rotation stays frozen until a tyre touches the ground, where fixedAngle is
                // cleared.
                bodyR2D.fixedAngle = true;
            }
            else if (carCtrlOpp.body.localEulerAngles.z > 30 && carCtrlOpp.body.localEulerAngles.z <= 180)
            {
                bodyR2D.AddTorque(-angularTorque);
            }
            else
            {
                bodyR2D.AddTorque(angularTorque);
            }
        }
        else if(carCtrlOpp.IsBackTyreTouchingGround || carCtrlOpp.IsFrontTyreTouchingGround)
        {
            if (carCtrlOpp.body.localEulerAngles.z > 89 && carCtrlOpp.body.localEulerAngles.z <= 180)
            {
                bodyR2D.AddTorque(-angularTorqueOnGround);
            }
            else if (carCtrlOpp.body.localEulerAngles.z > 180 && carCtrlOpp.body.localEulerAngles.z <= 270)
            {
                bodyR2D.AddTorque(angularTorqueOnGround);
            }
            
            currFpsDelay = 0;
            bodyR2D.fixedAngle = false;
        }
    }
}
