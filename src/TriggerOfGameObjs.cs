/*
 * Reports cars entering this trigger to GamePlaySceneHandler. The collider named GameEndCollider
 * freezes the car that touched it, and any other trigger ends the race for that car. A car is the
 * player's when the parent or great-grandparent name contains Player. It is an opponent when the
 * great-grandparent name contains Car, and that great-grandparent is passed on.
 */
using UnityEngine;

public class TriggerOfGameObjs : MonoBehaviour {
	GamePlaySceneHandler gamePlaySceneHandler;
	// Use this for initialization
	void Start () {
		gamePlaySceneHandler = GameObject.Find("SceneRoot").GetComponent<GamePlaySceneHandler>();
	}

	void OnTriggerEnter2D(Collider2D c){
		if (this.gameObject.name == "GameEndCollider") {
			
			// Colliders without a parent are ignored. Player is tested first, so a name containing
			// both words counts as the player.
			if (c.transform.parent != null) {
				if (c.transform.parent.name.Contains ("Player")) {
					gamePlaySceneHandler.OnPlayerCarFreez ();
				} else if (c.transform.parent.parent.parent.name.Contains ("Player")) {
					gamePlaySceneHandler.OnPlayerCarFreez ();
				} else if (c.transform.parent.parent.parent.name.Contains ("Car")) {
					gamePlaySceneHandler.OnFreezOpponent (c.transform.parent.parent.parent.gameObject);
				} 
			}

		} else {

			if (c.transform.parent != null) {
				if (c.transform.parent.name.Contains ("Player")) {
					gamePlaySceneHandler.OnGameEnd ();
				} else if (c.transform.parent.parent.parent.name.Contains ("Player")) {
					gamePlaySceneHandler.OnGameEnd ();
				} else if (c.transform.parent.parent.parent.name.Contains ("Car")) {
					gamePlaySceneHandler.OnOpponentGameEnd (c.transform.parent.parent.parent.gameObject);
				} 
			}
		}
	}
}
