/*
 * A per-object touch target driven by the listener. It scales the object while pressed. It reports
 * clicks by sending an OnClick message, with this object as the argument, to the SceneRoot object.
 * It forwards swipe calls to the scroll handler that registered itself here.
 */
using UnityEngine;

public class DalrorenTouchEventHandler : MonoBehaviour
{
    public enum EventListenType {OnClick = 1, ScrollabelAndClickable = 2, Scrollable = 3};
    public enum AnimationType {None = 1, Scale = 2};

    public EventListenType          eventListenType;
    public AnimationType            animType;

    private string                  EventName = "OnClick";
    private GameObject              EventGameObject;

    public DalrorenScollHandler       DalrorenScrollHandler;
    /// <summary>
    /// Captured in Start, so every reset returns to the unpressed scale no matter how many presses
    /// scaled it.
    /// </summary>
    private Vector3                 initialScale;
    public float                    scaleFactor = 1.2f;

    // Use this for initialization
    void Start()
    {
        initialScale = transform.localScale;
        EventGameObject = GameObject.Find("SceneRoot");
    }

    public void ResetAnimation() {
        if (animType == AnimationType.Scale) {
            transform.localScale = initialScale;
        }
    }

    public void AnimationOnTouchStart() {
        if (animType == AnimationType.Scale) {
            // This multiplies the current scale, so a second start before an end grows it again: 1
            // becomes 1.2, then 1.44.
            transform.localScale = transform.localScale * scaleFactor;
        }
    }

    public void AnimationOnTouchEnd() {
        if (animType == AnimationType.Scale) {
            transform.localScale = initialScale;
        }
    }

    public void OnTouchOut() {
        ResetAnimation ();
    }

    public void SendMessageOnClick()
    {
        if (EventGameObject != null && !string.IsNullOrEmpty(EventName))
        {
            // SendMessage calls every OnClick method on SceneRoot's components, passing the
            // clicked object.
            EventGameObject.SendMessage(EventName, gameObject);
        }
    }

    public void OnSwipeStart(Vector3 tapPosition, GameObject touchStartGObj) {
        // DalrorenScrollHandler is only set by a scroll handler's Start, so a Scrollable object
        // must be one of that handler's cells or its background.
        DalrorenScrollHandler.OnSwipeStart (tapPosition, touchStartGObj);
    }

    public void OnSwipe(Vector3 tapPosition, GameObject touchedGObj) {
        DalrorenScrollHandler.OnSwipe (tapPosition, touchedGObj);
    }

    public void OnSwipeEnd(Vector3 tapPosition, GameObject touchedGObj) {
        DalrorenScrollHandler.OnSwipeEnd (tapPosition, touchedGObj);
    }
}
