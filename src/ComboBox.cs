using UnityEngine;

/// <summary>
/// Immediate-mode drop-down: a button showing the text that opens the item list below it. Call List
/// every OnGUI.
/// </summary>
public class ComboBox
{
	private bool isListOpen = false;
	private int selectedItemIndex = 0;
	
	/// <summary>
	/// Draws the box and returns the selected index. While any list is showing, only the box whose
	/// list is open takes clicks.
	/// </summary>
	public int List( Rect rect, string buttonText, GUIContent[] listContent, GUIStyle listStyle, bool listsShowing )
	{
		bool takesClicks = isListOpen || !listsShowing;
		
		if( GUI.Button( rect, buttonText ) && takesClicks ){
			isListOpen = !isListOpen;
		}
		
		if( isListOpen ){
			float itemHeight = listStyle.CalcHeight( listContent[0], 1f );
			Rect listRect = new Rect( rect.x, rect.y + rect.height, rect.width, itemHeight * listContent.Length );
			GUI.Box( listRect, string.Empty );
			
			for( int i = 0; i < listContent.Length; i++ ){
				if( GUI.Button( new Rect( listRect.x, listRect.y + itemHeight * i, listRect.width, itemHeight ), listContent[i].text, listStyle ) ){
					selectedItemIndex = i;
					isListOpen = false;
				}
			}
		}
		
		return selectedItemIndex;
	}
	
	public bool IsListOpen()
	{
		return isListOpen;
	}
	
	public int GetSelectedItemIndex()
	{
		return selectedItemIndex;
	}
	
	public void SetSelectedItemIndex( int index )
	{
		selectedItemIndex = index;
	}
}
