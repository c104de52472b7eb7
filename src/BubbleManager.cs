/*
 * Creates bubble prefabs at a marker or at any parent object and returns their Bubble component
 * with its text set.
 */
using UnityEngine;

public class BubbleManager : MonoBehaviour {
    public enum BubbleType {SMALL_ARROW_TM=0, SMALL_ARROW_BM, SMALL_ARROW_BR, SMALL_ARROW_TR};
    public enum Marker { MINT_BUTTON = 0, NEXT_BUTTON = 1 };

    public GameObject[] bubblePrefabs;
    public GameObject[] markers;    // All marker positions

    void Start() {

    }

    public Bubble attachBubble(string text, GameObject parent, BubbleType type)
    {
        // The BubbleType value indexes bubblePrefabs and the Marker value indexes markers, so both
        // arrays must follow enum order.
        GameObject bubblePrefab = bubblePrefabs[(int)type];
        GameObject bubble = Instantiate(bubblePrefab, parent.transform.position, Quaternion.identity);
        RectTransform rect = bubble.GetComponent<RectTransform>();
        // Keeping world position leaves the bubble exactly at the parent's position while it
        // becomes a child.
        rect.SetParent(parent.transform, true);
        bubble.SetActive(true);
        Bubble bubbleScript = bubble.GetComponent<Bubble>();
        bubbleScript.setText(text);
        return bubbleScript;
    }

    public Bubble attachBubble(string text, Marker marker, BubbleType type) {
        return attachBubble(text, markers[(int)marker], type);
    }
    
}
