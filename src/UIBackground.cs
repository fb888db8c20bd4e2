/*
 * Fits the SimpleSprite on this object to the full screen using defaultBackground, mapping the
 * texture's pixel size onto the screen size.
 */
using UnityEngine;

public class UIBackground : MonoBehaviour
{
	public Texture2D defaultBackground;
	public Texture2D iphone5Background;
	public Texture2D ipad2Background;
	public Texture2D ipad3Background;
	
	void Start()
	{
		Texture2D t = defaultBackground;
		int w = Screen.width;
		int h = Screen.height;
		
		GetComponent<SimpleSprite>().SetTexture(t);
		GetComponent<SimpleSprite>().SetSize(w, h);
		GetComponent<SimpleSprite>().SetPixelDimensions (t.width, t.height);
		GetComponent<SimpleSprite>().UpdateUVs();
	}
}
