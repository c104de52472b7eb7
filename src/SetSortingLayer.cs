/*
 * Copies the configured sorting layer name and order onto this object's Renderer at start and does
 * nothing when there is no Renderer.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour {

    public int sortingOrder;
    public string sortingLayerName = "Default";

    // Use this for initialization
	[ExecuteInEditMode]
    void Start () {

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().sortingLayerName = sortingLayerName;
            GetComponent<Renderer>().sortingOrder = sortingOrder;
        }
    }
}
