/*
 * Sets a stage cell's look. Locked shows the dark overlay with all stars off, unlocked hides the
 * overlay, and ShowStars turns on the first noOfStars stars.
 */
using UnityEngine;

public class StageCellHandler : MonoBehaviour {
	public GameObject[] StarsGameObj;
	public GameObject DarkSprite;
	public tk2dTextMesh stageCount;
	// Use this for initialization
	void Start () {
		
	}

	public void SetLocked(bool isLocked){

		if (isLocked) {
			ShowStars (0, false);
			DarkSprite.SetActive (true);
		} else {
			ShowStars (0, true);
			DarkSprite.SetActive (false);
		}
	}

	public void ShowStars(int noOfStars, bool isShowing){

		if (isShowing) {
			for (int i = 0; i < StarsGameObj.Length; i++) {
				// Example: with three star objects and noOfStars 2, indices 0 and 1 turn on and 2
				// turns off.
				if (i < noOfStars) {
					StarsGameObj [i].SetActive (true);
				} else {
					StarsGameObj [i].SetActive (false);
				}
			}
		} else {
			foreach(GameObject go in StarsGameObj){
				go.SetActive (false);
			}
		}
	}
}
