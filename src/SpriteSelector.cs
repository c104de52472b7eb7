using UnityEngine;

/// <summary>
/// Shows one sprite chosen from a set on this object's SpriteRenderer and buffers a sorting order.
/// An order set before Start is stored and applied once Start fetches the renderer.
/// </summary>
public class SpriteSelector : MonoBehaviour {
	public Sprite[] sprites;
	private SpriteRenderer spriteRenderer;
	private int order;

	private void Start(){
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sortingOrder = order;
	}

	public void enableSprite(bool enable){
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.enabled = enable;
	}

	/// <summary>
	/// Indexes past the array or null entries are ignored; a valid selection also re-enables the
	/// renderer.
	/// </summary>
	public void select(int index){
		if(index < sprites.Length && sprites[index] != null){
			if(spriteRenderer == null){
				spriteRenderer = GetComponent<SpriteRenderer>();
			}
			spriteRenderer.sprite = sprites[index];
			enableSprite(true);
		}
	}

	public void setColor(Color color){
		spriteRenderer.color = color;
	}

	public void setSortingOrder(int order){
		this.order = order;
		if(spriteRenderer != null){
			spriteRenderer.sortingOrder = order;
		}
	}
}
