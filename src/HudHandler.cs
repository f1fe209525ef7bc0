/*
 * Fills two text meshes with the coin and star counts read from config at start; the setters let
 * other code refresh either count later.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudHandler : MonoBehaviour {

	public tk2dTextMesh coinsTxt;
	public tk2dTextMesh starsTxt;
	public Configration config;

	// Use this for initialization
	void Start () {
		
		SetCoinsTxt(config.GetMoneyInLot());
		SetStarsTxt(config.GetTotalStars());
	}
	
	public void SetCoinsTxt(int noOfCoins)
	{
		coinsTxt.text =""+noOfCoins;
	}

	public void SetStarsTxt(int noOfStars)
	{
		starsTxt.text = "" + noOfStars;
	}
}
