/*
 * Polls the mouse or touch input each frame and turns it into start, move and end callbacks for a
 * subclass, plus a one-time long-press callback. While platformIsEditor is true, mouse button 0
 * acts as the finger; otherwise only the last entry in Input.touches is followed. Positions passed
 * to subclasses are screen pixels, and GetTouchedGameObj and ConvertScreenToWorld supply the hit
 * object and the world position. Long-press state and touchType are cleared when the touch ends.
 */
using UnityEngine;

public abstract class DalrorenTouchHandler : MonoBehaviour {

    public enum ScreenTouchType {TouchNormal = 0, TouchLong = 1};

	[SerializeField] protected Camera cam;
    private bool touchStarted;

    private bool touchIsMoving;
    private float touchStartTime;
    private float duration;
    /// <summary>
    /// Holds the world point of the last raycast hit, and is left unchanged when nothing is hit.
    /// </summary>
    public Vector3 collisionVector;
    private ScreenTouchType touchType;

    /// <summary>
    /// The number of seconds a press must last, while staying within touchLongSensitivity pixels of
    /// where it began, to count as long.
    /// </summary>
    [SerializeField]
    protected float touchLongTriggTime;
    private bool touchLongIsDone;

    protected abstract void OnTouchStart(Vector3 tapPositon, ScreenTouchType touchType);
    protected abstract void OnTouchMoved(Vector3 tapPosition, Vector3 deltaMove, float duration, ScreenTouchType touchType);
    protected abstract void OnTouchEnd(Vector3 tapPosition, float duration, ScreenTouchType touchType);

    Vector3 initialMousePos = Vector3.zero;
    Vector3 currMousePos = Vector3.zero;
    Vector3 prevMousePos = Vector3.zero;
    Vector3 deltaMove = Vector3.zero;
    /// <summary>
    /// When true, mouse move callbacks fire only on frames where the pointer moved; it is set back
    /// to true at every touch end.
    /// </summary>
    bool checkPosChange = true;

	private bool platformIsEditor = true;

	[SerializeField]
	protected float					touchLongSensitivity = 20;

	public bool CheckPosChange {
		get { return checkPosChange; }
		set { checkPosChange = value; }
	}
    
    /// <summary>
    /// Subclasses must call this themselves, because Update does not.
    /// </summary>
    protected void OnStart() {
        Input.multiTouchEnabled = true;

        GameObject uiRoot = GameObject.Find("UI Root");

        if (uiRoot != null && uiRoot.GetComponent<Rigidbody>() != null)
        {
            Destroy(uiRoot.GetComponent<Rigidbody>());
        }
    }

    protected virtual void OnTouchLong() {

    }

    protected Vector3 ConvertScreenToWorld(Vector3 tapPosition) {
        return cam.ScreenToWorldPoint(tapPosition);
    }

    protected GameObject GetTouchedGameObj(Vector3 tapPosition) {
        if (cam != null) {
            RaycastHit hit;
            // Only 3D colliders within the camera's clip range can be hit.
            if (Physics.Raycast(cam.ScreenPointToRay(tapPosition), out hit, cam.farClipPlane - cam.nearClipPlane)) {
                collisionVector = hit.point;
                return hit.transform.gameObject;
            } else {
                return null;
            }
        } else {
            return null;
        }
    }

    void Update() {   
		if (platformIsEditor) {
			currMousePos = Input.mousePosition;
			duration = Time.time - touchStartTime;
			// Taken before any state changes, so this is the pointer's movement since the previous
			// frame's prevMousePos.
			deltaMove = currMousePos - prevMousePos;

			for(int i = 0; i < 1; i++) {
				if (Input.GetMouseButton (0)) {
					if (!touchStarted) {
                        currMousePos = Input.mousePosition;
						touchStarted = true;
						prevMousePos = currMousePos;
                        initialMousePos = currMousePos;
						touchStartTime = Time.time;
						OnTouchStart (currMousePos, touchType);
					} else {
						touchIsMoving = true;
                        SetTouchTypeAndTriggerEvent();

						prevMousePos = currMousePos;

                        if (checkPosChange) {
                            if (deltaMove != Vector3.zero) {
                                OnTouchMoved (currMousePos, deltaMove, duration, touchType);
                            }
                        } else {
                            OnTouchMoved (currMousePos, deltaMove, duration, touchType);
                        }
					}
				} else {
					if (touchStarted || touchIsMoving) {
                        OnTouchEnd (currMousePos, duration, touchType);
                        ResetAllVarOnTouchEnd();
					}
				}
			}
		} else {
			Touch[] touches = Input.touches;
			duration = Time.time - touchStartTime;
			// Computed before currMousePos is read for this frame, so on touch devices it is the
			// change between the previous two frames.
			deltaMove = currMousePos - prevMousePos;
			for(int i = 0; i < touches.Length; i++) {
				if (i == touches.Length - 1) {
					currMousePos = Input.GetTouch(i).position;
					if (Input.GetTouch(i).phase == TouchPhase.Began) {
						prevMousePos = currMousePos;
                        initialMousePos = currMousePos;
						touchStartTime = Time.time;
						OnTouchStart(currMousePos, touchType);
					} else if (Input.GetTouch(i).phase == TouchPhase.Moved || Input.GetTouch(i).phase == TouchPhase.Stationary) {
                        SetTouchTypeAndTriggerEvent();
						prevMousePos = currMousePos;

                        OnTouchMoved(currMousePos, deltaMove, duration, touchType);
					} else {
                        OnTouchEnd(currMousePos, duration, touchType);
                        ResetAllVarOnTouchEnd();
					}
				}
			}
		}
    }

    void SetTouchTypeAndTriggerEvent() {
        float distMoved = Vector3.Distance(initialMousePos, currMousePos);

        if (!touchLongIsDone && distMoved <= touchLongSensitivity) {
            // With a sensitivity of 20 and a trigger time of 0.5, a press held for 0.6 s that
            // drifted 12 pixels fires OnTouchLong once; touchLongIsDone blocks repeats until the
            // touch ends.
            if (duration >= touchLongTriggTime) {
                touchType = ScreenTouchType.TouchLong;           
                OnTouchLong();
                touchLongIsDone = true;
            }
        }
    }

    void ResetAllVarOnTouchEnd() {
        touchStarted = false;
        touchIsMoving = false;
        touchLongIsDone = false;
        touchType = ScreenTouchType.TouchNormal;
        prevMousePos = Vector3.zero;
        initialMousePos = Vector3.zero;
        checkPosChange = true;
    }
}
