using UnityEngine;


public class SettingsButton : MonoBehaviour {

	
	public BoardCore core;
	
	public Animator panelAnimator;

	public SoundManager soundManager;
	
	public bool opened = false;
	
	
	


	public Animator animator;

	// Use this for initialization
	void Start() {
		
		animator = GetComponent<Animator>();
	
	}
	
	
	//On click: Swap boolean + set animator & panel bools to match, logEvent, pause core, and play sound
	public void click() {
		
		
		// Flipped first so the animators, session and analytics below all act on the new state.
		opened = !opened;

		soundManager.playUISlideSound();
		
		if(animator != null) {
		
			animator.SetBool("Open", opened);
	
		}
		
		if(panelAnimator != null) {
		
			panelAnimator.SetBool("Open", opened);
		
		}
		
		if(core != null) {
			if(opened == true) {
				
				
				core.getSession().pause();
			
			}
			else {
				core.getSession().resume();
			}
		}
		
		// Only opening clicks are logged; closing is not.
		if(opened == true) {
			Analytics.logUIAction("Settings","Click");
		}
		
		
		
	}
	

}
