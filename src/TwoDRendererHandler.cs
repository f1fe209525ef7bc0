/*
 * Every frame, shows or hides the UI Image and Text components under each cell. A cell is visible
 * when its x position, divided by the aspect correction, lies between minPos and maxPos.
 */
using UnityEngine;

public class TwoDRendererHandler : MonoBehaviour {
	public float minPos;
	public float maxPos;
	public GameObject[] cellsArray;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		foreach (GameObject cell in cellsArray) {
			// Screen aspect relative to 800 by 480. Example: 1600 by 720 gives 2.22 / 1.67 = 1.33,
			// so a cell at x 4 is compared as 3.
			float aspectRatio = ((float)Screen.width/Screen.height)/(800f/480);
			float currCellPos = cell.transform.position.x/aspectRatio;

			if (currCellPos <= maxPos && currCellPos >= minPos) { 
				RecursiveCellCalls (cell, true);
			} else {
				RecursiveCellCalls (cell,false);
			}
		}
	}

	/// <summary>
	/// Applies the same visibility to the cell, then to each child and its descendants in turn.
	/// </summary>
	void RecursiveCellCalls(GameObject cell, bool isShowing) {
		DisableAllImages (cell, isShowing);

		int i = cell.transform.childCount;
		for(int j = 0; j < i; j++) {
			DisableAllImages (cell.transform.GetChild (j).gameObject,isShowing);
			RecursiveCellCalls(cell.transform.GetChild(j).gameObject, isShowing);
		}
	}

	void DisableAllImages(GameObject cell, bool isShowing){
		// GetComponentsInChildren includes the object itself and by default skips inactive
		// objects, so components on inactive children keep their enabled state.
		UnityEngine.UI.Image[] imgs = cell.transform.GetComponentsInChildren<UnityEngine.UI.Image> ();
		UnityEngine.UI.Text[] texts = cell.transform.GetComponentsInChildren<UnityEngine.UI.Text> ();
		foreach (UnityEngine.UI.Image img in imgs) {
			img.enabled = isShowing;
		}

		foreach (UnityEngine.UI.Text text in texts) {
			text.enabled = isShowing;
		}
	}

	void show(){
		print ("renderer = ");
	}

	void OnBecameVisible(){
		print ("became Visible = ");
	}

	void OnBecameInvisible(){
		print ("became Invisible = ");
	}

}
