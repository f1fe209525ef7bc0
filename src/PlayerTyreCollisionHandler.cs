/*
 * Tracks whether a tyre touches objects tagged Terrain and supplies its drive torque. A tyre whose
 * name contains Back also runs a per-frame raycast loop, and the camera reads the height that loop
 * measures. GetTyreCurrentTorque ramps the torque up on each call unless SetTimeBeforeMoving has
 * paused it, and OnAccel applies a torque only while the wheel spins within a limit.
 */
using UnityEngine;
using System.Collections;

public class PlayerTyreCollisionHandler : MonoBehaviour
{
    public bool isTouching;
    public float distanceFromGround;
           

    private float tyreTorqueIncrementRate = 0;
    
    private float currTyreTorque = 0;

    private float tyreMinTorque = 70;
    private float tyreMaxTorque = 100;
    private float tyreTorqueDivisions = 10;

    private float tyreMaxRotSpeed = 2000;

    private Rigidbody2D tyreRBody; // Tyre game object's Rigidbody2D component.
    public Rigidbody2D carRigidBody; // Rigidbody of the car

    private float tyreRadius;

    public bool isCurrTorqueAllowed = true;

    void OnEnable()
    {
        // Should get the distance frin ground - Back tyre alone
        if (gameObject.name.Contains("Back"))
        {
            StartCoroutine(CalculateDistanceFromGround());
        }

    }


    // Use this for initialization
    void Start()
    {
        // To calculate distance from ground - Back tyre alone
        if (gameObject.name.Contains("Back"))
        {
            StartCoroutine(CalculateDistanceFromGround());
        }        

        // Calculate the tyre radius from the tyreCollider radius
        tyreRadius = this.GetComponent<CircleCollider2D>().radius * this.transform.localScale.x + 0.1f;

        // Get the rigidbody2D of the tyre
        tyreRBody = transform.GetComponent<Rigidbody2D>();


        // Calculate the torque increment
        tyreTorqueIncrementRate = (tyreMaxTorque - tyreMinTorque) / tyreTorqueDivisions;
    }


    void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.gameObject.tag == "Terrain")
        {
            isTouching = true;
        }
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Terrain")
        {
            isTouching = false;
        }
    }

    IEnumerator CalculateDistanceFromGround()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            // The ray length is not limited, because the distance parameter is left at its default
            // and the length of the direction vector does not count.
            RaycastHit2D rayCastHit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - tyreRadius), Vector2.down * 100);
            Debug.DrawRay(new Vector2(transform.position.x, transform.position.y - tyreRadius), Vector2.down * 100);
            distanceFromGround = rayCastHit.distance;
        }
    }

    /// <summary>
    /// Pauses torque for t seconds by clearing the ramp, blocking it, and scheduling one unblock.
    /// CancelInvoke stops an earlier scheduled unblock from lifting the pause too early.
    /// </summary>
    public void SetTimeBeforeMoving(float t)
    {
        currTyreTorque = 0;
        isCurrTorqueAllowed = false;

        CancelInvoke("SetIsCurrTorqueAllowed");
        Invoke("SetIsCurrTorqueAllowed", t);
    }

    public void SetIsCurrTorqueAllowed()
    {        
        isCurrTorqueAllowed = true;
    }

    public float GetTyreCurrentTorque()
    {
        // With a step of (100-70)/10 = 3, the first call goes from 0 to 3, which is clamped up to
        // 70. Later calls give 73, 76 and so on, reaching 100 on the eleventh call and staying
        // there.
        if (isCurrTorqueAllowed)
        {
            currTyreTorque += tyreTorqueIncrementRate;
            currTyreTorque = Mathf.Clamp(currTyreTorque, tyreMinTorque, tyreMaxTorque);
        }
        else
        {
            return 0;
        }





        return currTyreTorque;
    }

    public void OnAccel(float rotationMaxVelocity, float torque)
    {
        // Comparing absolute values makes the limit work for spin in either direction.
        if(Mathf.Abs(tyreRBody.angularVelocity) <= Mathf.Abs(rotationMaxVelocity))
        {
            tyreRBody.AddTorque(torque);
        }
    }


    public void JamTyre(bool isJammed)
    {
        // Lock or unlock the tyre rotation
        transform.GetComponent<Rigidbody2D>().fixedAngle = isJammed;        
    }

    /// <summary>
    /// This does not cancel an unblock scheduled by SetTimeBeforeMoving, so that call still runs
    /// later.
    /// </summary>
    public void Reset()
    {
        isCurrTorqueAllowed = true;
        currTyreTorque = 0;
        

    }
}
