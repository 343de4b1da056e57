// Direction of travel of the ball through a tile's door
public enum DoorType {
	kNorth,
	kSouth,
	kEast,
	kWest
}
