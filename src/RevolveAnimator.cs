/*
 * Moves an object around a tilted ellipse and can also spin it in place. Start places the ellipse
 * center so that angle zero falls on the current position. Each frame, revolve finds the point for
 * the current angle on an ellipse with semi-axes axisSize, tilted by axisAngle degrees, and moves
 * the object there. rotate turns the object about the z axis.
 */
using UnityEngine;

public class RevolveAnimator : MonoBehaviour
{

    #region Public Members

    public float speedFactor = 1.0f;

    // Rotate Specific
    public float degreesPerSecond = 90.0f;

    // Revolve Specific
    public float revolutionsPerMinute = 10.0f;
    public float cycle = 360.0f;
    public bool enableRotation;
    public bool enableRevolution;
    public Vector2 axisSize;
    public float axisAngle;
    #endregion

    #region Private Members

    float theta = 0.0f;
    Vector3 center;

    #endregion


    void Start()
    {
        if (enableRevolution)
        {
            // Position (5,0) with axisSize.x 2 and axisAngle 0 gives center (3,0), and theta 0
            // then maps back to (5,0).
            center = new Vector3(transform.position.x - axisSize.x * Mathf.Cos(axisAngle*Mathf.PI/180.0f), transform.position.y - axisSize.x * Mathf.Sin(axisAngle*Mathf.PI/180.0f), 0);	
			theta = 0;
	}	
    }

    void Update()
    {
        float fCurrX = transform.position.x;
        float fCurrY = transform.position.y;

        // Revolve
		if(enableRotation)    	
			rotate();

        if(enableRevolution)    	
			revolve(fCurrX, fCurrY);
    }

    void revolve(float x, float y)
    {
        // revolutionsPerMinute times 6 gives degrees per second; theta falls, so motion runs
        // clockwise. The frame's delta time keeps the speed whatever the frame rate.
        theta -= Time.deltaTime * 360.0f/60.0f * revolutionsPerMinute * speedFactor;
        // These two checks keep theta between 0 and cycle after each step.
        if (theta >= cycle) theta -= cycle;
        if (theta < 0.0f) theta += cycle;

        float cosTheta = Mathf.Cos(theta * Mathf.PI / 180.0f);
        float sinTheta = Mathf.Sin(theta * Mathf.PI / 180.0f);
		
		float cosAxisTheta = Mathf.Cos(axisAngle*Mathf.PI/180.0f);
		float sinAxisTheta = Mathf.Sin(axisAngle*Mathf.PI/180.0f);
		
		float deltaX = (axisSize.x * cosTheta*cosAxisTheta - axisSize.y * sinTheta*sinAxisTheta + center.x) - x;
        float deltaY = (axisSize.y * sinTheta*cosAxisTheta + axisSize.x * cosTheta*sinAxisTheta + center.y) - y;

        // Moving by the difference between the target and the current position puts the object
        // exactly on the ellipse, in world space.
        transform.Translate(deltaX, deltaY, 0.0f, Space.World);
    }

	void rotate()
    {
        transform.Rotate(Vector3.forward, Time.deltaTime * degreesPerSecond * speedFactor);
    }
}
