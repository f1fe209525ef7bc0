/*
 * Fills in the car cells each time the selection popup is enabled. For every cell it shows either
 * how many stars the car needs or nothing, and either the car's coin price when it is locked or
 * the selected marker when that cell's position matches the menu's selected car. SelectCar and
 * UnlockCar later change single cells in place.
 */
using UnityEngine;

public class CarSelectionPopupHandler : MonoBehaviour 
{
	public MainMenuSceneHandler mainMenuSceneHandler;
	public GameObject[] carCellsArr;
	public Configration config;

	void OnEnable()
	{
		PopulateCellValues();
	}
	void PopulateCellValues () 
	{
		tk2dTextMesh textMesh = null;
		tk2dTextMesh starTextMesh;
		Transform transform;
		int carIndex = -1;
		int index = 1;
		foreach(GameObject go in carCellsArr)
		{
			// The car index is the text after the first underscore in the cell's name; for
			// example, "Car_3" gives 3.
			carIndex = System.Convert.ToInt32(go.name.Split(new char[1]{'_'})[1]);
			int lockedStatus = config.GetCarLockedStatus(carIndex);

			// get game total stars
			int totalStars = config.GetTotalStars();
			int carStars = config.GetCarTotalGameStars(carIndex);

			// The star alert shows the car's required count only while the player's total is below
			// it.
			if(totalStars < carStars)
			{
				starTextMesh = go.transform.FindChild("StarsAlert").GetComponent<tk2dTextMesh>();
				starTextMesh.text = "get " + carStars + " stars";
			}
			else
			{
				
				go.transform.FindChild("StarsAlert").gameObject.SetActive(false);
			}

			if(lockedStatus == 1)
			{
				transform = go.transform.FindChild("CoinsRequiredParent");
				transform.gameObject.SetActive(true);
				textMesh = transform.FindChild("CoinsRequiredText").GetComponent<tk2dTextMesh>();
				textMesh.text = config.GetCarMoneyValue(carIndex).ToString();
				textMesh.Commit();
			}
			else
			{
				// This compares the cell's 1-based position in the array with the selected index,
				// not the index parsed from the name.
				if(index == mainMenuSceneHandler.selectedCarIndex)
				{
					go.transform.FindChild("Selected").gameObject.SetActive(true);
				}
				transform = go.transform.FindChild("CoinsRequiredParent");
				transform.gameObject.SetActive(false);
			}
			index++;
		}
	}

	/// <summary>
	/// Both indices are 1-based and are shifted by one to index the cell array.
	/// </summary>
	public void SelectCar(int unselectIndex, int selectedIndex)
	{
		carCellsArr[unselectIndex - 1].transform.FindChild("Selected").gameObject.SetActive(false);
		carCellsArr[selectedIndex - 1].transform.FindChild("Selected").gameObject.SetActive(true);
	}

	public void UnlockCar(int selectedCarIndex)
	{
		carCellsArr[selectedCarIndex - 1].transform.FindChild("CoinsRequiredParent").gameObject.SetActive(false);

	}
}
