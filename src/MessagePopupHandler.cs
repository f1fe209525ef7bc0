/*
 * Shows one popup with heading and body text and a single confirming button chosen by the caller.
 * Each text-taking show call first resets the popup through InitializeVariables, then turns on its
 * own button.
 */
using UnityEngine;

public class MessagePopupHandler : MonoBehaviour
{
	public tk2dTextMesh headingTxt, bodyText;
	public GameObject okPopupButton, okPopupButtonWithCancel, okPopupButtonPurchaseCar, okPopupButtonPurchaseTheme, cancelPopupButton;

	public void ShowPopup (string headingStr, string bodyStr)
	{
		InitializeVariables (headingStr, bodyStr);
		okPopupButtonWithCancel.SetActive (true);
	}


	public void ShowPopupOnlyOkBtn (string headingStr, string bodyStr)
	{
		InitializeVariables (headingStr, bodyStr);
		okPopupButton.SetActive (true);
		// Cancel is hidden after the reset turned it on, so only the plain ok button remains.
		cancelPopupButton.SetActive (false);
	}


	public void ShowPopupToBuyCar (string headingStr, string bodyStr)
	{
		InitializeVariables (headingStr, bodyStr);
		okPopupButtonPurchaseCar.SetActive (true);
	}


	public void ShowPopupToPurchaseTheme (string headingStr, string bodyStr)
	{
		InitializeVariables (headingStr, bodyStr);
		okPopupButtonPurchaseTheme.SetActive (true);
	}


	/// <summary>
	/// Sets a known state: activates the popup, applies the text with Commit, shows cancel and
	/// hides every confirming button.
	/// </summary>
	void InitializeVariables (string headingStr, string bodyStr)
	{
		gameObject.SetActive (true);
		headingTxt.text = headingStr;
		headingTxt.Commit ();
		bodyText.text = bodyStr;
		bodyText.Commit ();
		cancelPopupButton.SetActive (true);
		okPopupButton.SetActive (false);
		okPopupButtonPurchaseCar.SetActive (false);
		okPopupButtonPurchaseTheme.SetActive (false);
		okPopupButtonWithCancel.SetActive (false);
	}


	public void ShowPopup ()
	{
		gameObject.SetActive (true);
	}


	public void HidePopup ()
	{
		gameObject.SetActive (false);
	}


}
