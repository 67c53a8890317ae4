/*
 * Copies its sorting layer name and order onto the MeshRenderer whenever it is enabled, in edit
 * mode too, so the mesh's draw order is set from the inspector.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerExposer : MonoBehaviour
{

    public int SortingOrder;
    public string SortingLayerName = "Default";

	// Use this for initialization
    void OnEnable()
    {
        gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
        gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
    }
}
