/*
 * Stores the starting alpha of a tk2d sprite or text mesh on this object, read once by
 * SetInitialAlha.
 */
using UnityEngine;

public class AlphaModel : MonoBehaviour 
{
    public float initialAlphaValue = 1.0f;
    private bool hasInitialized = false;

	// Use this for initialization
	void Start () 
    {
	}

    public void SetInitialAlha()
    {
        if(!hasInitialized)
        {
            
            tk2dBaseSprite tempSprite = this.GetComponent<tk2dBaseSprite>();
            tk2dTextMesh tempTextMesh = this.GetComponent<tk2dTextMesh>();

            if (tempSprite != null)
                initialAlphaValue = tempSprite.color.a;

            // If both components exist, the text mesh's alpha wins because it is read last.
            if (tempTextMesh != null)
                initialAlphaValue = tempTextMesh.color.a;

            hasInitialized = true;

        }
    }
}
