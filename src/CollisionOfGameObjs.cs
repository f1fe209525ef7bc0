/*
 * Finds the GamePlaySceneHandler on SceneRoot at start, and holds a coroutine that pushes one
 * object along positive x.
 */
using UnityEngine;
using System.Collections;

public class CollisionOfGameObjs : MonoBehaviour 
{
	private GamePlaySceneHandler gamePlaySceneHandler;
	private bool hasCollidedWithTyre = false;
	void Start()
	{
		gamePlaySceneHandler = GameObject.Find("SceneRoot").GetComponent<GamePlaySceneHandler>();
		if(gameObject.name == "Pebble")
		{
		}
	}


	IEnumerator KeepAddingForce(GameObject p1,GameObject p2)
	{
		int count = 0;
		// Adds force 100 each frame until the coroutine is stopped.
		while(true)
		{
			yield return new WaitForEndOfFrame();
			p1.GetComponent<Rigidbody2D>().AddForce(new Vector2(100,0));
			count++;
		}
	}
}
