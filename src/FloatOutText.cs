/*
 * Spawns floating text labels by cloning this object as a template, at the origin or stacked in a
 * column centered on it. Each clone gets its text, sorting layer and color. Update reapplies that
 * color every frame with textAlpha as alpha, so animating textAlpha fades the text. show waits a
 * delay, plays a reward sound, activates the object and destroys it after killTime.
 */
using UnityEngine;

public class FloatOutText : MonoBehaviour {
    public TextMesh textMesh;
    public Transform origin;
    public float killTime = 1;
    public float itemHeight = 2;
    public string sortingLayer = "UI";
    [Space(5)]
    public float textAlpha;
    public SoundManager soundManager;

    Animator animator;
    private Color textColor;

    void Start() {
        animator = GetComponent<Animator>();
    }

    void Update() {
        textColor.a = textAlpha;
        textMesh.color = textColor;
    }

    public FloatOutText make(string text, Color color, float killTime = -1) {
        GameObject newOne = Instantiate(gameObject, origin.position, Quaternion.identity);

        FloatOutText t = newOne.GetComponent<FloatOutText>();

        t.textMesh.text = text;
        t.textMesh.GetComponent<Renderer>().sortingLayerName = sortingLayer;
        t.textColor = color;

        // A non-positive killTime keeps the value copied from the template.
        if(killTime > 0) {
            t.killTime = killTime;
        }

        return t;
    }

    public FloatOutText make(string text, Color color, int index, int count, float killTime = -1) {
        // For count 3 and itemHeight 2 the top row sits at origin y + 2, so indices 0, 1 and 2
        // land at +2, 0 and -2.
        float y = origin.position.y + (count - 1) * itemHeight / 2;
        Vector3 position = new Vector3(origin.position.x, y - (index * itemHeight), origin.position.z);

        GameObject newOne = Instantiate(gameObject, position, Quaternion.identity);

        FloatOutText t = newOne.GetComponent<FloatOutText>();

        t.textMesh.text = text;
        t.textMesh.GetComponent<Renderer>().sortingLayerName = sortingLayer;
        t.textColor = color;

        if(killTime > 0) {
            t.killTime = killTime;
        }

        return t;
    }

    public void show(float delay) {
        Invoke("showAsync", delay);
    }

    void showAsync() {
        soundManager.playRewardSound();
        gameObject.SetActive(true);
        // killTime counts from activation, not from make.
        Destroy(gameObject, killTime);
    }

}
