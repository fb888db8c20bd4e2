/*
 * Draws a box with a message and one or two buttons using Unity's immediate-mode GUI. Draw reports
 * a click on the frame it happens and NONE otherwise, so it has to be called on each OnGUI pass.
 */
using UnityEngine;

public class MessageBox
{
	public const int NONE = 0;
	public const int B1 = 1;
	public const int B2 = 2;
	
	public Rect rect;
	public string message;
	public string button1;
	public string button2;
	
	public MessageBox( Rect r, string m, string b1, string b2 )
	{
		rect = r;
		message = m;
		button1 = b1;
		button2 = b2;
	}
	
	public int Draw( GUIStyle style )
	{
		GUI.Box( rect, string.Empty );
		
		// Sizes scale against a 480-pixel-tall screen. At 960 pixels high, scale is 2 and the
		// button height h is 80.
		float scale = Screen.height / 480.0f;
		float buttonW = rect.width * 0.8f;
		
		float x = rect.xMin + (rect.width - buttonW)/2;
		float y = rect.yMin;
		
		float w = buttonW;
		float h = 40 * scale;
		
		// These settings are written into the caller's style object.
		style.alignment = TextAnchor.MiddleCenter;
		style.normal.textColor = Color.white;
		style.wordWrap = true;
		
		GUI.Label( new Rect( x, y, w, rect.height - h * 1.5f ), message, style );
		
		// The button row starts 1.25 h above the box bottom. The label above it gets the box
		// height minus 1.5 h.
		y += rect.height - h * 1.25f;
		
		// When button2 is null, a single button half the row wide is centred instead.
		if( button2 != null ){
			if( GUI.Button( new Rect( x, y, w/2 - 5, h), button1 ) ){
				return B1;
			}
			else if( GUI.Button( new Rect( x + w/2 + 5, y, w/2 - 5, h ), button2 ) ){
				return B2;
			}
		}
		else{
			if( GUI.Button( new Rect( x + w*0.25f, y, w*0.5f, h ), button1 ) ){
				return B1;
			}
		}
		
		return NONE;
	}
}
