/*
 * On Awake, copies the configured sorting layer name and order onto this object's Renderer.
 */
using UnityEngine;

public class LayerSelector : MonoBehaviour 
{
	public int sortingLayerOrder = 0;
	public string sortingLayerName = string.Empty;

	void Awake () 
	{
		gameObject.GetComponent<Renderer>().sortingLayerName = sortingLayerName;
		gameObject.GetComponent<Renderer>().sortingOrder = sortingLayerOrder;
	}
}
