/*
 * Spawns ten pebble copies spaced to the right of a terrain point. Each is dropped from 400 units
 * above that point and pushed left or right by a random horizontal force.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PebblesGeneratorHandler : MonoBehaviour {

    public GameObject pebble;
    private List<GameObject> listPebbles;
    private int maxPebbleCount = 10;

    int terrainCount;

    // Use this for initialization
    void Start () {

        this.listPebbles = new List<GameObject>();
    }


    public void GeneratePebble(Vector2 terrainPos)
    {
        System.Random r = new System.Random();
        for (int index = 0; index < maxPebbleCount; index++)
        {
            GameObject pebbleObj = Instantiate(pebble) as GameObject;
            pebbleObj.name = "Pebble";
            pebbleObj.SetActive(true);

            // The offset grows by 20 for each pebble, so the first lands at x+20 and the tenth at
            // x+200.
            terrainPos.x += 20.0f;

            pebbleObj.transform.position = new Vector2(terrainPos.x, terrainPos.y + 400);

            pebbleObj.transform.localScale = new Vector2(0.15f, 0.15f);



            // The magnitude is 100 to 199 because the upper bound is exclusive. A dir of 0 makes
            // the force negative and a dir of 1 leaves it positive.
            int xForce = r.Next(100, 200);
            int dir = r.Next(0, 2);

            if (dir == 0)
                xForce = -xForce;
            else if (dir == 1)
                xForce = xForce;

            pebbleObj.GetComponent<Rigidbody2D>().AddForce(new Vector2(xForce, 0));
        }
    }
}
