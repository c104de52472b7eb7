/*
 * Shows a preview tile for the first letter of each TilePreviewEvent, replacing any previous one,
 * and places itself horizontally at the right margin. The visibility set by show is remembered, so
 * each new preview takes the current state.
 */
using UnityEngine;

public class PreviewControl : MonoBehaviour,Showable
{
	public BoardCore core;
	public GameObject previewTilePrefab;
	public RectTransform margins;
	private TileControl	curPreview;
	public bool	shown;
	// Use this for initialization
	void Start () {
		core.getDispatcher ().register<TilePreviewEvent> (onTilePreviewEvent);
		adjustMargin();
	}

	private void adjustMargin() {
		Vector3[] fourCorners = new Vector3[4];
		margins.GetWorldCorners (fourCorners);
		float dist = previewTilePrefab.GetComponent<Renderer>().bounds.extents.x;
		// GetWorldCorners fills corners in order bottom-left, top-left, top-right, bottom-right.
		// Subtracting the tile's half-width from the top-right x puts the tile's right edge on the
		// margin's edge.
		transform.position = new Vector3 (fourCorners [2].x-dist,transform.position.y,transform.position.z);
	}

	void onTilePreviewEvent (GameEvent evt)
	{
		print ("onTilePreviewEvent");
		TilePreviewEvent t = (evt as TilePreviewEvent);
		showPreview(t.getLetters()[0]);
	}

	private void showPreview(LetterInfo letter) {
		if (curPreview != null) {
			curPreview.kill();
			curPreview = null;
		}
		curPreview = core.getBuilder().makeTile(letter,previewTilePrefab);
		curPreview.attach(gameObject);
		curPreview.preview();
		// A preview created while hidden stays inactive until show(true).
		curPreview.gameObject.SetActive(shown);
	}

	public void show(bool enable) {
		shown = enable;
		if (curPreview != null) {
			curPreview.gameObject.SetActive(enable);
		}
	}
}
