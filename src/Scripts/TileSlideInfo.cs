using UnityEngine;

/* This class holds the information required to slide a tile from one position to another for a select number
   of tiles within the level.  This information is created within GenerateActionSequenceSetUp.ConvertInitialMovesToTileSlideInfo.  */
internal class TileSlideInfo
{
	/// <summary>
	/// Start cell of the slide; the tile moves to m_row2/m_col2.
	/// </summary>
	public int m_row1;
	public int m_col1;
	
	public int m_row2;
	public int m_col2;
}
