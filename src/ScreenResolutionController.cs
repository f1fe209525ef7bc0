/*
 * Scales this object so an 800 by 480 layout fills the screen, e.g. a 1600 by 960 screen doubles x
 * and y.
 */
using UnityEngine;

public class ScreenResolutionController : MonoBehaviour {


	[SerializeField]
	private bool evenScale; 
	private float width = 800f;
	private float height = 480f;

	// Use this for initialization
	void Start () {
		float height = Screen.height;
		print ("screen res = " + Screen.width);
		transform.localScale = new Vector3 (Screen.width/this.width, height/this.height, transform.localScale.z);
	}
}
