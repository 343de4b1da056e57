/*
 * Loads atlas text assets from Resources and caches one name-to-rectangle table per path, so each
 * asset is parsed once at most. GetMetaDataFor reads the atlas's own three-value entry, keyed by
 * its first token, and GetRectFor reads the rectangle of one image.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

// Reads the texture atlas descriptions (Resources/<atlasFilePath>.txt): a line "size,width,height", then "imageName,x,y,width,height"
public class BackWork : MonoBehaviour {

	/// <summary>
	/// Entries are never removed.
	/// </summary>
	private Dictionary<string, Dictionary<string, Rect>> m_atlases = new Dictionary<string, Dictionary<string, Rect>>();

	private Dictionary<string, Rect> GetAtlas(string atlasFilePath)
	{
		if(!m_atlases.ContainsKey(atlasFilePath)) {
			Dictionary<string, Rect> rects = new Dictionary<string, Rect>();
			TextAsset asset = (TextAsset)Resources.Load(atlasFilePath, typeof(TextAsset));
			StringReader reader = new StringReader(asset.text);
			for(string line = reader.ReadLine(); line != null; line = reader.ReadLine()) {
				string[] tokens = line.Split(',');
				// A three-value line becomes a rectangle at the origin, which is how the "size"
				// entry is stored. A line with any other token count, such as a blank line, is
				// skipped. For a duplicated name, the later line wins.
				if(tokens.Length == 3) {
					// The invariant culture keeps "12.5" parsing the same on devices whose locale
					// uses a decimal comma.
					rects[tokens[0]] = new Rect(0, 0, float.Parse(tokens[1], CultureInfo.InvariantCulture), float.Parse(tokens[2], CultureInfo.InvariantCulture));
				}
				else if(tokens.Length == 5) {
					rects[tokens[0]] = new Rect(float.Parse(tokens[1], CultureInfo.InvariantCulture), float.Parse(tokens[2], CultureInfo.InvariantCulture),
						float.Parse(tokens[3], CultureInfo.InvariantCulture), float.Parse(tokens[4], CultureInfo.InvariantCulture));
				}
			}
			m_atlases[atlasFilePath] = rects;
		}
		return m_atlases[atlasFilePath];
	}

	public Vector2 GetMetaDataFor(string atlasFilePath)
	{
		// The dictionary indexer throws KeyNotFoundException when the atlas has no "size" line;
		// GetRectFor throws likewise for an unknown image name.
		Rect size = GetAtlas(atlasFilePath)["size"];
		return new Vector2(size.width, size.height);
	}

	public Rect GetRectFor(string imageName, string atlasFilePath)
	{
		return GetAtlas(atlasFilePath)[imageName];
	}
}
