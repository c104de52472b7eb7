/*
 * Shows one letter tile and drives its Animator. Each state change writes the State ordinal to the
 * "state" integer, highlighting sets the "highlight" bool, and emphasis fires the "emphasize"
 * trigger. A tile belongs to a SlotControl: attach snaps it into a slot, while moveTo reparents it
 * and lets Update slide it from its old spot to the slot center. Delayed calls use Invoke with
 * method names as strings, so renaming highlightEmphasize, appear or disappear silently stops
 * them.
 */
using UnityEngine;

public class TileControl : MonoBehaviour {
	public LetterInfo letterInfo;
	public TextMesh letterText;
	public TextMesh pointsText;
	public SpriteSelector multiplierIcons;
	public GameObject wildCardImage;
	
	public Color normalColor;
	public Color highlightedColor;
	public SoundManager soundManager;
	
	public SlotControl slot;
	public SlotControl lastSlot;
	public bool isMatched,wasMatchedBefore, isLocked;
	
	/// <summary>
	/// This is the weight for the MOVING slide; Update reads it but this class never changes it. A
	/// value of 0 stays at the start, 1 reaches the slot center and 0.5 is halfway.
	/// </summary>
	public float moveFactor;
	public int layerOffset=0;

	public RuntimeAnimatorController animControllerPrefab;
	private bool isHighlighted;
	private SpriteRenderer spriteRenderer;
	private SpriteRenderer wildcardRenderer;

	public ParticleSystem sparkleParticlePrefab;

	public enum State {IDLE,SPAWN,PICKED,MOVING,DROPPED,REMOVING,PREVIEW,HIDDEN};
	public enum Direction {UP,DOWN,LEFT,RIGHT};
	
	// instance variables
	private float flyFrac=1;
	private float scaleFrac=1;
	private float endScale=1;
	private Vector3 startPosition;

	private Animator animator;
	
	public State state;
	
	private bool shouldRevert;
	
	public enum TileType {NORMAL,WILDCARD};
	private TileType tileType;
	
	void Awake(){
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		if(wildCardImage!=null){
			wildcardRenderer= wildCardImage.GetComponent<SpriteRenderer>();
		}
		animator = gameObject.GetComponent<Animator>();
		state = State.IDLE;
		startPosition = Vector3.zero;
	}
	
	void Start(){
		if(letterText!=null){
			// Puts the text in the tile sprite's sorting layer so setSortingOrder can order the
			// text and sprite together.
			letterText.GetComponent<Renderer>().sortingLayerID = GetComponent<Renderer>().sortingLayerID;
		}
		if(pointsText!=null){
			pointsText.GetComponent<Renderer>().sortingLayerID = GetComponent<Renderer>().sortingLayerID;
		}
	}
	
	void Update(){
		if(state==State.MOVING){
			// startPosition is in the new slot's local space, so lerping toward zero ends at the
			// slot center.
			transform.localPosition = Vector3.Lerp(startPosition,Vector3.zero,moveFactor);
		}		
	}
		
	/// <summary>
	/// Changes only the letter, leaving the points text as it was, and unlike setLetter it plays
	/// the sparkle.
	/// </summary>
	public void updateLetter(string letter){
		letterInfo.letter = letter;
		name = ToString();

		if(letterText!=null) letterText.text = letterInfo.letter;

		if(letterInfo.isWildCard()){
			setType(TileType.WILDCARD);
		}else{
			setType(TileType.NORMAL);
		}
		
		sparkle();
	}
	
	public void setLetter(LetterInfo info){
		letterInfo = info;
		name = ToString();
		
		if(letterText!=null) letterText.text = this.letterInfo.letter;
		if(pointsText!=null) pointsText.text = "" + this.letterInfo.points;
		
		if(info.isWildCard()){
			setType(TileType.WILDCARD);
		}else{
			setType(TileType.NORMAL);
		}
	}
	
	public void setLayerOffset(int offset){
		layerOffset = offset;
		setSortingOrder(0);
	}
	
	public void updateIcons(){
		if(multiplierIcons!=null && slot!=null){
			switch (slot.multType){
			case SlotControl.MultiplierType.LETTER:
				// A letter value of 3 uses icon 1 and any other letter value uses icon 0; word
				// bonuses use icon 2 whatever their value.
				if(slot.multValue==3){
					multiplierIcons.select(1);
				}else{
					multiplierIcons.select(0);
				}
				break;
			case SlotControl.MultiplierType.WORD:
				multiplierIcons.select(2);
				break;
			default:
				multiplierIcons.enableSprite(false);
				break;
			}
			multiplierIcons.setColor(isMatched?highlightedColor:normalColor);
		}
	}
	
	
	private void setType(TileType type){
		switch (type){
		case TileType.NORMAL:
			letterText.GetComponent<Renderer>().enabled = true;
			if(wildCardImage!=null) wildCardImage.SetActive(false);
			break;
		case TileType.WILDCARD:
			letterText.GetComponent<Renderer>().enabled = false;
			if(wildCardImage!=null) wildCardImage.SetActive(true);
			break;
		}
		tileType = type;

	}
	
	public void setSortingOrder(int order){
		// For example, with layerOffset 10 a resting tile draws at 10 and a picked one at 11,
		// above neighbours with the same offset.
		GetComponent<Renderer>().sortingOrder = order + layerOffset;
		letterText.GetComponent<Renderer>().sortingOrder = order + layerOffset;
		pointsText.GetComponent<Renderer>().sortingOrder = order + layerOffset;
		
		if(wildcardRenderer != null){
			wildcardRenderer.sortingOrder = order + layerOffset;
		}
		if(multiplierIcons!=null){
			multiplierIcons.setSortingOrder(order+layerOffset);
		}
	}
	
	public void attach(GameObject parent){
		transform.parent = parent.transform;
		transform.localPosition = new Vector3(0,0,transform.localPosition.z);
	}
	
	public void attach(SlotControl slot){
		this.slot = slot;
		this.lastSlot = slot;
		// Assigning parent keeps the world position, so the next line snaps the tile to the slot
		// center while keeping its z.
		transform.parent = slot.gameObject.transform;
		transform.localPosition = new Vector3(0,0,transform.localPosition.z);
		transform.localScale = Vector3.one;
	}
	
	public void detach(){
		this.slot = null;
	}
	
	public bool isAttached(){
		return slot!=null;
	}
	
	public void setLocked(){
		isLocked = true;
	}
	
	public void moveTo(SlotControl slot){
		// lastSlot keeps the previous slot. Assigning parent keeps the world position, so
		// startPosition captures the old spot in the new slot's coordinates.
		this.lastSlot = this.slot;
		this.slot = slot;
		transform.parent = slot.gameObject.transform;
		startPosition = transform.localPosition;
		setState(State.MOVING);
	}


	public void highlightMatched(){
		highlight(isMatched);
	}
	
	public void highlightMatched(float delay){
		Invoke("highlightEmphasize",delay);
	}
	
	public void highlightEmphasize(){
		// highlight returns the previous state, so the trigger fires only if the tile was already
		// highlighted.
		if(highlight(true)){
			animator.SetTrigger("emphasize");
		}
	}
	
	public bool isEmphasizing(){
		return animator!=null?animator.GetBool("emphasize"):false;
	}

	public void sparkle(){
		if(sparkleParticlePrefab!=null){
			ParticleSystem p = Instantiate(sparkleParticlePrefab,transform.position,Quaternion.identity);
			p.gameObject.SetActive(true);
			p.Play();
			Destroy(p.gameObject, p.startLifetime);
		}
	}

	public bool highlight(bool active){
		bool wasHighlighted = isHighlighted;
		isHighlighted = active;
		animator.SetBool("highlight", active);
		if(isHighlighted){
			letterText.color = highlightedColor;
			pointsText.color = highlightedColor;
			
			if(wildcardRenderer!=null){
				wildcardRenderer.color = highlightedColor;
			}
		}else{
			letterText.color = normalColor;
			pointsText.color = normalColor;
			
			if(wildcardRenderer!=null){
				wildcardRenderer.color = normalColor;
			}
		}
		// Returns the value from before this call.
		return wasHighlighted;
	}

	public void resetMatched(){
		wasMatchedBefore = isMatched;
		isMatched = false;
	}

	public void pick(){
		endScale = 1.15f;
		setSortingOrder(1);
		setState(State.PICKED);
	}
	
	public void drop(){
		endScale = 1;
		setSortingOrder(0);
		transform.localPosition = Vector3.zero;
		setState(State.DROPPED);
	}
	

	void onTileDropComplete(){
		setState(State.IDLE);
	}
	
	public void appear(){
		setState(State.SPAWN);
	}
	
	public void appear(float delay){
		Invoke("appear",delay);
	}
	
	public void disappear(){
		setState(State.REMOVING);
	}
	
	public void preview(){
		setState(State.PREVIEW);
	}
	
	/// <summary>
	/// A previewed tile disappears at once and is destroyed 0.3 s later. Any other tile disappears
	/// after a random 0.3 to 0.5 s (for example 0.4 s) and is destroyed 0.3 s after that (0.7 s),
	/// so tiles killed together leave at staggered times.
	/// </summary>
	public void kill(){
		if(state==State.PREVIEW){
			disappear();
			Destroy(this.gameObject,0.3f);
		}else{
			float dur = Random.Range(0.3f,0.5f);
			Invoke("disappear",dur);
			Destroy(this.gameObject,dur+0.3f);
		}
	}
	
	public void hide(){
		setState(State.HIDDEN);
	}
	
	public override string ToString ()
	{
		// Gives "Tile: A[2,3]" in a slot and "Tile: A" without one; the letter setters copy this
		// into the GameObject name.
		return slot!=null?("Tile: "
			+letterInfo.letter+"["+slot.row+","+slot.col+"]"):("Tile: "+letterInfo.letter);
	}
	
	private void setState(State state){
		this.state = state;
		// The integer is the enum ordinal, from IDLE 0 to HIDDEN 7, so reordering State changes
		// what the Animator receives.
		animator.SetInteger("state", (int)state);
	}
	
}
