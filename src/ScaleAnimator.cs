/*
 * Pulses the object's scale around its starting size by modulation times the sine of a phase
 * raised to power. The phase advances flashFrequency full turns per second, and the position
 * shifts by half the pulse times offset.
 */
using UnityEngine;

public class ScaleAnimator : MonoBehaviour
{

    #region Public Members

    public float flashFrequency = 1.0f;
    public float modulation = 0.1f;
    public float power = 1f;
    public Vector2 offset;
    #endregion

    #region Private Members

    float theta = 0.0f;
    Vector2 originalScale;
    Vector2 originalPosition;

    #endregion


    void Start()
    {
        originalScale = transform.localScale;
        originalPosition = transform.localPosition;
    }

    void Update()
    {
        if (enabled)
        {
            theta += 2.0f * Mathf.PI * flashFrequency * Time.deltaTime;
            if (theta > 2.0f * Mathf.PI) theta -= 2.0f * Mathf.PI;
            // With power 1 and modulation 0.1, the size swings 0.1 above and below its starting
            // value.
            float delta = modulation * Mathf.Pow(Mathf.Sin(theta), power);
            transform.localScale = new Vector2(originalScale.x + delta, originalScale.y + delta);
            transform.localPosition = new Vector2(originalPosition.x + (delta*offset.x)/2, originalPosition.y + (delta*offset.y)/2);
        }
    }
}
