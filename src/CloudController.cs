using UnityEngine;
using System.Collections;

public class CloudController : MonoBehaviour
{
	public GamePlaySceneHandler gameplaySceneHandler;
	public GameObject[] cloudArr;
	private float minSpeed = 0.05f;
	private float maxSpeed = 0.2f;

	private float rightPos = 100f;
	private float leftPos = 100f;
	private float minYPos = 2f;
	private float maxYPos = 17f;

	private int minTime = 1;
	private int maxTime = 3;
	private int timeOfStoppedCar = 5;

	void Start ()
	{
		StartCoroutine(InstantiateClouds());
	}

	// instantiate clouds after random intervals
	IEnumerator InstantiateClouds()
	{
		int time = 0;
		int cloudIndex = 0;
		float speed = 0;
		GameObject cloud = null;

		while(true)
		{

			System.Random rand = new System.Random();
			// if car is stopped then new clouds bursts on interval of 5 seconds
			if(gameplaySceneHandler.playerCarCtrl != null 
				&& gameplaySceneHandler.playerCarCtrl.bodyRigidBody != null
					&& gameplaySceneHandler.playerCarCtrl.bodyRigidBody.velocity.x <= 50)
			{
				time = timeOfStoppedCar;
			}
			else
			{
				// decide the interval for showing the clouds till the car is not stopped
				time = rand.Next(minTime,maxTime + 1);
			}
			yield return new WaitForSeconds(time);

			//decide random speed of cloud.
			speed = minSpeed + (float)(rand.NextDouble()  * (maxSpeed - minSpeed));


			cloudIndex = rand.Next(0,cloudArr.Length);
			//Instantiate random cloud gameobject.
			cloud = (GameObject)Instantiate(cloudArr[cloudIndex]);
			cloud.transform.parent = cloudArr[cloudIndex].transform.parent;
			cloud.transform.localScale = cloudArr[cloudIndex].transform.localScale;


			//select random vertical offset to place the cloud.
			float yPos = minYPos + (float)(rand.NextDouble()  * (maxYPos - minYPos));
			if(rand.Next(0,2) == 0)
			{
				yPos = -yPos;
			}
			else
			{
				yPos = yPos;
			}
			cloud.SetActive(true);
			float right = gameplaySceneHandler.playerCarCtrl.body.position.x + rightPos;
			float left = gameplaySceneHandler.playerCarCtrl.body.position.x - leftPos;
			//set cloud position to right end place on the screen.
			cloud.transform.position = new Vector3(right,(gameplaySceneHandler.playerCarCtrl.body.position.y + yPos),50f);	

			// start moving until it reaches to the left end.
			StartCoroutine(MoveClouds(cloud,speed,right,left));
		}
	}

	// move cloud from right to left
	IEnumerator MoveClouds(GameObject cloud,float speed,float right,float left)
	{
		while(cloud.transform.position.x >= left && (cloud.transform.position.x
		   - gameplaySceneHandler.playerCarCtrl.body.position.x) > -leftPos )
		{
			yield return new WaitForEndOfFrame();
			cloud.transform.position = new Vector3(cloud.transform.position.x - speed,cloud.transform.position.y,50f);
		}
		//when cloud reaches to left end then destroy it.
		Destroy(cloud);
	}
}
