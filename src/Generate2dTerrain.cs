/*
 * Builds the stage's terrain and applies its theme settings at runtime. One frame after Start,
 * OnStart looks up the scene objects it needs, moves the back collider behind the player car,
 * starts InstantiateTerrain and applies theme gravity, colour, clouds, particles and friction.
 * InstantiateTerrain reads a comma-separated list of piece indices for the current theme and
 * stage. It then lays out a start piece, the chosen middle pieces and an end piece in a row and
 * records where the race ends. Per-theme arrays are read at themeIndex - 1, so themeIndex counts
 * from 1.
 */
using UnityEngine;
using System.Collections;

public class Generate2dTerrain : MonoBehaviour
{

    public tk2dSprite bgSprite;
    public GameObject cloudParent;
    public Color[] themeColorArr;
    public GameObject[] particleSystemArr;
    public PhysicsMaterial2D physicsMat;
	public Configration config;

    private GameObject gamePanel;
    public GameObject middleTerrainParent;
    private GameObject TerrainStartBackCollider;

    /// <summary>
    /// Per-theme physics and visual settings, each with ten entries for themes 1 to 10.
    /// </summary>
    private float[] frictionArr = new float[10] { 0.7f, 0.8f, 0.4f, 0.7f, 0.7f, 0.7f, 0.7f, 0.78f, 0.78f, 0.78f };
    private float[] bouncinessArr = new float[10] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
    private float[] gravityArr = new float[10] { -60f, -60f, -60f, -62f, -63f, -64f, -65f, -66f, -67f, -68f };
    private bool[] isCloudVisibleArr = new bool[10] { true, true, true, true, true, true, true, true, true, true };
    private bool[] isParticleVisibleArr = new bool[10] { false, false, false, false, false, false, false, false, false, false };

    /// <summary>
    /// Layout values per theme: start x, horizontal step between pieces, start y and the drop in y
    /// per placed piece.
    /// </summary>
    private float[] themeXInitial = new float[11] { 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f };
    private float[] themeXSpace = new float[13] { 588f, 588f, 588f, 588f, 588f, 588f, 588f, 588f, 588f, 588f, 588f, 588f, 588f };
    private float[] themeYPos = new float[11] { -251.6f, -251.6f, -251.6f, -251.6f, -251.6f, -251.6f, -251.6f, -251.6f, -251.6f, -251.6f, -251.6f };
    private float[] themeYDiff = new float[12] { 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f, 0.3f };

    private GamePlaySceneHandler gamePlaySceneHandler;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine (OnStart ());
    }

    IEnumerator OnStart()
    {
        yield return null;
		gamePlaySceneHandler = GameObject.Find ("SceneRoot").GetComponent<GamePlaySceneHandler>();
		gamePanel=GameObject.Find ("GamePanel");
		TerrainStartBackCollider = GameObject.Find("TerrainStartBackCollider");
		Transform playerCar = GameObject.Find ("PlayerCar").transform;
		// Puts the back collider 60 units behind the player car on x, keeping its own y and z.
		TerrainStartBackCollider.transform.localPosition = new Vector3 (playerCar.localPosition.x - 60, TerrainStartBackCollider.transform.localPosition.y, TerrainStartBackCollider.transform.localPosition.z);
		StartCoroutine (InstantiateTerrain ());
        SetThemeValues();
    }

    public void SetThemeValues()
    {
        // Gravity is set on Physics2D globally, so it affects every 2D body in the scene. For
        // theme 4 it becomes -62 times GAME_SCALE.
        Physics2D.gravity = new Vector2(0, gravityArr[gamePlaySceneHandler.themeIndex - 1]*GamePlaySceneHandler.GAME_SCALE);
        bgSprite.color = themeColorArr[gamePlaySceneHandler.themeIndex - 1];
        cloudParent.SetActive(isCloudVisibleArr[gamePlaySceneHandler.themeIndex - 1]);
        physicsMat.friction= frictionArr[gamePlaySceneHandler.themeIndex - 1];
        physicsMat.bounciness = bouncinessArr[gamePlaySceneHandler.themeIndex-1];
        // Particle effects are optional per theme; a null slot leaves particles off.
        if (particleSystemArr[gamePlaySceneHandler.themeIndex - 1] != null)
        {
            particleSystemArr[gamePlaySceneHandler.themeIndex - 1].SetActive(true);
        }
    }

    IEnumerator InstantiateTerrain()
    {
        string terrStr = new Configration().GetTerrainValue(gamePlaySceneHandler.themeIndex, gamePlaySceneHandler.stageIndex);
		// Spaces are stripped before splitting, so "3, 5,-1" yields the entries 3, 5 and -1.
		terrStr = terrStr.Replace(" ",string.Empty);
		string[] strArr = terrStr.Split(new char[]{','});
        int terrIndex=0;
		float xPos = themeXInitial [gamePlaySceneHandler.themeIndex-1];
		float yPos = themeYPos [gamePlaySceneHandler.themeIndex-1];
		GameObject terrGObj = null;

		terrGObj = (GameObject)Instantiate(Resources.Load("PrefabTerrain/Theme"+gamePlaySceneHandler.themeIndex+"/Theme_Start"));
        terrGObj.transform.parent = gamePanel.transform;
        // The start piece loses its path-terrain components right away, while middle pieces wait
        // for their collider first.
        Destroy(terrGObj.GetComponent<Ferr2DT_PathTerrain>());
        Destroy(terrGObj.GetComponent<Ferr2D_Path>());
        terrGObj.transform.localPosition=new Vector2(xPos, yPos);
		terrGObj.transform.localScale = new Vector3 (1, 1, 1);

		xPos += themeXSpace [gamePlaySceneHandler.themeIndex-1];

        int terrainCount = 0;
        // Only part of the list is used, by integer division. With 9 entries, themes 1-4 place 3
        // pieces, themes 5-7 place 4 and themes 8 and up place 6.
        if (gamePlaySceneHandler.themeIndex<5)
        {
            terrainCount = (strArr.Length / 3);
        }else if(gamePlaySceneHandler.themeIndex < 8)
        {
            terrainCount = (strArr.Length / 2);
        }else
        {
            terrainCount = (2*strArr.Length / 3);
        }

        for (int i=0; i< terrainCount; i++)
        {
            // Placing one piece per frame spreads the instantiation over several frames.
            yield return new WaitForEndOfFrame();
            // A non-numeric entry makes Convert.ToInt32 throw, which ends the coroutine; a
            // negative index skips the slot without moving x or y.
            terrIndex = System.Convert.ToInt32(strArr[i]);
            if (terrIndex < 0)
                continue;

			// y drops by the theme's step before each placed piece, so with 0.3 the third middle
			// piece sits 0.9 below the start piece.
			yPos -= themeYDiff [gamePlaySceneHandler.themeIndex-1];
			terrGObj = (GameObject)Instantiate (Resources.Load ("PrefabTerrain/Theme"+gamePlaySceneHandler.themeIndex+"/Theme_P" + terrIndex));
			terrGObj.transform.parent = gamePanel.transform;
            StartCoroutine(DestroyFerr2dPathTerrainScriptWhenPolygonColliderIsCreated(terrGObj));
            terrGObj.transform.localPosition=new Vector2(xPos, yPos);
			terrGObj.transform.localScale = new Vector3 (1, 1, 1);

            xPos += themeXSpace [gamePlaySceneHandler.themeIndex-1];
			terrGObj.tag="Terrain";
		}

		// The end piece goes at the x after the last placed piece and at that piece's y.
		terrGObj = (GameObject)Instantiate(Resources.Load("PrefabTerrain/Theme"+gamePlaySceneHandler.themeIndex+"/Theme_End"));
		terrGObj .transform.parent =gamePanel.transform;
        Destroy(terrGObj.GetComponent<Ferr2DT_PathTerrain>());
        Destroy(terrGObj.GetComponent<Ferr2D_Path>());
        terrGObj.transform.localPosition=new Vector2(xPos, yPos);
		terrGObj.transform.localScale = new Vector3 (1, 1, 1);

        // gameEndPos is the world x of whatever object GameObject.Find returns for the name
        // Cylinder.
        gamePlaySceneHandler.gameEndPos = GameObject.Find("Cylinder").transform.position.x;
    }

    /// <summary>
    /// Polls once per frame until the object has a Collider2D and then removes the path components.
    /// The loop keeps waiting for as long as no collider appears.
    /// </summary>
    IEnumerator DestroyFerr2dPathTerrainScriptWhenPolygonColliderIsCreated(GameObject terrGObj)
    {
        yield return null;
        Collider2D collider2d = null;
        while(collider2d == null)
        {
            yield return new WaitForEndOfFrame();
            collider2d = terrGObj.GetComponent<Collider2D>();
            if (collider2d != null)
            {
                Destroy(terrGObj.GetComponent<Ferr2DT_PathTerrain>());
                Destroy(terrGObj.GetComponent<Ferr2D_Path>());
            }
        }
        
    }

    /// <summary>
    /// Sets the given object's scale to 1000 on every axis one frame later.
    /// </summary>
    IEnumerator EnlargeMiddleTerrain(GameObject terrainGObj)
    {
        yield return new WaitForEndOfFrame();
        terrainGObj.transform.localScale = new Vector3 (1000, 1000, 1000);
    }
}
