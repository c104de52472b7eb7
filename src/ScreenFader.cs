/*
 * Fades a full-screen Image between its fade color and transparent. Start makes it opaque, and
 * because fading in is the default, the screen clears at once. fadeOut reactivates the object and
 * heads back to the fade color.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class ScreenFader : MonoBehaviour
{
    public float fadeSpeed = 1.5f;
    public Color fadeColor = Color.white;
    private bool isfadeIn = true;
    private Image screen;
 
 
    void Start ()
    {
        screen = GetComponent<Image> ();
        Color col = fadeColor;
        col.a = 1f;
        screen.color = col;
    }
 
 
    void Update ()
    {
        if (isfadeIn) {
            // Lerping from the current color by fadeSpeed times frame time approaches the target
            // gradually and may never land exactly on it.
            screen.color = Color.Lerp(screen.color, Color.clear, fadeSpeed * Time.deltaTime);
        } else {
            screen.color = Color.Lerp(screen.color, fadeColor, fadeSpeed * Time.deltaTime);
        }
    }

    public void fadeIn() 
    {
        isfadeIn = true;
    }

    public void reset()
    {
        screen.color = Color.clear;
        gameObject.SetActive(false);
    }

    public void fadeOut() 
    {
        gameObject.SetActive(true);
        isfadeIn = false;
    }

    public void fadeOut(float delay) 
    {
        Invoke("fadeOut", delay);
    }
} 
