using UnityEngine;


/// <summary>
/// Grows the object from zero to the scale it was given along the curve, then starts an optional
/// child transition.
/// </summary>
public class GrowTransition : Transition
{
	public AnimationCurve growCurve;
	public GameObject background;
	public Transition childTransition;

	private float startTime;
	private float finalScale; 
	private bool triggerChild = false;

	void Awake()
	{
		// The scale the object is given before it first wakes is the target of every grow.
		finalScale = transform.localScale.x;
	}

	// Use this for initialization
	void Start()
	{
		transform.localScale = new Vector3(0,0,1);
	}

	// Update is called once per frame
	void Update()
	{
		float scale = finalScale*growCurve.Evaluate(Time.time-startTime);
		transform.localScale = new Vector3(scale,scale,1);
		// The child starts once the scale reaches 99% of the target, and only once per enter.
		if(triggerChild && childTransition != null && scale >= 0.99f*finalScale)
		{
			triggerChild = false;
			childTransition.enter();
		}
	}

	public override void enter()
	{
		triggerChild = true;
		if(background != null)
			background.SetActive(true);
		this.gameObject.SetActive(true);
		transform.localScale = new Vector3(0,0,1);
		startTime = Time.time;
	}

	public override void exit()
	{
		if(background != null)
			background.SetActive(false);
		if(childTransition != null)
			childTransition.exit();
		this.gameObject.SetActive(false);
	}
}
