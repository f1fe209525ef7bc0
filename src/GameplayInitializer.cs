using UnityEngine;

public class GameplayInitializer : MonoBehaviour
{
	// Use this for initialization
    void Start ()
    {
        
    }
    
	// Update is called once per frame
	void Update ()
    {
            
	}
}
