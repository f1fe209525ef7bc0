/*
 * Keeps isVisible in step with Unity's visibility callbacks, starting true.
 */
using UnityEngine;


public class OpponentOnRenderer : MonoBehaviour
{
	public bool isVisible = true;

	void Start ()
	{
	}


	public void OnBecameVisible ()
	{
		isVisible = true;
	}


	public void OnBecameInvisible ()
	{
		isVisible = false;
	}
}
