/*
 * Zooms the orthographic camera out as the back tyre rises above the ground and keeps the camera
 * tracking the car. Unity does not call OnUpdate by itself, so some other code has to call it. It
 * does nothing until Start has found the scene handler and the handler allows following.
 */
using UnityEngine;

public class MainCameraController : MonoBehaviour
{
    public CarController playerCarCtrl; // Player car controller
    public Transform playerCarTrans;
    public Camera playerCamera;

    public Rigidbody2D carRigidbody; // Player car rigidbody2D


    private float minZoom = (22 * GamePlaySceneHandler.GAME_SCALE);
    private float maxZoom = (45 * GamePlaySceneHandler.GAME_SCALE);
    private float minVel = 0;
    private float maxVel = 20;
    private float velFactor;
    private float velDiff;
    private float zoomSpeed = 0.005f;


    private Vector3 moveDirection = Vector3.zero;

    private GamePlaySceneHandler gamePlaySceneHandler;// Get access to gameplay scene handler

    public PlayerTyreCollisionHandler backTyreCollisionHandler;

    void Start()
    {
        gamePlaySceneHandler = GameObject.Find("SceneRoot").GetComponent<GamePlaySceneHandler>();

        // This is zoom per unit of height. With GAME_SCALE s, a zoom range of 23*s spread over
        // heights 0 to 20 gives 1.15*s per unit.
        velFactor = (maxZoom - minZoom) / (maxVel - minVel);
        velDiff = maxVel - minVel;


    }

    public void OnUpdate()
    {
        if (gamePlaySceneHandler != null && playerCamera != null && gamePlaySceneHandler.canFollowCamera)
        {
            // Zoom according to the back tyre's distance from the ground
            float clampVel = Mathf.Clamp(backTyreCollisionHandler.distanceFromGround, minVel, maxVel);

            float velDiff2 = (clampVel - minVel);

            // For example, a height of 10 gives 22*s + 10*1.15*s = 33.5*s. Heights of 20 or more
            // give maxZoom.
            float zoomFinal = Mathf.Clamp((minZoom + (velDiff2 * velFactor)), minZoom, maxZoom);




            // Each call closes only 0.5% of the gap to the target, so the zoom eases in over many
            // calls.
            playerCamera.orthographicSize = Mathf.Lerp(playerCamera.orthographicSize, zoomFinal, zoomSpeed);
            // Keeps the camera's own z and sets it 20*GAME_SCALE ahead of the car in x, at the
            // car's height.
            playerCamera.transform.position = new Vector3(playerCarTrans.position.x + (20 * GamePlaySceneHandler.GAME_SCALE), playerCarTrans.position.y, playerCamera.transform.position.z);

        }
    }
}
