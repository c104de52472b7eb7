/*
 * Drives a tutorial page carousel. Start creates one indicator dot per tutorial page, and each
 * swipe moves the panel one page and highlights the dot of the focused page. currentFocusTutorial
 * is 1-based, from 1 to the page count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollScript : MonoBehaviour {
    public GameObject dotHolder;
    public Image dot;
    public Color selectedColor;

    public int currentFocusTutorial;
    public CreateTutorials createTutorials;

    public float scrollLength;

    public PanelMover panelMover;

    private Image[] dots;

	/// <summary>
	/// Requires at least one tutorial page, since the first dot is highlighted unconditionally.
	/// </summary>
	void Start () {
        dots = new Image[createTutorials.tutorialObjects.Length];
        for (int i = 0; i < createTutorials.tutorialObjects.Length; i++) {
                GameObject itemDot = GameObject.Instantiate(dot.gameObject);

                itemDot.transform.SetParent(dotHolder.transform);
                itemDot.transform.localScale = Vector3.one;
                itemDot.name = dot.gameObject.name + "-" +i;
                itemDot.SetActive (true);

                dots[i] = itemDot.GetComponent<Image>();
        }
        dots[0].color = selectedColor;
    }

    public void resetDots(){
        for (int i = 0; i < createTutorials.tutorialObjects.Length; i++) {
            dots[i].color = dot.color;
        }
        dots[0].color = selectedColor;
    }


    public void panelSetter(SwipeHandler.Direction dir) {

        bool move = false;
        // Example with 3 pages: at focus 1, a LEFT swipe moves to 2 and highlights dots[1]. At
        // focus 3 LEFT does nothing, and at focus 1 RIGHT does nothing. The current dot is
        // recolored even without a move, so currentFocusTutorial must already be at least 1.
        if (dir == SwipeHandler.Direction.LEFT && currentFocusTutorial < createTutorials.tutorialObjects.Length) {
            currentFocusTutorial++;
            move = true;
        } else if (dir == SwipeHandler.Direction.RIGHT && currentFocusTutorial > 1) {
            currentFocusTutorial--;
            move = true;
        } else {
            move = false;
        }

        if(move) {
            panelComponentModifier (panelMover, dir);
            for (int i = 0; i < createTutorials.tutorialObjects.Length; i++) {
                dots[i].color = dot.color;
            }
        }
        dots[currentFocusTutorial - 1].color = selectedColor;
    }

    /// <summary>
    /// Forces a negative length for LEFT and a positive one for RIGHT, whatever sign was stored,
    /// and keeps that sign in the field for later calls.
    /// </summary>
    private void panelComponentModifier(PanelMover panelMover, SwipeHandler.Direction dir) {
        if (dir == SwipeHandler.Direction.LEFT) {
            if(scrollLength > 0)
                scrollLength = -1 * scrollLength;
        }

        if (dir == SwipeHandler.Direction.RIGHT) {
            if(scrollLength < 0)
                    scrollLength = -1 * scrollLength;
        }

        panelMover.move(dir, scrollLength);
    }
}
