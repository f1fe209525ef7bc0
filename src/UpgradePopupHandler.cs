/*
 * Fills the car upgrade screen and buys upgrades with coins. PopulateUpgradeUI pairs each button
 * under the first child of ScrollableArea_Horizontal with the upgrade type at the same position in
 * upgradeArr. For each button it writes the level, the progress bar and the next cost from
 * Configration. OnUpgrade checks the level and the coin balance, then saves the new balance,
 * updates the HUD, raises the level and repopulates. OnUpgrade reads the config field that
 * PopulateUpgradeUI assigns, so the screen must be populated, or the field set in the inspector,
 * before a purchase.
 */
using UnityEngine;
using Stores;

public class UpgradePopupHandler : MonoBehaviour {
	public Configration				config;
	public MessagePopupHandler		messagePopupHandler;
	public HudHandler				hudHandler;

	/// <summary>
	/// The order must match the button children: child i shows upgradeArr[i], so a seventh child
	/// would run past the array.
	/// </summary>
	private Configration.UpgradeType[] upgradeArr = new Configration.UpgradeType[6]{Configration.UpgradeType.Engine, 
		Configration.UpgradeType.Tyre, 
		Configration.UpgradeType.Shawks, 
		Configration.UpgradeType.Flips,
		Configration.UpgradeType.Nitro,
		Configration.UpgradeType.DownForce
	};

	// Use this for initialization
	void Start () {
	
	}

	public void PopulateUpgradeUI(int carIndex) {
		config = GameObject.Find ("SceneRoot").GetComponent<Configration> ();

		Transform upgradeRoot = transform.FindChild ("ScrollableArea_Horizontal").GetChild (0);

		Transform upgradeInButton;
		int currentUpgradeIndex = 0;
		int maxUpgradeIndex = 0;

		for(int i = 0; i < upgradeRoot.childCount; i++){
			upgradeInButton = upgradeRoot.GetChild (i);

			maxUpgradeIndex = config.GetCarMaxUpgradeIndex (carIndex, upgradeArr[i]);
			currentUpgradeIndex = config.GetCartUpgradeIndex (carIndex, upgradeArr[i]);

			// Indices are zero-based, so current 2 of max 4 shows "3/5" and clips the bar to width
			// 0.6.
			upgradeInButton.FindChild ("UpgradePercentageText").GetComponent<tk2dTextMesh> ().text = (currentUpgradeIndex + 1) + "/" + (maxUpgradeIndex + 1);
			upgradeInButton.FindChild ("Slider").FindChild ("Background").FindChild ("ProgressBarHighlight").GetComponent<tk2dClippedSprite>().ClipRect = new Rect(0, 0, ((float)currentUpgradeIndex + 1)/((float)maxUpgradeIndex + 1), 1);
			upgradeInButton.FindChild ("CoinsRequiredText").GetComponent<tk2dTextMesh> ().text = config.GetUpgradeMoney (carIndex, upgradeArr [i], currentUpgradeIndex).ToString ();
		}
	}

	public void OnUpgrade(int carIndex, Configration.UpgradeType upgradeType) {
		int currentUpgradeIndex = config.GetCartUpgradeIndex (carIndex, upgradeType);

		// At the max index nothing happens: there is no charge and no popup.
		if (currentUpgradeIndex != config.GetCarMaxUpgradeIndex (carIndex, upgradeType)) {
			int upgradeCost = config.GetUpgradeMoney (carIndex, upgradeType, currentUpgradeIndex);
			// A negative result means the balance can't cover the cost, so money is only deducted
			// when the balance stays at or above zero.
			int totalCoins = config.GetMoneyInLot () - upgradeCost;

			if (totalCoins >= 0) {
				config.SetMoneyInLot (totalCoins);
				hudHandler.SetCoinsTxt (totalCoins);
				
				config.IncrementCarUpgradeIndex (carIndex, upgradeType);
				PopulateUpgradeUI(carIndex);
			} else {
				messagePopupHandler.ShowPopup ("Insufficient Coins", "go to buy coins to purchase coins");
			}
		}
	}
}
