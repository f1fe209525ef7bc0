using UnityEngine;

public class BelvanorScript : MonoBehaviour {
    public GameObject[] cubeArr;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        foreach(GameObject cube in cubeArr)
        {
            cube.transform.Rotate(0, 0, 1);
        }
	}
}
