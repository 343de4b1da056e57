/*
 * Holds a grid tile's row and column, type, entry and exit doors, and directional points.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

	public int m_row = -1;
    public int m_col = -1;
	public TileType m_type;
    public DoorType[] m_entry;
    public DoorType[] m_exit;
    public int m_chosenDirectionIndex = -1;
    public GameObject[] m_directionalPoints;
    public bool m_bHolderElement;

}
