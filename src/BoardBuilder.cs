/*
 * Lays out the board's slot grid in world space and creates letter tiles from prefabs. initialize
 * must run first, because buildSlots reads the config it stores and fills the slot array it
 * receives, which is shared with the core. Slots are sized and spaced from the world width of the
 * margins rectangle.
 */
using UnityEngine;

public class BoardBuilder : MonoBehaviour {

    public GameObject boardTop;
    public GameObject slotPrefab;
    public GameObject tilePrefab;

    public ParticleSystem sparkleParticlePrefab;

    public RectTransform margins;
    public float overlap;

    private BoardCore core;
    private BoardConfig config;
    private SlotControl[,] slotGrid;

    public void initialize(BoardCore core, SlotControl[,] slotGrid) {
        this.slotGrid = slotGrid;
        this.core = core;
        this.config = DataManager.instance.config;

        if (sparkleParticlePrefab != null) {
            // The sparkle prefab itself is changed here, and makeTile hands every tile this same
            // reference, so all tiles' sparkles draw on the "UI" sorting layer.
            sparkleParticlePrefab.GetComponent<Renderer>().sortingLayerName = "UI";
        }
    }

    public void buildSlots() {
        Vector3[] corners = new Vector3[4];
        // Corners come back as bottom-left, top-left, top-right, bottom-right, so [2].x minus
        // [0].x is the world width. They are read before the margins are squared below, so the
        // layout uses the unsquared rectangle.
        margins.GetWorldCorners(corners);
        float desiredWidth = corners[2].x - corners[0].x;

        print("Desired width: " + desiredWidth);

        // Square the total margins
        margins.offsetMin = margins.offsetMin - new Vector2(0, (margins.rect.width - margins.rect.height));

        print("Board size (" + config.rows + ", " + config.cols + ") :" + BoardConfig.getBoardSize(config.rows, config.cols));

        Vector3 slotExtents = slotPrefab.GetComponent<Renderer>().bounds.extents;
        float slotWidth = slotExtents.x * 2;
        float slotHeight = slotExtents.y * 2;
        float gridWidth = (slotWidth - overlap) * config.rows;
        float gridHeight = (slotHeight - overlap) * config.cols;
        float sizePerSlot = desiredWidth / config.cols;
        // Each slot is scaled so its width minus the overlap equals the spacing: with desiredWidth
        // 10 and 5 columns, sizePerSlot is 2; a slot 1.2 wide with overlap 0.2 then gets scale 2.
        float scale = sizePerSlot / (slotWidth - overlap);

        print(gridWidth + "," + gridHeight);

        // Initial position
        float initX = corners[0].x + slotExtents.x * scale;
        // Half a scaled slot inward from the top-left corner, so the first slot's edges touch the
        // margins' left and top edges.
        float initY = corners[1].y - slotExtents.y * scale;

        print("Calculated width: " + (sizePerSlot * config.cols));

        for (int i = 0; i < config.rows; ++i) {
            for (int j = 0; j < config.cols; ++j) {
                GameObject gameObj = Instantiate(slotPrefab, new Vector3(initX + (sizePerSlot * j), initY - (sizePerSlot * i), 0), Quaternion.identity);
                gameObj.transform.localScale = new Vector3(scale, scale, 1);
                SlotControl slot = gameObj.GetComponent<SlotControl>();
                slot.initialize(this.transform, i, j);
                slotGrid[i, j] = slot;
            }
        }
    }

    public TileControl makeTile(LetterInfo letter) {
        return makeTile(letter, tilePrefab);
    }

    public TileControl makeTile(LetterInfo letter, GameObject prefab) {
        // Returns null when letter is null; the prefab must carry a TileControl.
        TileControl tile = null;
        if (letter != null) {
            GameObject gameObj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            tile = gameObj.GetComponent<TileControl>();
            tile.sparkleParticlePrefab = sparkleParticlePrefab;
            tile.setLetter(letter);
        }
        return tile;
    }

}
