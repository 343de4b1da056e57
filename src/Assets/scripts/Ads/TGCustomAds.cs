using UnityEngine;

public class TGApp {
	public string m_pid;
	public int m_pidNumber = -1;
	public string m_title;
	public string m_description;
	public string m_imageLink;
	public string m_applink;
    public string m_packagename;
	public Texture2D m_imageTexture2D;
    public string m_FullScreenAdImageLink;
    public Texture2D m_fullScreenImageTexture2D;
}
