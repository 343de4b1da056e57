/*
 * Animates a sprite from a texture atlas by changing the material's UV offset and scale. Start
 * gives this renderer its own material copy and precomputes one UV offset and scale per image name
 * from the atlas rects that the BackWork object reports, then shows frame 0. Each
 * m_animationIndexRanges entry is a range of those frames: x is the first frame, y the last, and z
 * the frames per second. Update plays the chosen range from the moment SetAnimationIndex picked
 * it, looping, or with m_bAnimateOnce stopping on the range's last frame.
 */
using UnityEngine;
using System.Collections;

public class SpriteSheetAnimation : MonoBehaviour {

	public float scaleDownFactor = 1;
	
    public Material material;
    public string atlasFilePath;
    public string[] imageFileName;
    public bool enableAnimation;
    public int fps;
    public bool m_BSliding;
	private ArrayList convertedSizes = new ArrayList();
	private ArrayList convertedOffsets = new ArrayList();
	private	Vector2 offset;
	private	Vector2 size;
	private Vector2 textureAtlasSize;
    public Vector3[] m_animationIndexRanges;
    public bool m_bAnimateOnce;
    private int m_currentAnimationIndex;
    private float m_timeForLastChange;
    private int m_nTimes;
    private int lastFrameIndex = -1;

	void Start() {
        // create a copy of the material since we're gonna make adjustments to it for this script only
        if(this.imageFileName.Length > 0) {
            Material oCopyMaterial = new Material(this.material);
            // Assigning the copy makes it this renderer's shared material, so the sharedMaterial
            // writes below change only this sprite.
            this.gameObject.renderer.material = oCopyMaterial;
            this.doWork();
        }
        this.SetAnimationIndex(0);
	}

	// Update is called once per frame
	void Update () {
        if(enableAnimation){
		    changeToNextImage();
        }
	}

	public void doWork(){
		this.createOffsetsAndSizes();
        this.renderer.sharedMaterial.SetTextureOffset("_MainTex", (Vector2)convertedOffsets[0]);
		this.renderer.sharedMaterial.SetTextureScale("_MainTex", (Vector2)convertedSizes[0]);
	}

	private void createOffsetsAndSizes(){
		// get the TextureAtlas from the BackWork object that gets loaded first before anything else happens in the scene
        BackWork oBackWork = GameObject.Find("BackWork").GetComponent<BackWork>();
        this.textureAtlasSize = oBackWork.GetMetaDataFor(atlasFilePath);

		foreach (string fileName in this.imageFileName) {
            Rect oResultRect = oBackWork.GetRectFor(fileName,atlasFilePath);
			this.offset = new Vector2(oResultRect.x, oResultRect.y); // coords in the image itself
            this.size = new Vector2(oResultRect.width,oResultRect.height); // scale of the sprite we want
            // The scale is rewritten for each image, so the object ends up sized from the last
            // one; a 128x64 rect with scaleDownFactor 1 gives 1.28 by 0.64.
            transform.localScale = new Vector3(size.x / (scaleDownFactor * 100), size.y / (scaleDownFactor * 100), transform.localScale.z);
            Vector2 convertedScale = new Vector2(this.size.x/this.textureAtlasSize.x, this.size.y/this.textureAtlasSize.y);   // take a portion of the scaled sprite
            // The rect's y counts from the atlas top while UV y counts from the bottom, hence the
            // flip. In a 512x512 atlas, a 128x64 rect at (64, 0) gets scale (0.25, 0.125) and
            // offset (0.125, 0.875).
            Vector2 convertedOffset = new Vector2(this.offset.x/this.textureAtlasSize.x, 1.0f - (this.offset.y/this.textureAtlasSize.y + convertedScale.y)); // get the proper offset

            this.convertedSizes.Add(convertedScale);
            this.convertedOffsets.Add(convertedOffset);                    
        }
    }

	private void changeToNextImage() {
        // The frame is elapsed time times rate, wrapped by the range length y - x + 1, plus x. For
        // x 2, y 5 and z 10, after 0.75 s this gives 7 % 4 = 3, so frame 5. A range whose length
        // is zero or less stays on x.
        int nNewIndex = (int)((Time.time - m_timeForLastChange) * m_animationIndexRanges[m_currentAnimationIndex].z);

        if(m_animationIndexRanges[m_currentAnimationIndex].y + 1.0f - m_animationIndexRanges[m_currentAnimationIndex].x > 0.0f) {
            nNewIndex = nNewIndex % (int)(m_animationIndexRanges[m_currentAnimationIndex].y + 1.0f - m_animationIndexRanges[m_currentAnimationIndex].x);
        } else {
            nNewIndex = 0;
        }
        
        nNewIndex = nNewIndex + (int)m_animationIndexRanges[m_currentAnimationIndex].x;

        // only change when needed
        if(lastFrameIndex == nNewIndex) {
            return;
        }

        // An index lower than the last one means the range wrapped, which counts as one full play.
        if(nNewIndex < lastFrameIndex) {
            m_nTimes++;
        }
        lastFrameIndex = nNewIndex;
        // After one play, a run-once animation stops and shows the range's last frame instead of
        // the wrapped first one.
        if(m_bAnimateOnce && m_nTimes >= 1) {
            enableAnimation = false;
            nNewIndex = (int)m_animationIndexRanges[m_currentAnimationIndex].y;
        }

        this.renderer.sharedMaterial.SetTextureOffset("_MainTex", (Vector2)convertedOffsets[nNewIndex]);
        this.renderer.sharedMaterial.SetTextureScale("_MainTex", (Vector2)convertedSizes[nNewIndex]);
    }

    /// <summary>
    /// Sets a frame directly; recording it in lastFrameIndex keeps changeToNextImage from redrawing
    /// the same frame.
    /// </summary>
    public void ChangeToImageIndex(int index) {
        if(lastFrameIndex == index) {
            return;
        }

        lastFrameIndex = index;
        
        this.renderer.sharedMaterial.SetTextureOffset("_MainTex", (Vector2)convertedOffsets[index]);
        this.renderer.sharedMaterial.SetTextureScale("_MainTex", (Vector2)convertedSizes[index]);
    }

	public void SetAnimationIndex(int index) {
		// Out-of-range indices are ignored. A valid one restarts the clock and the play count, so
		// the range starts from its first frame.
		if (index < m_animationIndexRanges.Length) {
            m_currentAnimationIndex = index;
            m_timeForLastChange = Time.time;
            m_nTimes = 0;
		}
	}
}
