/*
 * Shows the end-of-race results popup. It fills the stat labels from the player's car, scores the
 * race in stars, unlocks the next stage when at least one star is earned, and adds the race's coin
 * reward to the configuration's money. ShowPopup does the scoring and calls ShowNoOfStars, which
 * stores the best star count for the stage and then fades the stars in one by one through a
 * coroutine. Theme and stage come from the gameplay scene handler, and themeIndex counts from 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameStatsHandler : MonoBehaviour
{

    public GamePlaySceneHandler gameplaySceneHandler;
    public GameObject[] starsArray;
    public Generate2dTerrain generate2dTerrain;
    public Configration config;
    public GameObject nextStageBtn;

    public tk2dTextMesh txtPosition;
    public tk2dTextMesh txtTime;
    public tk2dTextMesh txtFlips;
    public tk2dTextMesh txtCrashed;
    public tk2dTextMesh txtNosApplied;
	public tk2dTextMesh txtRankCoins;
	public tk2dTextMesh txtFlipCoins;
	public tk2dTextMesh txtTotalCoins;
	public tk2dTextMesh txtTotalGameCoinsApplied;

	/// <summary>
	/// Base coins per flip; ShowPopup scales it by 1.5, so each flip pays 450.
	/// </summary>
	private int coinsOnFlip = 300;
    /// <summary>
    /// Per-theme multiplier on the strongest opponent's engine value, read at themeIndex - 1, so
    /// its ten entries cover themes 1 to 10.
    /// </summary>
    private List<float> EngineValueMultiplier = new List<float> { 0.6f, 0.61f, 0.62f, 0.63f, 0.64f, 0.65f, 0.66f, 0.67f, 0.68f, 0.7f };


    // Use this for initialization
    void Start ()
    {
    }

    public void ShowPopup(CarDifficultyController carDiffController, int position)
    {
        this.gameObject.SetActive (true);
        CarController playerCar = gameplaySceneHandler.playerCarCtrl;
        int totalCars = playerCar.GetNoOfOpponents ();

        txtPosition.text = "position : " + position;
        txtPosition.Commit ();

        txtFlips.text = "flips : " + playerCar.statflipCount;
        txtFlips.Commit ();

        txtCrashed.text = "crashed : " + playerCar.statcrashCount;
        txtCrashed.Commit ();

        txtTime.text = "stage : " + config.GetCurrStage () + "/" + config.GetStageMaxIndex (config.GetCurrTheme ());
        txtTime.Commit ();

        txtNosApplied.text = "nos : " + playerCar.GetAppliedNosCount ();
        txtNosApplied.Commit ();

        int stars = 0;
        // Stars are only scored with more than three cars; otherwise stars stays 0 and the stage
        // is not cleared. Example: position 1 gives 3, three or fewer nos uses add 1 and no
        // crashes add 1, for 5.
        if (totalCars > 3)
        {
            stars = 4 - position < 0 ? 0 : 4 - position;

            if (playerCar.GetAppliedNosCount () <= 3 && stars >= 1)
            {
                stars += 1;
            }
            if (playerCar.statcrashCount == 0 && stars >= 1)
            {
                stars += 1;
            }
        } else {
            totalCars = 1;
        }
        if (stars >= 1)
        {
            int maxTheme = config.GetStageMaxIndex (gameplaySceneHandler.themeIndex);
            // Next stage index, capped at the theme's last stage, and status 0 is written for it;
            // on the last stage the call targets the current stage.
            int stageIndex = gameplaySceneHandler.stageIndex+1 <= maxTheme ? gameplaySceneHandler.stageIndex + 1 : maxTheme;
            config.SetStageLockedStatus (gameplaySceneHandler.themeIndex, stageIndex, 0);

            // The next-stage button appears only when the current stage is not the theme's last.
            if (maxTheme != gameplaySceneHandler.stageIndex)
            {
                nextStageBtn.SetActive (true);
            } else
            {
                nextStageBtn.SetActive (false);
            }
            
        } else
        {
            nextStageBtn.SetActive (false);
            gameplaySceneHandler.ShowPopup ("Not Enough Stars", "Get Atleast 1 stars to clear stage");
        }
        // At most five stars are stored and shown.
        stars = stars > 5 ? 5 : stars; 
        ShowNoOfStars (stars);

        //config add to money lot
        float maxOpponentEngineValue = carDiffController.GetMaxOpponentEngine() * (EngineValueMultiplier[gameplaySceneHandler.themeIndex-1]);
        // Example: a max opponent engine of 1000 in theme 1 gives 1000 * 0.6 = 600 per star, so 3
        // stars pay 1800, truncated to int.
        int coinsOnRank = (int)(maxOpponentEngineValue * stars);
        // Each flip pays 300 * 1.5 = 450 coins, so 2 flips give 900.
        int coinsOnFlipped = System.Convert.ToInt32(playerCar.statflipCount * coinsOnFlip * 1.5f);

        txtRankCoins.text = "position : " + coinsOnRank + "  + ";
        txtFlipCoins.text = "flip : " + coinsOnFlipped;
        txtTotalCoins.text = "race coins : " + (coinsOnFlipped + coinsOnRank);

        // The reward is added to the stored money before the total label reads it back.
        config.AddMoneyInLot (coinsOnRank + coinsOnFlipped);

		txtTotalGameCoinsApplied.text = "total coins : "+config.GetMoneyInLot();
        
    }

    //ShowStars
    public void ShowNoOfStars(int starsCount)
    {
        // Only an improvement is stored, and the total grows by the difference. Going from 2 to 4
        // stars on a stage adds 2, while replaying with fewer stars changes nothing.
        int previousValue = config.GetStarsValue (gameplaySceneHandler.themeIndex, gameplaySceneHandler.stageIndex);
        if (previousValue < starsCount)
        {
            int tempStarVal = config.GetTotalStars ();
            config.SetTotalStars (tempStarVal + (starsCount - previousValue));
        }


        if (previousValue<starsCount) {
            config.SetStarsValue (gameplaySceneHandler.themeIndex, gameplaySceneHandler.stageIndex, starsCount);
        }
        StartCoroutine(ShowStars(starsCount));
    }
    /// <summary>
    /// Fades in the first starsCount entries of starsArray 0.2 seconds apart; each entry needs a
    /// tk2dFadingAnimation.
    /// </summary>
    IEnumerator ShowStars(int starsCount)
    {
        for (int i=0; i<starsCount; i++)
        {
            yield return new WaitForSeconds(0.2f);
            starsArray [i].GetComponent<tk2dFadingAnimation> ().StartFadeAnimation (tk2dFadingAnimation.AnimationType.FadeIn);
        }
    }
}
