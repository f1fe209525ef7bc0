/*
 * Waits one frame after Start, then for each child of this object's first child destroys the first
 * two MeshColliders under it and adds an ObjectRendererController to the object that held the
 * second.
 */
using UnityEngine;
using System.Collections;

public class GameTerrainHandler : MonoBehaviour {

	public PhysicMaterial physicsMaterial;
	public Transform car;
	public Transform cam;

	// Use this for initialization
	void Start () {
        StartCoroutine(AssignPhysicsMaterialToTerrain());
    }

    IEnumerator AssignPhysicsMaterialToTerrain()
    {
        yield return null;
        Transform transTerrainManager = this.gameObject.transform.GetChild(0);
        int childrenCount = transTerrainManager.childCount;
        for (int i=0; i<childrenCount; i++)
        {
            MeshCollider[] meshColliderArr = transTerrainManager.GetChild(i).GetComponentsInChildren<MeshCollider>();
            Destroy(meshColliderArr[0]);
            Destroy(meshColliderArr[1]);
            // Destroy removes only the collider component, so its GameObject remains to take the
            // new component.
            meshColliderArr[1].gameObject.AddComponent<ObjectRendererController>();
        }

    }
}
