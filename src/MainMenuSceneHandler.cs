/*
 * Drives the main menu scene. Every UI click reaches OnClick as the touched object's name. That
 * name either runs a fixed action or, for names containing Theme_, Stage_ or Car_, gives a number
 * that is checked against stars, locks and coins in Configration. Panels are kept on a stack in
 * currNavList: AddToPanelToNavigationBar pushes a panel, ShowPanel fades the new one in and hides
 * the old one, and Back or Escape pops the stack. The chosen theme and car are kept in fields so a
 * later confirm button or StagePopupHandler can act on them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenuSceneHandler : BaseSceneHandler {

	#region public variables
	public Transform panelMainMenu;
	public Transform panelSelectUpgrade;
	public Transform panelSelectVehicle;
	public Transform panelSelectTheme;
	public Transform panelSelectStage;
	public Transform panelSettings;
	public Transform panelBuyCoins;
	public Transform panelHint;
	public MessagePopupHandler messagePopupHandler;
	public ThemeSelectionPopupHandler themeSelectionPopupHandler;
	public CarSelectionPopupHandler carSelectionPopupHandler;
	public HudHandler hudHandler;
	private GameInappPurchaseHandler gameInappPurchaseHandler;

	/// <summary>
	/// Index of the car marked as selected. Start replaces this default with the saved car, and a
	/// Car_ click passes the old and new index to SelectCar before overwriting it.
	/// </summary>
	public int selectedCarIndex = 1;
	/// <summary>
	/// Set by a Theme_ click. Later Stage_ clicks, the theme purchase confirm button and
	/// StagePopupHandler read it. It stays -1 until a theme is chosen.
	/// </summary>
	public int currentTheme = -1;
	public int currentStage = -1;
	#endregion

	#region private variables
	/// <summary>
	/// Car from the last Car_ click, kept so OkPopupButtonPurchaseCar knows which car the confirm
	/// popup was about.
	/// </summary>
	private int newCarIndex = -1;
	private UpgradePopupHandler upgradePopupHandler;
	private Configration config;
	public Transform backBtn;
	/// <summary>
	/// Navigation stack: the last entry is on screen and the entry before it is where Back returns.
	/// Start pushes the main menu as the root.
	/// </summary>
	List<Transform> currNavList = new List<Transform>();
	#endregion

	void Start () {
		// Restores normal speed, because gameplay code such as TutorialHandler sets timeScale to 0
		// to pause.
		Time.timeScale = 1;
		StopAllCoroutines ();
		config = GetComponent<Configration>();

		selectedCarIndex = config.GetCurrCar ();
		// The main menu is the stack's root, so the back button starts hidden.
		AddToPanelToNavigationBar (panelMainMenu, false);

		upgradePopupHandler = panelSelectUpgrade.GetComponent<UpgradePopupHandler> ();
		gameInappPurchaseHandler = GetComponent<GameInappPurchaseHandler> ();
	}

	#region private functions

	/// <summary>
	/// Reuses a GameObject named DalrorenSceneManager if one exists, otherwise loads a copy from
	/// Resources and names it. It then hands that object this menu as GameObjToDestroy.
	/// </summary>
	private void InstantiateSceneManager(){
		GameObject go = GameObject.Find("DalrorenSceneManager");

		if (go == null) {
			go = Instantiate (Resources.Load ("DalrorenSceneManager")as GameObject) as GameObject;
			go.name = "DalrorenSceneManager";
		}

		DalrorenSceneManager dalrorenSceneManager = go.GetComponent<DalrorenSceneManager> ();
		dalrorenSceneManager.GameObjToDestroy = gameObject;
	}

	private void Update(){

		// Escape acts like Back. With only the root panel left it quits the application, and with
		// an empty stack it does nothing.
		if (Input.GetKeyDown (KeyCode.Escape)) {

			if (currNavList.Count >= 2) {
				// Pops one level: the entry below the top is faded in, and the top is deactivated
				// and then removed. Example: [Main, Theme, Stage] shows Theme, hides Stage and
				// leaves [Main, Theme].
				ShowPanel (currNavList [currNavList.Count-2], currNavList[currNavList.Count-1]);
				currNavList.RemoveAt (currNavList.Count-1);

				if (currNavList.Count == 1) {
					backBtn.gameObject.SetActive (false);
				}
			} else if (currNavList.Count == 1) {
				Application.Quit ();
			}
		}
	}
	#endregion

	#region implemented functions

	#region OnClick

	/// <summary>
	/// The switch handles fixed names, and the Contains checks after it run for every click as
	/// well, so a button name must not match both.
	/// </summary>
	public override void OnClick (GameObject touchedGameObj) {
		
		switch (touchedGameObj.name) {

		case "Play":	{
			// Loads the gameplay level by name; earlier clicks have already saved the theme, stage
			// and car to Configration.
			Application.LoadLevel ("HillTerrain2D");
				break;
			}

		case "Hint": { // panel Hint
				AddToPanelToNavigationBar (panelHint, true);
				ShowPanel (panelHint, panelMainMenu);
				break;
			}

		case "SelectTheme": {      // theme popup
				AddToPanelToNavigationBar (panelSelectTheme, true);
				ShowPanel (panelSelectTheme, panelMainMenu);
				break;		
			}

		case "Settings": { // settings popup
			AddToPanelToNavigationBar (panelSettings, true);
				ShowPanel (panelSettings, panelMainMenu);
				break;
			}

		case "BuyCoins": { // shop popup
				AddToPanelToNavigationBar (panelBuyCoins, true);
				ShowPanel (panelBuyCoins, panelMainMenu);
				break;
			}

		case "Quit": { // quit game
				Application.Quit ();
				break;
			}


		case "EngineUpgradeButton": {
			upgradePopupHandler.OnUpgrade (selectedCarIndex, Configration.UpgradeType.Engine);
				break;
			}

		case "TyreUpgradeButton": {
			upgradePopupHandler.OnUpgrade (selectedCarIndex, Configration.UpgradeType.Tyre);
				break;
			}

		case "ShwaksUpgradeButton": {
			upgradePopupHandler.OnUpgrade (selectedCarIndex, Configration.UpgradeType.Shawks);
				break;
			}

		case "FlipsUpgradeButton": {
			upgradePopupHandler.OnUpgrade (selectedCarIndex, Configration.UpgradeType.Flips);
				break;
			}

		case "NitroUpgradeButton": {
			upgradePopupHandler.OnUpgrade (selectedCarIndex, Configration.UpgradeType.Nitro);
				break;
			}

		case "DownForceUpgradeButton": {
			upgradePopupHandler.OnUpgrade (selectedCarIndex, Configration.UpgradeType.DownForce);
				break;
			}

		case "UpgradeButton": {
				break;
			}
			

		case "Back": {
				if (currNavList.Count >= 2) {
					ShowPanel (currNavList [currNavList.Count-2], currNavList[currNavList.Count-1]);
					currNavList.RemoveAt (currNavList.Count-1);

					if (currNavList.Count == 1) {
						// Here touchedGameObj is the Back button itself, so it hides itself when
						// only the root remains. Unlike Escape, Back never quits.
						touchedGameObj.SetActive (false);
					}
				} 

				break;
			}

		case "OkPopupButton": {	
				messagePopupHandler.HidePopup ();						
				break;			
			}


		case "OkPopupButtonWithCancel": {	
				messagePopupHandler.HidePopup ();										
				break;			
			}


		case "CancelPopupButton": {	
				messagePopupHandler.HidePopup ();										
				break;			
			}

		// Confirms a purchase offered by a Car_ click, which only offers it when coins cover the
		// price. Example: 500 coins and a 300 price store and show 200, then mark the car unlocked
		// (status 0).
		case "OkPopupButtonPurchaseCar": {	
				int coins = config.GetMoneyInLot();
				int requiredMoney = config.GetCarMoneyValue (newCarIndex);
				config.SetMoneyInLot(coins - requiredMoney);
				hudHandler.SetCoinsTxt (coins - requiredMoney);
				config.SetCarLockedStatus(newCarIndex, 0);
				carSelectionPopupHandler.UnlockCar (newCarIndex);
				messagePopupHandler.HidePopup ();										
				break;			
			}

		// Same as the car purchase, but for currentTheme, which was set by the Theme_ click that
		// opened the popup.
		case "OkPopupButtonPurchaseTheme": {	
				int coins = config.GetMoneyInLot();
				int requiredMoney = config.GetThemeMoneyValue (currentTheme);
				config.SetMoneyInLot(coins - requiredMoney);
				hudHandler.SetCoinsTxt (coins - requiredMoney);
				config.SetThemeLockedStatus(currentTheme, 0);
				themeSelectionPopupHandler.UnlockTheme (currentTheme);
				messagePopupHandler.HidePopup ();										
				break;			
			}

		// BuyCoins1 to BuyCoins6 map to product indices 0 to 5. The coins themselves are added by
		// OnInappPurchaseSuccess.
		case "BuyCoins1": {
				gameInappPurchaseHandler.BuyProduct (0);
				break;
			}

		case "BuyCoins2": {
				gameInappPurchaseHandler.BuyProduct (1);
				break;
			}

		case "BuyCoins3": {
				gameInappPurchaseHandler.BuyProduct (2);
				break;
			}

		case "BuyCoins4": {
				gameInappPurchaseHandler.BuyProduct (3);
				break;
			}

		case "BuyCoins5": {
				gameInappPurchaseHandler.BuyProduct (4);
				break;
			}

		case "BuyCoins6": {
				gameInappPurchaseHandler.BuyProduct (5);
				break;
			}
		}
			
		// The number after the first underscore becomes currentTheme, e.g. Theme_3 gives 3. A name
		// with nothing numeric after the underscore makes the index or the conversion throw.
		if (touchedGameObj.name.Contains("Theme_")) {
			
			currentTheme = System.Convert.ToInt32 ((touchedGameObj.name.Split (new char[]{ '_' }))[1]);

			int locked = config.GetThemeLockedStatus (currentTheme);

			int totalStars = config.GetTotalStars ();
			int starsRequired = config.GetThemeStarsRequired (currentTheme);



			// Stars are checked before the lock, so a theme short on stars shows the stars popup
			// even if it is already bought. Lock status 0 means unlocked.
			if (totalStars < starsRequired) {
				messagePopupHandler.ShowPopup ("stars required", "get " + starsRequired + " stars to unlock this theme");
			}  else if (locked == 0){
				config.SetCurrTheme (currentTheme);
				AddToPanelToNavigationBar (panelSelectStage, true);
				ShowPanel (panelSelectStage, panelSelectTheme);
			} else {
				int coins = config.GetMoneyInLot();
				int requiredMoney = config.GetThemeMoneyValue (currentTheme);
				// Purchase is offered only when coins would not go negative; the confirm button
				// then deducts the price.
				if (coins - requiredMoney >= 0)
					messagePopupHandler.ShowPopupToPurchaseTheme ("please confirm", "click yes to buy this..");
				else {
					 messagePopupHandler.ShowPopup ("This Theme Is Locked", "you dont have enough coins to buy this car.. go to buy coins to purchase this Theme");
				}
			}
		}

		// StagePopupHandler builds these cells with names from Stage_1 upward. The lock is looked
		// up under currentTheme from the preceding Theme_ click.
		if (touchedGameObj.name.Contains("Stage_")) {

			currentStage = System.Convert.ToInt32 ((touchedGameObj.name.Split (new char[]{ '_' }))[1]);

			int locked = config.GetStageLockedStatus (currentTheme, currentStage);

			if (locked == 0){
				config.SetCurrTheme (currentTheme);
				config.SetCurrStage (currentStage);
				AddToPanelToNavigationBar (panelSelectVehicle, true);
				ShowPanel (panelSelectVehicle, panelSelectStage);
			} else {
				messagePopupHandler.ShowPopup ("This Stage Is Locked", "achieve atleast 1 stars in previous stage to unlock this stage....");
			}
		}

		// Car cells follow the same order as themes: stars first, then the lock, then whether
		// coins cover the price.
		if (touchedGameObj.name.Contains ("Car_")) {

			newCarIndex = System.Convert.ToInt32 ((touchedGameObj.name.Split (new char[]{ '_' }))[1]);

			int locked = config.GetCarLockedStatus (newCarIndex);

			int totalStars = config.GetTotalStars ();
			int starsRequired = config.GetCarTotalGameStars (newCarIndex);

			if (totalStars < starsRequired) {
				messagePopupHandler.ShowPopup ("stars required", "get " + starsRequired + " stars to unlock this car");
			} else if (locked == 0) {
				config.SetCurrCar (newCarIndex);
				// SelectCar receives the previous index before selectedCarIndex is overwritten.
				carSelectionPopupHandler.SelectCar (selectedCarIndex, newCarIndex);
				selectedCarIndex = newCarIndex;
				upgradePopupHandler.PopulateUpgradeUI (selectedCarIndex);
				AddToPanelToNavigationBar (panelSelectUpgrade, true);
				// After the push, GetPreviousPanel returns the panel that was on top before, so
				// that panel is the one hidden. Example: [Main, Theme, Stage, Vehicle, Upgrade]
				// hides Vehicle.
				ShowPanel (panelSelectUpgrade, GetPreviousPanel ());
			} else {
				int coins = config.GetMoneyInLot ();
				int requiredMoney = config.GetCarMoneyValue (newCarIndex);
				if (coins - requiredMoney >= 0)
					messagePopupHandler.ShowPopupToBuyCar ("please confirm", "click yes to buy this..");
				else {
					messagePopupHandler.ShowPopup ("This Car Is Locked", "you dont have enough coins to buy this car.. go to buy coins to purchase this car");
				}
			}
		}
	}

	#endregion

	#region OnInappPurchaseSuccess

	/// <summary>
	/// Adds the bought amount to the stored coins and shows the same total on the HUD.
	/// </summary>
	public void OnInappPurchaseSuccess (int money){
		int coins = config.GetMoneyInLot();
		config.SetMoneyInLot(coins + money);
		hudHandler.SetCoinsTxt (coins + money);
	}

	#endregion

	#region OnToggle

	/// <summary>
	/// Maps the selected toggle's name to a difficulty: Easy 0, Medium 1, Hard 2. A name containing
	/// none of these leaves the stored level unchanged.
	/// </summary>
	public void OnToggle(tk2dUIToggleButtonGroup toggleBtnGroup){

		string name = toggleBtnGroup.ToggleBtns[toggleBtnGroup.SelectedIndex].gameObject.name;

		if (name.Contains ("Easy")) {
			config.SetGameDifficultyLevel (0);
		} else if (name.Contains ("Medium")) {
			config.SetGameDifficultyLevel (1);
		} else if (name.Contains ("Hard")) {
			config.SetGameDifficultyLevel (2);
		}
	}

	#endregion

	/// <summary>
	/// Pushes without showing; callers follow it with ShowPanel. Every push sets the back button's
	/// visibility from the flag.
	/// </summary>
	private void AddToPanelToNavigationBar(Transform panel, bool isBackEnabled){

		currNavList.Add (panel);
		backBtn.gameObject.SetActive (isBackEnabled);
	}

	private Transform GetCurrentPanel(){
		if (currNavList.Count > 0) {
			return currNavList [currNavList.Count - 1];
		} else {
			return null;
		}
	}

	private Transform GetPreviousPanel(){
		if (currNavList.Count > 1) {
			return currNavList [currNavList.Count - 2];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Either argument may be null and is then skipped. A panel to show must carry a
	/// tk2dFadingAnimation.
	/// </summary>
	private void ShowPanel(Transform panelToShow, Transform PanelToHide){

		if (panelToShow != null)
			panelToShow.GetComponent<tk2dFadingAnimation> ().StartFadeAnimation (tk2dFadingAnimation.AnimationType.FadeIn);

		if (PanelToHide != null)
			PanelToHide.gameObject.SetActive (false);
	}
		
#endregion
}
