/*
 * Refreshes every theme cell each time the popup is enabled. A cell shows a star warning when
 * total stars fall short and a coin price while the theme is locked. Cells must be named Theme_N
 * and sit in themeCellsArr in order of N from 1, since UnlockTheme indexes the array with N minus
 * 1.
 */
using UnityEngine;

public class ThemeSelectionPopupHandler : MonoBehaviour {
	public GameObject[] themeCellsArr;
	public Configration config;

	// Use this for initialization
	void OnEnable () {
		PopulateCellValues ();	
	}
	
	void PopulateCellValues () {
		tk2dTextMesh valueTxt = null;
		Transform coinsRequiredAnim;
		int index = -1;
		foreach (GameObject go in themeCellsArr) {
			// Theme_2 yields 2, the same number MainMenuSceneHandler parses on click.
			index = System.Convert.ToInt32 ((go.name.Split (new char[]{ '_' }))[1]);

			int locked = config.GetThemeLockedStatus (index);
			int totalStars = config.GetTotalStars ();
			int starsRequired = config.GetThemeStarsRequired (index);

			if (totalStars < starsRequired) {
				tk2dTextMesh starsTxt = go.transform.FindChild ("StarsAlert").GetComponent<tk2dTextMesh> ();
				starsTxt.text = "get " + starsRequired + " stars";
			} else {
				go.transform.FindChild ("StarsAlert").gameObject.SetActive (false);
			}

			// Status 1 means locked. Commit applies the new price text to the tk2d mesh.
			if (locked == 1) {
				coinsRequiredAnim = go.transform.FindChild("CoinsRequiredParent");
				coinsRequiredAnim.gameObject.SetActive (true);
				valueTxt = coinsRequiredAnim.FindChild ("CoinsRequiredText").GetComponent<tk2dTextMesh> ();
				valueTxt.text = config.GetThemeMoneyValue (index).ToString ();
				valueTxt.Commit ();
			} else {
				coinsRequiredAnim = go.transform.FindChild("CoinsRequiredParent");
				coinsRequiredAnim.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// After a purchase only the price badge is hidden; the star warning stays as the last populate
	/// set it.
	/// </summary>
	public void UnlockTheme(int themeIndex){
		themeCellsArr [themeIndex - 1].transform.FindChild ("CoinsRequiredParent").gameObject.SetActive (false);
	}
}
