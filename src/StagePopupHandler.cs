/*
 * Builds a grid of stage cells for currentTheme each time the popup is enabled and destroys them
 * when it is disabled. Cells fill rows in pages of maxRowsAllowed by maxColAllowed. Each full page
 * shifts later cells one page to the right and extends the scroll content by scrollLength. Cells
 * are named Stage_N, which MainMenuSceneHandler parses on click.
 */
using UnityEngine;
using System.Collections.Generic;

public class StagePopupHandler : MonoBehaviour {
	public Transform cellsParent;
	public GameObject cellGObj;
	public MainMenuSceneHandler mainMenuSceneHandler;
	List<GameObject> cellsList;
	public float scrollLength;
	public tk2dUIScrollableArea tk2dScrollArea;
	public DalrorenScollHandler dalrorenScrollHandler;

	float currScrollLength;

	public Transform startPositionTrans;
	public Vector2 cellDifference;

	public float pageWidth; 
	public int maxRowsAllowed;
	public int maxColAllowed;
	int currPageIndex;
	int rowIndex;
	int ColIndex;

	void OnEnable(){
		PopulateStageCells (mainMenuSceneHandler.currentTheme);
	}

	void OnDisable(){
		DestroyAllCells ();
	}

	void PopulateStageCells(int themeIndex){
		int j = 0;
		int i = 0;

		currScrollLength = scrollLength;
		tk2dScrollArea.ContentLength = currScrollLength;
		cellsList = new List<GameObject> ();
		StageCellHandler stageCellHandler = null;
		GameObject cell = null;
		int locked = -1;
		int noOfStars = -1;
		int defaultPositionForPageY = 0;

		float y = startPositionTrans.localPosition.y;
		Vector2 cellPos = (Vector2)startPositionTrans.localPosition;
		Configration config = new Configration ();

		int maxStages = config.GetStageMaxIndex (themeIndex);
		for (int index = 1; index <= maxStages; index++) {
			cell = (GameObject)Instantiate (cellGObj);

			cell.transform.parent = cellsParent;
			cell.SetActive (true);
			cell.name = "Stage_" + index;
			cell.transform.localScale = new Vector3 (0.3f,0.3f,1f);

			stageCellHandler = cell.GetComponent<StageCellHandler> ();
			stageCellHandler.stageCount.text = index.ToString ();
			locked = config.GetStageLockedStatus (themeIndex,index);
			// Status 1 is locked. An unlocked stage shows its saved stars unless the stored value
			// is -1.
			if (locked == 1) {
				stageCellHandler.SetLocked (true);
			}  else {
				stageCellHandler.SetLocked (false);
				noOfStars = config.GetStarsValue (themeIndex, index);
				if (noOfStars != -1) {
					stageCellHandler.ShowStars (noOfStars, true);
				}
			}

			cellsList.Add (cell);
			cellPos = new Vector2 (startPositionTrans.localPosition.x + i * cellDifference.x,y - j * cellDifference.y);
			cell.transform.localPosition = new Vector3 (cellPos.x, cellPos.y, cellGObj.transform.position.z);
			// i is the column counted across all pages and j is the row. Example with 3 columns
			// and 2 rows: stages 1 to 6 fill columns 0 to 2 of rows 0 and 1. After stage 6, j
			// reaches 2, so j resets and the offset becomes 3, and stage 7 lands in column 3, row
			// 0.
			i = (i+1) % maxColAllowed +defaultPositionForPageY;
			if (i % maxColAllowed == 0) {
				j++;
			}

			// A new page opens only while stages remain, so the content length matches the number
			// of pages used.
			if (j == maxRowsAllowed && (i % maxColAllowed == 0) && index!=maxStages) {
				j = 0;
				defaultPositionForPageY += maxColAllowed;
				i = defaultPositionForPageY;
				currScrollLength += scrollLength;
				tk2dScrollArea.ContentLength = currScrollLength; 
			}
		}

		// Called once the final content length is set.
		dalrorenScrollHandler.ForcefullyOnStart ();
	}

	/// <summary>
	/// Destroys the cells and nulls their slots; the next populate replaces the list.
	/// </summary>
	void DestroyAllCells(){
		for (int index = 0; index < cellsList.Count; index++) {
			Destroy (cellsList [index]);
			cellsList [index] = null;
		}
	}
}
