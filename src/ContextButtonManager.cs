/*
 * Spawns simple context buttons under a parent and shifts each one horizontally so it stays inside
 * the camera's visible width minus offset.
 */
using UnityEngine;

public class ContextButtonManager : MonoBehaviour {
    public GameObject simpleButtonPrefab;
    public float offset = 0;
    private float leftBound;
    private float rightBound;

    void Start () {
        // Half the orthographic view width: for example, size 5 and aspect 1.6 give 8, and
        // subtracting an offset of 0.5 gives bounds of -7.5 and 7.5.
        rightBound = Camera.main.orthographicSize * Camera.main.aspect - offset;
        leftBound = -rightBound; 
        print("Bounds ( " + leftBound + ", " + rightBound + ")");
    }

    public ContextButton makeSimpleButton(GameObject parent) {
        GameObject button = Instantiate(simpleButtonPrefab);
        button.transform.SetParent(parent.transform);
        alignToBounds(button, parent);
        button.SetActive(true);
        return button.GetComponent<ContextButton>();
    }

    void alignToBounds(GameObject g, GameObject parent) {
        RectTransform rect = g.transform as RectTransform;
        // World width is rect width times lossy scale. With a parent x of -7 and a width of 2,
        // buttonLeft is -8, so the button is nudged 0.5 to the right. Only one side is corrected,
        // and the left side is checked first.
        float buttonLeft = parent.transform.position.x - (rect.rect.width * rect.lossyScale.x) / 2;
        float buttonRight = parent.transform.position.x + (rect.rect.width * rect.lossyScale.x) / 2;

        if (buttonLeft < leftBound) {
            float nudge = leftBound - buttonLeft;
            g.transform.localPosition = new Vector3(nudge, 0, 0);
        } else if (buttonRight > rightBound) {
            float nudge = rightBound - buttonRight;
            g.transform.localPosition = new Vector3(nudge, 0, 0);
        } else {
            g.transform.localPosition = Vector3.zero;
        }
    }
}
