/*
 * Forwards pointer enter, pointer exit and click events on this object to the BaseSceneHandler on
 * SceneRoot. It passes its own GameObject, so the handler can branch on its name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchHandler : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler{
	BaseSceneHandler baseSceneHandler;
	// Use this for initialization
	void Start () {
		baseSceneHandler = GameObject.Find("SceneRoot").GetComponent<BaseSceneHandler>();
	}
	
	public void OnPointerEnter (PointerEventData eventData){
		baseSceneHandler.OnTouchEnter(eventData, gameObject);
	}

	public void OnPointerExit (PointerEventData eventData){
		baseSceneHandler.OnTouchLeave(eventData, gameObject);
	}

	public void OnClick(){
		baseSceneHandler.OnClick(gameObject);
	}
}
