/*
 * Offers a wildcard button when a wildcard tile is picked. On a PICK tile event with a tile, the
 * tile is stored, and a wildcard letter gets a "SET WILDCARD" context button over it. Clicking
 * that button opens the letter chooser for the tile. Drop, move or complete events remove the
 * button and forget the tile. Requires a BoardCore on the same GameObject.
 */
using UnityEngine;

public class PowerupControl : MonoBehaviour {
	public	NotificationControl	notification;
	public	ContextButtonManager contextButtonManager;
	public 	LetterChooser		letterChooser;
	private BoardCore			core;
	private TileControl			pickedTile;
	private	ContextButton		contextButton;

	// Use this for initialization
	void Start () {
		core = GetComponent<BoardCore>();
		core.getDispatcher().register<TileActionEvent>(onTileActionEvent);
	}

	private void onTileActionEvent(GameEvent evt) {
		TileActionEvent tileEvent = (evt as TileActionEvent);
		switch (tileEvent.getAction()) {
		case TileActionEvent.Action.PICK:
			if (tileEvent.getTile () != null) {
				checkLetter(tileEvent.getTile ());
			}
			break;
		case TileActionEvent.Action.DROP:
		case TileActionEvent.Action.MOVE:
		case TileActionEvent.Action.COMPLETE:
			hideContextButton();
			break;
		}
	}

	private void checkLetter(TileControl tile) {
		pickedTile = tile;
		if (tile.letterInfo.isWildCard()) {
			processWildCardTap ();
		}
	}

	private void processWildCardTap() {
		contextButton = contextButtonManager.makeSimpleButton (pickedTile.gameObject);
		contextButton.setText("SET WILDCARD").setClickListener(onWildCardButtonClick).show(true);
	}

	private void onWildCardButtonClick() {
		letterChooser.chooseLetter ("SET WILDCARD",pickedTile);
	}
		
	private void hideContextButton() {
		// Cleared even when no button exists, so a later click cannot target a stale tile.
		pickedTile = null;
		if (contextButton != null) {
			contextButton.kill();
			contextButton=null;
		}
	}
}
