/*
 * Base for per-scene handlers: holds a pause flag and empty virtual hooks for touch enter, touch
 * leave and click that subclasses may override.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseSceneHandler : MonoBehaviour 
{
    public bool isPaused;

    public virtual void OnTouchEnter(PointerEventData eventData, GameObject touchedGameObj)
    {

    }

    public virtual void OnTouchLeave(PointerEventData eventData, GameObject touchedGameObj)
    {

    }

    public virtual void OnClick(GameObject clickedGameObj)
    {
        
    }
}
