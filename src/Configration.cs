/*
 * Seeds, reads and writes all persistent game data through Unity's PlayerPrefs: upgrade tables and
 * prices for each car, theme and stage unlock data, stars, money, last selections, settings and
 * tutorial counters. Start runs the seeding once per process, guarded by the static canInitiate
 * flag, by calling SetInitialCarConfiguration for each CarType and then SetTerrainConfiguration.
 * Each seeding run rewrites prices, upgrade values and stage strings, but writes locked flags and
 * star counts only while their key is missing, so saved progress survives. The other members are
 * thin getters and setters over string keys built from indices, and each getter must build exactly
 * the same key as its setter.
 */
using UnityEngine;


public class Configration : MonoBehaviour {

	/// <summary>
	/// GetTotalStars returns this value while the "Total_Stars" key has never been written.
	/// </summary>
	private int initialStars = 0;

	/// <summary>
	/// GetMoneyInLot returns this value while "Money_In_Lot" is absent, so a new player has 1000
	/// coins until the first SetMoneyInLot or AddMoneyInLot.
	/// </summary>
	private int initialCoins = 1000;

	#region Configure Game

	void Start () {

		// canInitiate is static, so all instances share it and it survives scene loads. Only the
		// first Start in the running process seeds the data, and later instances skip it until the
		// app restarts.
		if (canInitiate) {
			
				// Walks the CarType values 1 through 10 as ints, and these are exactly the case
				// labels handled in SetInitialCarConfiguration.
				for (int i=(int)CarType.Civic; i <=(int)CarType.Ferrari; i++) {

					SetInitialCarConfiguration (i);
				}
				
				SetTerrainConfiguration ();

				canInitiate = false;
		}

	}

	static bool canInitiate = true;

	/// <summary>
	/// Writes the theme table first, then writes every stage string into every theme.
	/// </summary>
	void SetTerrainConfiguration()
	{
		// The arguments are theme index, unlock price, locked flag and stars required. Theme 1 is
		// free and starts unlocked (0), while every other call passes 1 so that theme starts
		// locked.
		SetThemeValue (1, 0, 0, 0);
		
		SetThemeValue (2, 25000, 1,120);
		
		SetThemeValue (3, 50000, 1,245);
		
		SetThemeValue (4, 80000, 1,375);
		
		SetThemeValue (5, 100000, 1,510);
		
		SetThemeValue (6, 150000, 1,650);
		
		SetThemeValue (7, 200000, 1,800);
		
		SetThemeValue (8, 230000, 1,970);
		
		SetThemeValue (9, 275000, 1,1170);
		
		SetThemeValue (10, 300000,1,1420);

		// Each entry is stored verbatim as one stage's data string, and array position j becomes
		// stage j + 1. The same list is written to every theme.
		string[] stage_string = new string[]{
			"1,2,1,1,2,1,2,1,3,2,  1,3,2,4,2,1,4,1,3,2,      1,3,1,2,4,3,5,1,2,5",
			"2,1,3,2,1,2,3,1,4,1,  2,1,3,6,5,2,4,3,2,1,      6,1,5,2,3,4,1,6,5,1",
			"2,3,4,3,2,1,2,1,5,3,  6,5,4,3,7,1,6,5,4,3,      7,3,8,1,5,1,6,4,7,3",
			"4,3,2,5,4,1,2,3,6,4,  8,4,1,3,2,4,6,7,2,1,      9,5,2,3,8,4,1,6,1,4",
			"1,5,1,6,2,3,1,4,7,5,  9,2,1,8,5,6,1,4,7,5,      1,5,1,6,2,3,1,4,7,5",
			"2,6,1,5,1,7,2,3,8,6,  10,5,8,7,5,1,4,3,2,6,     11,9,8,7,5,1,2,3,10,6",
			"1,6,4,2,5,8,1,6,9,2,  11,8,1,9,4,7,6,1,10,2,    12,6,1,10,11,5,8,1,3,2",
			"4,7,1,9,3,4,7,1,10,8,  12,3,2,4,1,5,8,11,6,7,    13,1,12,6,3,9,8,11,10,7",
			
			"3,5,6,10,1,7,1,2,11,7,  13,12,10,9,8,7,5,2,11,7,   13,8,6,10,12,7,4,2,5,9",
			"3,2,6,8,1,11,5,1,12,1,   1,12,4,3,8,9,14,6,7,2,     12,1,5,8,14,6,13,4,3",
			"1,8,2,7,3,12,3,6,13,9,   14,3,5,12,9,7,13,14,1,2,     14,8,2,7,3,12,3,6,13,9",
			"2,9,1,5,3,13,4,1,14,10,  2,9,1,5,3,13,4,1,14,10,      2,9,1,5,3,13,4,1,14,10",
			"1,6,3,5,2,14,5,6,15,4,    1,6,3,5,2,14,5,6,15,4,      1,6,3,5,2,14,5,6,15,4",
			"2,10,8,1,3,15,5,3,11,8,   2,10,8,1,3,15,5,3,11,8,     2,10,8,1,3,15,5,3,11,8",
			"10,1,3,5,3,8,6,4,13,9,     10,1,3,5,3,8,6,4,13,9,     10,1,3,5,3,8,6,4,13,9",
			
			"8,4,13,9,12,2,6,10,1,12,    8,4,13,9,12,2,6,10,1,12,    8,4,13,9,12,2,6,10,1,12",
			"3,9,14,2,1,9,5,7,3,15,      3,9,14,2,1,9,5,7,3,15,       3,9,14,2,1,9,5,7,3,15",
			"6,1,13,6,12,10,14,7,2,4,    6,1,13,6,12,10,14,7,2,4,      6,1,13,6,12,10,14,7,2,4",
			"4,2,3,15,10,11,5,15,11,9,    4,2,3,15,10,11,5,15,11,9,    4,2,3,15,10,11,5,15,11,9",
			"10,8,1,14,12,5,3,7,12,3,     10,8,1,14,12,5,3,7,12,3,     10,8,1,14,12,5,3,7,12,3",
			"12,2,14,1,15,11,3,8,2,5,     12,2,14,1,15,11,3,8,2,5,     12,2,14,1,15,11,3,8,2,5",
			"1,5,4,3,10,2,15,7,9,14,      1,5,4,3,10,2,15,7,9,14,     1,5,4,3,10,2,15,7,9,14",
			
			"2,7,9,6,1,13,15,7,4,15,      2,7,9,6,1,13,15,7,4,15,      2,7,9,6,1,13,15,7,4,15",
			"15,3,11,5,6,14,8,13,10,2,    15,3,11,5,6,14,8,13,10,2,    15,3,11,5,6,14,8,13,10,2",
			"5,1,14,11,12,6,13,12,3,11,   5,1,14,11,12,6,13,12,3,11,    5,1,14,11,12,6,13,12,3,11",
			"15,10,8,7,6,13,11,12,1,5,    15,10,8,7,6,13,11,12,1,5,     15,10,8,7,6,13,11,12,1,5",
			"14,9,3,2,1,13,14,15,4,11,    14,9,3,2,1,13,14,15,4,11,     14,9,3,2,1,13,14,15,4,11",
			"12,14,15,13,10,11,8,9,15,2,  12,14,15,13,10,11,8,9,15,2,   12,14,15,13,10,11,8,9,15,2",
			"13,10,11,8,5,4,7,15,6,10,    13,10,11,8,5,4,7,15,6,10,     13,10,11,8,5,4,7,15,6,10",
			
			"9,10,15,5,8,14,1,13,2,12,    9,10,15,5,8,14,1,13,2,12,      9,10,15,5,8,14,1,13,2,12",
			"7,8,6,5,15,11,12,14,13,1,    7,8,6,5,15,11,12,14,13,1,      7,8,6,5,15,11,12,14,13,1",
			"6,9,2,10,14,8,13,15,10,12,   6,9,2,10,14,8,13,15,10,12,     6,9,2,10,14,8,13,15,10,12",
			"11,10,12,15,8,14,7,13,4,5,    11,10,12,15,8,14,7,13,4,5,    11,10,12,15,8,14,7,13,4,5",
			"10,12,13,14,15,11,15,14,6,7,    10,12,13,14,15,11,15,14,6,7,    10,12,13,14,15,11,15,14,6,7",
			"12,15,14,13,8,10,11,15,9,6,     12,15,14,13,8,10,11,15,9,6,      12,15,14,13,8,10,11,15,9,6",
			
			"1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,    1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,   1,2,3,4,5,6,7,8,9,10,11,12,13,14,15"
		};
		
		// The upper bound of 10 matches the ten themes seeded above.
		for (int i = 1; i <= 10; i++) {
			for (int j = 0; j < stage_string.Length; j++) {
				// Only the first stage of each theme starts unlocked (flag 0 for j == 0, 1
				// otherwise). SetTerrainValue writes the flag only while it is absent, so these
				// defaults apply on the first run only.
				if(j == 0)
				{
					SetTerrainValue(i, j + 1, stage_string[j], 0);
				}
				else
				{
					SetTerrainValue(i, j + 1, stage_string[j], 1);
				}
			}
		}
		
	}

	/// <summary>
	/// Seeds the six upgrade tables plus the purchase data for one car id. An id outside 1..10
	/// matches no case and writes nothing.
	/// </summary>
	void SetInitialCarConfiguration(int carId)
	{
		switch (carId) {

		case 1:
			
			// After the type, the arguments are upgrade count, value at level 0, value at the top
			// level, price of level 0, price multiplier and price base. SetCarConfiguration shows
			// how they become a table.
			SetCarConfiguration(carId, UpgradeType.Engine, 10, 3600.0f, 3900.0f, 5000, 1.5f, 1000);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 10, 0.5f, 3.0f, 1500, 1.2f, 1000);

			SetCarConfiguration(carId, UpgradeType.Shawks, 10, 0.5f, 1f, 1000, 1.2f, 1000);

			SetCarConfiguration(carId, UpgradeType.Flips, 10, 350f, 450f, 1000, 1.2f, 1000);

			SetCarConfiguration(carId, UpgradeType.Nitro, 10, 150f, 200f, 3000, 1.2f, 1000);

			SetCarConfiguration(carId, UpgradeType.DownForce, 10, 20f, 100f, 2500, 1.2f, 1000);

			// The arguments after the id are locked flag, purchase price and total game stars. Car
			// 1 costs 0, needs 0 stars and starts unlocked, while cases 2 to 10 pass 1 so those
			// cars start locked.
			SetCarBuyingMoneyAndLockedStatus(carId, 0, 0, 0);

			break;


		case 2:
			
			SetCarConfiguration(carId, UpgradeType.Engine, 10, 3800.0f, 4100.0f, 5500, 1.6f, 1000);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 10, 0.8f, 3.3f, 2000, 1.25f, 1000);
			
			SetCarConfiguration(carId, UpgradeType.Shawks, 10, 0.5f, 1.0f, 1100, 1.25f, 1000);
			
			SetCarConfiguration(carId, UpgradeType.Flips, 10, 350f, 400f, 900, 1.25f, 1000);
			
			SetCarConfiguration(carId, UpgradeType.Nitro, 10, 150f, 200f, 2000, 1.25f, 1000);
			
			SetCarConfiguration(carId, UpgradeType.DownForce, 10, 20f, 110f, 2500, 1.25f, 1000);
			
			// This car costs 100000 coins, needs 120 stars and starts locked.
			SetCarBuyingMoneyAndLockedStatus(carId, 1, 100000, 120);
			
			break;


		case 3:

			SetCarConfiguration(carId, UpgradeType.Engine, 11, 4000.0f, 4300.0f, 6000, 1.4f, 1100);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 11, 1.0f, 3.5f, 2500, 1.2f, 1100);
			
			SetCarConfiguration(carId, UpgradeType.Shawks, 11, 0.5f, 1f, 1200, 1.2f, 1100);
			
			SetCarConfiguration(carId, UpgradeType.Flips, 11, 350f, 450f, 1200, 1.2f, 1100);
			
			SetCarConfiguration(carId, UpgradeType.Nitro, 11, 150f, 210f, 2500, 1.2f, 1100);
			
			SetCarConfiguration(carId, UpgradeType.DownForce, 11, 20f, 120f, 3000, 1.2f, 1100);
			
			SetCarBuyingMoneyAndLockedStatus(carId, 1, 200000, 250);

			break;
			


		case 4:

			SetCarConfiguration(carId, UpgradeType.Engine, 11, 4300.0f, 4600.0f, 6500, 1.5f, 1100);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 11, 1.3f, 3.8f, 3000, 1.3f, 1100);

			SetCarConfiguration(carId, UpgradeType.Shawks, 11, 0.5f, 1f, 1300, 1.3f, 1100);

			SetCarConfiguration(carId, UpgradeType.Flips, 11, 360f, 480f, 1300, 1.3f, 1100);
			
			SetCarConfiguration(carId, UpgradeType.Nitro, 11, 150f, 200f, 3000, 1.3f, 1100);

			SetCarConfiguration(carId, UpgradeType.DownForce, 11, 20f, 130f, 3500, 1.3f, 1100);

			SetCarBuyingMoneyAndLockedStatus(carId, 1, 300000, 385);

			break;

		case 5:

			SetCarConfiguration(carId, UpgradeType.Engine, 12, 4600.0f, 4900.0f, 7000, 1.3f, 1200);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 12, 1.6f, 4.3f, 3500, 1.2f, 1200);

			SetCarConfiguration(carId, UpgradeType.Shawks, 12, 0.5f, 1f, 2000, 1.2f, 1200);

			SetCarConfiguration(carId, UpgradeType.Flips, 12, 340f, 490f, 2000, 1.2f, 1200);
			
			SetCarConfiguration(carId, UpgradeType.Nitro, 12, 150f, 200f, 2000, 1.2f, 1200);

			SetCarConfiguration(carId, UpgradeType.DownForce, 12, 20f, 140f, 4000, 1.2f, 1200);

			SetCarBuyingMoneyAndLockedStatus(carId, 1, 400000, 525);
			
			break;


		case 6:

			SetCarConfiguration(carId, UpgradeType.Engine, 12, 4900.0f, 5200.0f, 7500,1.4f, 1300);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 12, 1.8f, 4.5f, 4000, 1.3f, 1300);

			SetCarConfiguration(carId, UpgradeType.Shawks, 12, 0.5f, 1f, 3000, 1.3f, 1300);

			SetCarConfiguration(carId, UpgradeType.Flips, 12, 360f, 500f, 3000, 1.3f, 1300);
			
			SetCarConfiguration(carId, UpgradeType.Nitro, 12, 150f, 200f, 3000, 1.3f, 1300);

			SetCarConfiguration(carId, UpgradeType.DownForce, 12, 20f, 150f, 5000, 1.3f, 1300);

			SetCarBuyingMoneyAndLockedStatus(carId, 1, 500000, 675);

			break;


		case 7:

			SetCarConfiguration(carId, UpgradeType.Engine, 13, 5200.0f, 5500.0f, 8000, 1.3f, 1400);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 13, 2.0f, 4.7f, 5000, 1.3f, 1400);

			SetCarConfiguration(carId, UpgradeType.Shawks, 13, 0.5f, 1f, 4000, 1.3f, 1400);

			SetCarConfiguration(carId, UpgradeType.Flips, 13, 370f, 520f, 4000, 1.3f, 1400);
			
			SetCarConfiguration(carId, UpgradeType.Nitro, 13, 150f, 200f, 4000, 1.3f, 1400);
			
			SetCarConfiguration(carId, UpgradeType.DownForce, 13, 20f, 160f, 6000, 1.3f, 1400);

			SetCarBuyingMoneyAndLockedStatus(carId, 1, 600000, 855);

			break;


		case 8:
			
			SetCarConfiguration(carId, UpgradeType.Engine, 13, 5500.0f, 5800.0f, 9000, 1.3f, 1500);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 13, 2.2f, 4.9f, 6000, 1.4f, 1500);

			SetCarConfiguration(carId, UpgradeType.Shawks, 13, 0.5f, 1f, 5000, 1.4f, 1500);

			SetCarConfiguration(carId, UpgradeType.Flips, 13, 350f, 450f, 5000, 1.4f, 1500);

			SetCarConfiguration(carId, UpgradeType.Nitro, 13, 150f, 200f, 5000, 1.4f, 1500);

			SetCarConfiguration(carId, UpgradeType.DownForce, 13, 20f, 170f, 7000, 1.4f, 1500);

			SetCarBuyingMoneyAndLockedStatus(carId, 1, 700000, 1155);

			break;


		case 9:
			
			SetCarConfiguration(carId, UpgradeType.Engine, 15, 5800.0f, 6100.0f, 10000, 1.4f, 1600);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 15, 2.5f, 5.2f, 1200, 1.5f, 1600);

			SetCarConfiguration(carId, UpgradeType.Shawks, 15, 0.5f, 1f, 1000, 1.5f, 1600);

			SetCarConfiguration(carId, UpgradeType.Flips, 15, 390f, 540f, 1000, 1.5f, 1600);

			SetCarConfiguration(carId, UpgradeType.Nitro, 15, 150f, 200f, 1000, 1.5f, 1600);

			SetCarConfiguration(carId, UpgradeType.DownForce, 15, 20f, 180f, 1000, 1.5f, 1600);

			SetCarBuyingMoneyAndLockedStatus(carId, 1, 800000, 1380);

			break;


		case 10:
			
			SetCarConfiguration(carId, UpgradeType.Engine, 15, 6100.0f, 6400.0f, 12000, 1.6f, 1600);
			
			SetCarConfiguration(carId, UpgradeType.Tyre, 15, 2.8f, 5.5f, 1200, 1.6f, 1600);

			SetCarConfiguration(carId, UpgradeType.Shawks, 13, 0.5f, 1f, 1000, 1.6f, 1600);

			SetCarConfiguration(carId, UpgradeType.Flips, 13, 400f, 550f, 1000, 1.6f, 1600);

			SetCarConfiguration(carId, UpgradeType.Nitro, 13, 150f, 200f, 1000, 1.7f, 1600);

			SetCarConfiguration(carId, UpgradeType.DownForce, 12, 20f, 190f, 1000, 1.7f, 1600);

			SetCarBuyingMoneyAndLockedStatus(carId, 1, 900000, 1580);

			break;






		}

	}

	/// <summary>
	/// Writes noOfUpgrades + 1 levels (0..noOfUpgrades) of evenly spaced values with growing
	/// prices. Example, car 1 Engine (10, 3600, 3900, 5000, 1.5, 1000): the step is 30, so values
	/// run 3600, 3630, ... up to 3900, and prices run 5000, 6500, 9500, each gap 1500 larger than
	/// the last.
	/// </summary>
	void SetCarConfiguration(int carId, UpgradeType UpgradeType, int noOfUpgrades, float initialUpgradeValue, float finalUpgradeValue, int initialMoney, float moneyMultiplyer, int moneyMultiplierValue)
	{

		float upgradeMultiplier = (finalUpgradeValue - initialUpgradeValue ) / noOfUpgrades;
		
		float upgrade_value = initialUpgradeValue;
		
		int money = initialMoney;

		// The bound is inclusive, so the last write has index noOfUpgrades, and SetUpgradeValue
		// records that index as the maximum.
		for (int i = 0; i <= noOfUpgrades; i++) {
			
			SetUpgradeValue (carId, UpgradeType, i, upgrade_value, money);
			
			upgrade_value += upgradeMultiplier;
			
			// The price added for the next level is multiplier × base × (i + 1), truncated to int,
			// so the gap grows with each level.
			money += (int)(moneyMultiplyer * moneyMultiplierValue * (i + 1));
		}

	} 
	#endregion

	#region Last Selection



	// Current Theme and Current Stage
	public void SetCurrTheme (int theme)
	{
		PlayerPrefs.SetInt ("Curr_Theme", theme);
	}
	
	
	public int GetCurrTheme ()
	{
		// The theme, and the stage below, both read 1 when never set.
		return PlayerPrefs.GetInt ("Curr_Theme", 1);
	}
	
	
	public void SetCurrStage (int stage)
	{
		PlayerPrefs.SetInt ("Curr_Stage", stage);
	}
	
	
	public int GetCurrStage ()
	{
		return PlayerPrefs.GetInt ("Curr_Stage", 1);
	}

	// Curr Car selection 


	public void SetCurrCar (int car)
	{
		PlayerPrefs.SetInt ("Curr_Car", car);
	}

	public int GetCurrCar ()
	{
		// -1 marks a missing key. The first read stores car 1 and returns it, so later reads find
		// a saved value.
		if (PlayerPrefs.GetInt ("Curr_Car", -1) == -1) {
			PlayerPrefs.SetInt ("Curr_Car", 1);
			return 1;
		}
		return PlayerPrefs.GetInt ("Curr_Car", -1);
	}

	


	void SetPlayerLevel (int level)
	{
		PlayerPrefs.SetInt ("Level_Player", level);
	}
	
	int GetPlayerLevel (int level)
	{
		return PlayerPrefs.GetInt ("Level_Player", 0);
	}
	
	#endregion


	#region Theme_Config

	/// <summary>
	/// The price and star requirement are overwritten on every seeding run. The locked flag is
	/// written only when GetThemeLockedStatus reports -1 (absent), which keeps unlocks the player
	/// has earned.
	/// </summary>
	private void SetThemeValue (int themeIndex, int money, int lockedStatus, int totalStarsRequired)
	{
		PlayerPrefs.SetInt ("Theme_" + themeIndex + "_Money", money);
		
		// Overwritten on every call, so after seeding it holds the last theme index written, 10.
		PlayerPrefs.SetInt ("Theme_MaxIndex", themeIndex);
		
		PlayerPrefs.SetInt ("Theme_" + themeIndex + "_TotalStarsRequired", totalStarsRequired);
		
		if (GetThemeLockedStatus (themeIndex) == -1) {
			
			PlayerPrefs.SetInt ("Theme_" + themeIndex + "_IsLocked", lockedStatus);
			
		}

	}
	
	public void SetThemeLockedStatus (int themeIndex, int lockedStatus)
	{
		PlayerPrefs.SetInt ("Theme_" + themeIndex + "_IsLocked", lockedStatus);
	}
	
	public int GetThemeLockedStatus (int themeIndex)
	{
		// Returns -1 for a theme that was never seeded, which SetThemeValue uses as its first-run
		// test. Otherwise it returns the stored flag: 0 unlocked, 1 locked as seeded.
		return PlayerPrefs.GetInt ("Theme_" + themeIndex + "_IsLocked", -1);
	}
	
	public int GetThemeMaxIndex ()
	{
		return PlayerPrefs.GetInt ("Theme_MaxIndex", -1);
	}
	
	public int GetThemeMoneyValue (int themeIndex)
	{
		return PlayerPrefs.GetInt ("Theme_" + themeIndex + "_Money", -1);
	}
	public int GetThemeStarsRequired (int themeIndex)
	{
		return PlayerPrefs.GetInt ("Theme_" + themeIndex + "_TotalStarsRequired", -1);
	}
	#endregion


	#region Stage_Configurations

	
	/// <summary>
	/// String and star keys use "Theme&lt;i&gt;_S&lt;j&gt;" with no underscore after Theme, while
	/// lock and max-index keys use "Theme_&lt;i&gt;". The readers below use the same forms and must
	/// stay matched to them.
	/// </summary>
	private void SetTerrainValue (int themeIndex, int stageIndex, string stageString, int lockedStatus)
	{
		PlayerPrefs.SetString ("Theme" + themeIndex + "_S" + stageIndex, stageString);
		
		// Ends at the highest stage index written for the theme. This is a different key from
		// "Theme_MaxIndex", which holds the theme count.
		PlayerPrefs.SetInt ("Theme_" + themeIndex + "_MaxIndex", stageIndex);
		
		// Runs on the first run only and sets the lock flag and zero stars together, so reseeding
		// never resets a player's stars or unlocks.
		if (GetStageLockedStatus (themeIndex, stageIndex) == -1) {
			
			PlayerPrefs.SetInt ("Theme_" + themeIndex + "_S" + stageIndex + "_IsLocked", lockedStatus);
			
			PlayerPrefs.SetInt ("Theme" + themeIndex + "_S" + stageIndex + "_Stars", 0);
			
			
		}
		
	}

	public void SetStarsValue (int themeIndex, int stageIndex, int starCount)
	{
		
		PlayerPrefs.SetInt ("Theme" + themeIndex + "_S" + stageIndex + "_Stars", starCount);
		
	}


	
	public int GetStarsValue (int themeIndex, int stageIndex)
	{
		
		// No default is given, so an unplayed stage reads 0.
		return PlayerPrefs.GetInt ("Theme" + themeIndex + "_S" + stageIndex + "_Stars");
		
	}
	
	public string GetTerrainValue (int themeIndex, int stageIndex)
	{
		
		return PlayerPrefs.GetString ("Theme" + themeIndex + "_S" + stageIndex);
		
	}
	
	public int GetStageMaxIndex (int themeIndex)
	{
		
		// No default is given, so a theme that was never seeded reports 0 stages.
		return PlayerPrefs.GetInt ("Theme_" + themeIndex + "_MaxIndex");
		
	}
	
	public void SetStageLockedStatus (int themeIndex, int stageIndex, int lockedStatus)
	{
		PlayerPrefs.SetInt ("Theme_" + themeIndex + "_S" + stageIndex + "_IsLocked", lockedStatus);
	}
	public int GetStageLockedStatus (int themeIndex, int stageIndex)
	{
		return PlayerPrefs.GetInt ("Theme_" + themeIndex + "_S" + stageIndex + "_IsLocked", -1);
	}

	public void SetTotalStars (int noOfStars)
	{
		PlayerPrefs.SetInt ("Total_Stars", noOfStars);
	}

	public int GetTotalStars ()
	{
		return PlayerPrefs.GetInt ("Total_Stars", initialStars);
	}

	#endregion


	#region Money 
	
	/// <summary>
	/// Adds a signed amount and returns the new balance, or returns -1 without changing anything if
	/// the result would be negative. Example: with a balance of 1000, money -1500 gives -500, so -1
	/// is returned, while money -400 stores and returns 600.
	/// </summary>
	public int AddMoneyInLot (int money)
	{

		if (GetMoneyInLot () + money >= 0) {
			
			SetMoneyInLot (GetMoneyInLot () + money);
			
			return GetMoneyInLot ();

		} else {
		
			return -1;

			}
	}

	public void SetMoneyInLot (int money)
	{
		PlayerPrefs.SetInt ("Money_In_Lot", money);
	}

	public int GetMoneyInLot ()
	{
		return PlayerPrefs.GetInt ("Money_In_Lot", initialCoins);
	}
	
	#endregion
	

	#region Car_Configuration
	
	
	private void SetUpgradeValue (int carIndex, UpgradeType upgradeType, int index, float value, int money)
	{
		
		// upgradeType.ToString() gives the enum name, producing keys such as
		// "Car_1_Engine_3_Value" and "Car_1_Engine_3_Money".
		PlayerPrefs.SetFloat ("Car_" + carIndex + "_" + upgradeType.ToString () + "_" + index + "_Value", value);
		
		PlayerPrefs.SetInt ("Car_" + carIndex + "_" + upgradeType.ToString () + "_" + index + "_Money", money);
		
		// Rewritten for every level, so it keeps the loop's last index, noOfUpgrades.
		PlayerPrefs.SetInt ("Car_" + carIndex + "_" + upgradeType.ToString () + "_MaxIndex", index);
		
	}

	/// <summary>
	/// The price and star requirement are refreshed on each run. The locked flag treats -1 as
	/// absent and is written only once, so a car the player bought stays unlocked.
	/// </summary>
	private void SetCarBuyingMoneyAndLockedStatus (int carIndex, int lockedStatus, int money, int totalGameStars)
	{
		
		PlayerPrefs.SetInt ("Car_" + carIndex + "_Money", money);
		
		PlayerPrefs.SetInt ("Car_" + carIndex + "_TotalGameStars", totalGameStars);
		
		if (PlayerPrefs.GetInt ("Car_" + carIndex + "_IsLocked", -1) == -1) {
			
			PlayerPrefs.SetInt ("Car_" + carIndex + "_IsLocked", lockedStatus);
			
		}
		
	}

	public void SetCarLockedStatus (int carIndex, int lockedStatus)
	{
		
		PlayerPrefs.SetInt ("Car_" + carIndex + "_IsLocked", lockedStatus);
		
	}

	public int GetCarLockedStatus (int carIndex)
	{
		
		return PlayerPrefs.GetInt  ("Car_" + carIndex + "_IsLocked", -1);

	}

	public int GetCarMoneyValue (int carIndex)
	{
		
		return PlayerPrefs.GetInt  ("Car_" + carIndex + "_Money", -1);
		
	}

	
	public  int GetUpgradeMoney (int carIndex, UpgradeType upgradeType, int index)
	{
		
		return PlayerPrefs.GetInt ("Car_" + carIndex + "_" + upgradeType.ToString () + "_" + index + "_Money");
		
	}
	
	
	public float GetValue (int carIndex, UpgradeType upgradeType, int index)
	{
		
		return PlayerPrefs.GetFloat ("Car_" + carIndex + "_" + upgradeType.ToString () + "_" + index + "_Value");
		
	}
	
	
	public int GetCarMaxUpgradeIndex (int carIndex, UpgradeType upgradeType)
	{
		
		// No default is given, so a car or upgrade type that was never seeded reports 0.
		return PlayerPrefs.GetInt ("Car_" + carIndex + "_" + upgradeType.ToString () + "_MaxIndex");
		
	}


	public int GetCartUpgradeIndex (int carIndex, UpgradeType upgradeType)
	{
		
		// The bare "Car_<i>_<type>" key holds the player's current level for that upgrade, 0 when
		// never bought. That level indexes the tables read by GetValue and GetUpgradeMoney.
		return PlayerPrefs.GetInt ("Car_" + carIndex + "_" + upgradeType.ToString (), 0);
		
	}


	public int GetCarTotalGameStars (int carIndex)
	{

		// Returns 0 for a car id that was never seeded.
		return PlayerPrefs.GetInt("Car_" + carIndex + "_TotalGameStars",0);
	}

	
	/// <summary>
	/// Goes through SetCarUpgradeIndex so the increment stops at the top level. Calling it at level
	/// 10 of a 10-upgrade table leaves the level at 10.
	/// </summary>
	public void IncrementCarUpgradeIndex (int carIndex, UpgradeType upgradeType)
	{
		
		int currIndex = GetCartUpgradeIndex (carIndex, upgradeType);
		
		currIndex++;
		
		SetCarUpgradeIndex (carIndex, upgradeType, currIndex);
		
	}

	public void SetCarUpgradeIndex (int carIndex, UpgradeType upgradeType, int upgradeIndex)
	{
		
		// Only the upper bound is enforced, by clamping to the seeded max index. For example, with
		// a max of 10 a request of 12 stores 10, while lower values are stored as given.
		upgradeIndex = GetCarMaxUpgradeIndex (carIndex, upgradeType) < upgradeIndex ? GetCarMaxUpgradeIndex (carIndex, upgradeType) : upgradeIndex;
		
		PlayerPrefs.SetInt ("Car_" + carIndex + "_" + upgradeType.ToString (), upgradeIndex);
		
	}
	#endregion
	

	#region Game_Settings (Music & Volume)
	
	
	public void SetGameVolume (float volume)
	{
		
		PlayerPrefs.SetFloat ("GameSound", volume);
		
	}
	
	public float GetGameVolume ()
	{
		// Volume reads 1 when unset, and so does difficulty below.
		return PlayerPrefs.GetFloat ("GameSound", 1);
	}
	public void SetGameDifficultyLevel (int difficulty)
	{
		
		PlayerPrefs.SetInt ("GameDifficulty", difficulty);
		
	}
	
	public int GetGameDifficultyLevel ()
	{
		
		return PlayerPrefs.GetInt ("GameDifficulty", 1);
		
	}
	
	#endregion


	#region In Game Tutorial 

	public void SetTutorialNosCount (int count)
	{
		
		PlayerPrefs.SetInt ("TutorialNosCount", count);
		
	}
	
	public int GetTutorialNosCount ()
	{
		// Every tutorial counter reads 0 until it is written. Each uses its own key, such as
		// "Tutorial4StarCount" for SetTutorialStar4Count.
		return PlayerPrefs.GetInt ("TutorialNosCount", 0);
	}

	public void SetTutorialFirst3StarCount (int count)
	{
		
		PlayerPrefs.SetInt ("TutorialFirst3StarCount", count);
		
	}
	
	public int GetTutorialFirst3StarCount ()
	{
		return PlayerPrefs.GetInt ("TutorialFirst3StarCount", 0);
	}

	public void SetTutorialStar4Count (int count)
	{
		
		PlayerPrefs.SetInt ("Tutorial4StarCount", count);
		
	}
	
	public int GetTutorialStar4Count ()
	{
		return PlayerPrefs.GetInt ("Tutorial4StarCount", 0);
	}

	public void SetTutorialStar5Count (int count)
	{
		
		PlayerPrefs.SetInt ("Tutorial5StarCount", count);
		
	}
	
	public int GetTutorialStar5Count ()
	{
		return PlayerPrefs.GetInt ("Tutorial5StarCount", 0);
	}



	public void SetTutorialAccelCount (int count)
	{
		
		PlayerPrefs.SetInt ("TutorialAccelCount", count);
		
	}
	
	public int GetTutorialAccelCount ()
	{
		
		return PlayerPrefs.GetInt ("TutorialAccelCount", 0);
	}

	public void SetTutorialBrakeCount (int count)
	{
		
		PlayerPrefs.SetInt ("TutorialBrakeCount", count);
		
	}
	
	public int GetTutorialBrakeCount ()
	{
		
		return PlayerPrefs.GetInt ("TutorialBrakeCount", 0);
	}


	public void SetCurrTutorialCount (int count)
	{
		
		PlayerPrefs.SetInt ("TutorialCurrCount", count);
		
	}
	
	public int GetCurrTutorialCount ()
	{
		
		return PlayerPrefs.GetInt ("TutorialCurrCount", 0);
	}






	#endregion

	/// <summary>
	/// The int values 1..10 are the car ids used in keys and switch cases, so renumbering a member
	/// would point it at another car's saved data.
	/// </summary>
	public enum CarType
	{
		Civic = 1,
		Mazda = 2,
		Cruiser = 3,
		Taxi = 4,
		Bmw = 5,
		Lambo = 6,
		Porche = 7,
		Muscle = 8,
		Jaguar = 9,
		Ferrari = 10
	}

	/// <summary>
	/// Only the member names reach the keys, via ToString, so renaming a member leaves its saved
	/// upgrade data under the old name. The numeric values don't appear in any key here.
	/// </summary>
	public enum UpgradeType
	{
		Engine = 0,
		Tyre = 1,
		Shawks = 2,
		Flips = 3,
		Nitro = 4,
		DownForce = 5
	}
}
