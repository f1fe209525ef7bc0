/*
 * Turns the base class's screen touch callbacks into button and scroll events on the object under
 * the finger. The object hit at touch start, and its DalrorenTouchEventHandler, are kept for the
 * rest of the touch. That start object gets the press animation, the swipe start, move and end
 * calls, and the click. The object under the finger on later frames only decides whether swipe
 * calls are passed on and whether the press animation is reset. Raycasts use screen coordinates;
 * positions are converted to world space afterwards for scrolling and for the click distance.
 */
using UnityEngine;

public class DalrorenEventListener : DalrorenTouchHandler {

    [SerializeField]
    public GameObject                   touchStartGObj;
    [SerializeField]
    public GameObject                   currTouchedGObj;
    [SerializeField]
    private DalrorenTouchEventHandler     touchStartDalrorenEvent;
    [SerializeField]
    private DalrorenTouchEventHandler     touchMoveDalrorenEvent;
    private Vector3                     touchInitialPos;

    [SerializeField]
    public bool                         canTakeTouch = true;
    
    /// <summary>
    /// This is the largest world-space distance between touch start and release that still counts
    /// as a click.
    /// </summary>
    float                               CLICK_SENSITIVITY_ERROR = 0.1f;
    
    void Start() {
        OnStart();
    }

    protected override void OnTouchStart(Vector3 tapPosition, ScreenTouchType touchType) {   
        if (canTakeTouch) {
            // The raycast needs the screen position, so it runs before tapPosition is overwritten
            // with its world position.
            touchStartGObj = GetTouchedGameObj(tapPosition);
            tapPosition = ConvertScreenToWorld(tapPosition);
            touchInitialPos = tapPosition;

            if (touchStartGObj != null) {
                touchStartDalrorenEvent = touchStartGObj.GetComponent<DalrorenTouchEventHandler>();
                if (touchStartDalrorenEvent != null) {
                    touchStartDalrorenEvent.AnimationOnTouchStart();
                    if (touchStartDalrorenEvent.eventListenType == DalrorenTouchEventHandler.EventListenType.Scrollable ||
                        touchStartDalrorenEvent.eventListenType == DalrorenTouchEventHandler.EventListenType.ScrollabelAndClickable) {
                        touchStartDalrorenEvent.OnSwipeStart(tapPosition, touchStartGObj);
                    }
                }
            }
        }
    }

    protected override void OnTouchMoved(Vector3 tapPosition, Vector3 deltaMove, float duration, ScreenTouchType touchType) {
        // Moves are ignored unless the touch started on an object that has an
        // DalrorenTouchEventHandler.
        if (canTakeTouch && touchStartGObj != null && touchStartDalrorenEvent != null) {
            currTouchedGObj = GetTouchedGameObj(tapPosition);
            tapPosition = ConvertScreenToWorld(tapPosition);

            // Dragging off the start object undoes its scale animation; dragging back onto it does
            // not scale it again.
            CheckForTouchOut(tapPosition, currTouchedGObj);

            if (currTouchedGObj != null) {
                touchMoveDalrorenEvent = currTouchedGObj.GetComponent<DalrorenTouchEventHandler>();
                if (touchMoveDalrorenEvent != null) {
                    if (touchMoveDalrorenEvent.eventListenType == DalrorenTouchEventHandler.EventListenType.Scrollable ||
                        touchMoveDalrorenEvent.eventListenType == DalrorenTouchEventHandler.EventListenType.ScrollabelAndClickable) {
                        // Swipes always go to the start object's handler, which forwards them to
                        // its scroll handler, even when the finger is over another scrollable
                        // cell.
                        touchStartDalrorenEvent.OnSwipe(tapPosition, touchStartGObj);
                    }
                }
            }
        }
    }

    protected override void OnTouchEnd(Vector3 tapPosition, float duration, ScreenTouchType touchType) {
        if (canTakeTouch && touchStartGObj != null && touchStartDalrorenEvent != null) {
            currTouchedGObj = GetTouchedGameObj(tapPosition);
            tapPosition = ConvertScreenToWorld(tapPosition);

            // A click needs the release to land over the same object the touch started on, plus
            // the distance check in TriggerEventOnTouchEnd.
            if (currTouchedGObj == touchStartGObj) {
                TriggerEventOnTouchEnd(touchInitialPos, tapPosition, touchStartDalrorenEvent);
            }
            
            if (touchStartDalrorenEvent != null) {
                touchStartDalrorenEvent.AnimationOnTouchEnd();
            }

            if (currTouchedGObj != null) {
                touchMoveDalrorenEvent = currTouchedGObj.GetComponent<DalrorenTouchEventHandler>();
            
                if (touchMoveDalrorenEvent != null) {
                    if (touchMoveDalrorenEvent.eventListenType == DalrorenTouchEventHandler.EventListenType.Scrollable ||
                        touchMoveDalrorenEvent.eventListenType == DalrorenTouchEventHandler.EventListenType.ScrollabelAndClickable) {
                        
                        touchStartDalrorenEvent.OnSwipeEnd(tapPosition, touchStartGObj);
                    }

                    // The object under the finger at release is also reset, which covers the case
                    // where it differs from the start object.
                    touchMoveDalrorenEvent.AnimationOnTouchEnd();
                }
            }
        }
    }

    private void CheckForTouchOut(Vector3 tapPosition, GameObject touchedGObj) {
        if (touchedGObj != touchStartGObj) {
            touchStartDalrorenEvent.ResetAnimation();
        }
    }

    private void TriggerEventOnTouchEnd(Vector3 initialPos, Vector3 finalPos, DalrorenTouchEventHandler dalrorenEventHandler) {
        // Both points are world positions, so a start at (0, 0) and a release at (0.06, 0.08) are
        // 0.1 apart and the click still fires.
        if (Vector3.Distance(initialPos, finalPos) <= CLICK_SENSITIVITY_ERROR) {
            dalrorenEventHandler.SendMessageOnClick();
        }
    }
}
