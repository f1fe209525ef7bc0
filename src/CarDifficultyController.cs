/*
 * Gives each opponent car an engine torque that depends on the theme and stage. Awake reads the
 * difficulty level and then builds one model per theme from the paired min/max torque tables.
 * GetCurrentCarEngineValue interpolates within the chosen theme's range and scales the result by
 * the difficulty multiplier and by a random factor. It also records the highest torque it has
 * produced, which GetMaxOpponentEngine returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarDifficultyController : MonoBehaviour
{
	private float minLimitEngine = 2000.0f;
	private float maxLimitEngine = 6000.0f;
	private float initialMinEngine = 2100.0f;
	private float initialMaxEngine = 2750.0f;
	private float incMinPerTheme = 400.0f;
	private float incMaxPerTheme = 300.0f;
	private Configration config;
	private List<DiffucultyModel> listDifficultyModel;
	private List<float> listMinOppCarTorque = new List<float>(){3500.0f, 3700.0f, 3900.0f, 4400.0f, 4700.0f, 5000.0f, 5400.0f, 5700.0f, 6100.0f, 6600.0f};
	private List<float> listMaxOppCarTorque = new List<float>(){4150.0f, 4350.0f, 4580.0f, 4900.0f, 5220.0f, 5550.0f, 5880.0f, 6200.0f, 6520.0f, 6850.0f};
	private float maxEngineValue = 0.0f;

	/// <summary>
	/// Random factors applied one per call; each is removed once drawn, so no factor is used twice.
	/// </summary>
	private List<float> listEngineDifficultyValues = new List<float>(){0.7f,0.6f, 0.9f, 1.0f};

	private List<float> difficultyLevelValues = new List<float>(){0.88f,1.0f, 1.0f}; //control difficulty
	private float difficultyValue;
	public class DiffucultyModel
	{
		public float minEngine;
		public float maxEngine;
		public int themeIndex;
		public int totalNoOfStages;
	}

	void Awake ()
	{
		listDifficultyModel = new List<DiffucultyModel>();
		config = GetComponent<Configration>();
		// The config level indexes this three-entry list, so only levels 0 to 2 select a
		// multiplier.
		difficultyValue = difficultyLevelValues[config.GetGameDifficultyLevel()];
		InitializeDifficultyModel();
	}

	void Start () 
	{
	}


	public void InitializeDifficultyModel()
	{
		DiffucultyModel model = null;
		int maxThemeIndex = config.GetThemeMaxIndex();
		// Themes are numbered from 1, so theme i reads entry i-1 of both torque tables.
		for(int i = 1; i <= maxThemeIndex;i++)
		{
			model = new DiffucultyModel();
			model.minEngine =  listMinOppCarTorque[i-1];
			model.maxEngine = listMaxOppCarTorque[i-1];
			model.themeIndex = i;
			model.totalNoOfStages = config.GetStageMaxIndex(i);
			listDifficultyModel.Add(model);
		}
	}
	//Get Car engine torque value based on theme and stage
	public float GetCurrentCarEngineValue(int theme,int stage)
	{
		int totalStage = config.GetStageMaxIndex(theme);
		// Stage is shifted up by two and capped at the stage count; with 10 stages, stage 3
		// becomes 5 and stage 9 becomes 10.
		stage = (stage + 2) > totalStage ? totalStage : (stage+2);
		foreach(DiffucultyModel model in listDifficultyModel)
		{
			
			if(model.themeIndex == theme)
			{
				float currMaxTorque = model.maxEngine - model.minEngine;
				// Example for theme 1 with 10 stages, stage 5 and multiplier 0.88: 3500 +
				// (650/10)*5 = 3825, and 3825 * 0.88 = 3366.
				float final = (model.minEngine + ((currMaxTorque/totalStage) * stage)) * difficultyValue;

				//add some difficulty to the engine power
				System.Random rnd = new System.Random();
				int ind = rnd.Next(0,listEngineDifficultyValues.Count);
				final = listEngineDifficultyValues[ind] * final;
				listEngineDifficultyValues.RemoveAt(ind);
				if(maxEngineValue < final)
				{
					maxEngineValue = final;
				}

				return final;
			}
		}
		return 0.0f;
	}

	/// <summary>
	/// Returns 0 until GetCurrentCarEngineValue has returned a torque.
	/// </summary>
	public float GetMaxOpponentEngine()
	{
		return maxEngineValue;
	}
}
