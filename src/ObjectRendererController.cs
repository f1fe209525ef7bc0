/*
 * Adds a MeshCollider to the parent's third child when this renderer comes into a camera's view,
 * and removes it when the renderer leaves view.
 */
using UnityEngine;

public class ObjectRendererController : MonoBehaviour {

    private GameObject gObjToAddMeshCollider;
    
	// Use this for initialization
	void Start () {
        // Needs a parent with at least three children.
        gObjToAddMeshCollider = gameObject.transform.parent.GetChild(2).gameObject;

    }

    void OnBecameVisible()
    {
        MeshCollider meshCollider = gObjToAddMeshCollider.GetComponent<MeshCollider>();

        if (meshCollider == null)
        {
            gObjToAddMeshCollider.AddComponent<MeshCollider>();
        }

    }

    void OnBecameInvisible()
    {
        MeshCollider meshCollider = gObjToAddMeshCollider.GetComponent<MeshCollider>();

        if (meshCollider != null)
        {
            Destroy(meshCollider);
            meshCollider = null;
        }

    }
}
