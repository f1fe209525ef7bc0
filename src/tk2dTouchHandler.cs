/*
 * Forwards pointer enter, exit and click on this object to the BaseSceneHandler on the object
 * named SceneRoot, looked up once in Start; enter and exit pass null first.
 */
using UnityEngine;

public class tk2dTouchHandler : MonoBehaviour
{
    private BaseSceneHandler baseSceneHandler;

    // Use this for initialization
    void Start()
    {
        baseSceneHandler = GameObject.Find("SceneRoot").GetComponent<BaseSceneHandler>();
    }

    public void OnPointerEnter()
    {
        baseSceneHandler.OnTouchEnter(null, this.gameObject);
    }

    public void OnPointerExit()
    {
        baseSceneHandler.OnTouchLeave(null, this.gameObject);
    }

    public void OnClick()
    {
        baseSceneHandler.OnClick(this.gameObject);
    }
}
