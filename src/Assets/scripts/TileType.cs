// Kinds of tiles, in the order of GameController's prefab arrays
public enum TileType {
	kTypeNone,
	// movable tiles
	kVerticalTile,
	kHorizontalTile,
	kTileUpRt,
	kTileUpLt,
	kTileDnRt,
	kTileDnLt,
	kTileUpMt,
	kTileDnMt,
	kTileLtMt,
	kTileRtMt,
	// fixed tiles
	kFixedVerticalTile,
	kFixedHorizontalTile,
	kFixedTileUpRt,
	kFixedTileUpLt,
	kFixedTileDnRt,
	kFixedTileDnLt,
	// start tiles
	kStartEast,
	kStartWest,
	kStartSouth,
	kStartNorth,
	// end tiles
	kEndEast,
	kEndWest,
	kEndNorth,
	kEndSouth
}
