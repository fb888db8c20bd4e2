// Stand-in for the EZ GUI control kit: the controls with the members the app's scripts call. A tap on
// a button (a toggle first steps to its next state) or a pick on a list calls the method the scene
// names on the script the scene names, as the kit does. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string Text = string.Empty;
	public float characterSize = 20;

	// Each character is taken as half the character size wide.
	public float GetScreenWidth( string s ) { return s.Length * characterSize * 0.5f; }
	public void SetCharacterSize( float size ) { characterSize = size; }
}

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public CONTROL_STATE controlState;
	public SpriteText spriteText;
	public float width = 200;
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke;

	public string Text { get { return spriteText.Text; } set { spriteText.Text = value; } }
	public bool takesTaps { get { return enabled && controlState != CONTROL_STATE.DISABLED; } }

	public void SetControlState( CONTROL_STATE state ) { controlState = state; }

	/// <summary>A tap; a disabled button, or one whose script is not enabled, takes none.</summary>
	public virtual bool Tap()
	{
		if( !takesTaps ) return false;
		Engine.Call( scriptWithMethodToInvoke, methodToInvoke );
		return true;
	}
}

public class UIStateToggleBtn : UIButton
{
	public int StateNum;
	public int stateCount = 2;

	public void SetState( int state ) { StateNum = state; }

	public override bool Tap()
	{
		if( takesTaps ) StateNum = (StateNum + 1) % stateCount;
		return base.Tap();
	}
}

public interface IUIListObject
{
	int Index { get; }
	SpriteText TextObj { get; }
}

public class UIListItem : MonoBehaviour, IUIListObject
{
	public int Index { get; set; }
	public SpriteText TextObj { get; set; }
}

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea = new Vector2( 300, 600 );
	public float ScrollPosition;
	public int scrolledTo;
	public IUIListObject SelectedItem;
	public string methodToInvokeOnSelect;
	public MonoBehaviour scriptWithMethodToInvoke;
	public List<UIListItem> items = new List<UIListItem>();

	public void AddItem( GameObject o )
	{
		UIListItem item = o.GetComponent<UIListItem>();
		item.Index = items.Count;
		items.Add( item );
	}

	public void ClearList( bool destroy )
	{
		if( destroy ){
			foreach( UIListItem item in items ) Destroy( item.gameObject );
		}
		items.Clear();
	}

	public void ScrollToItem( int index, float scrollTime ) { scrolledTo = index; }
	public void ScrollToItem( IUIListObject item, float scrollTime ) { scrolledTo = item.Index; }

	/// <summary>A pick of item index: it becomes SelectedItem and the scene's method is called.</summary>
	public void Pick( int index )
	{
		SelectedItem = items[index];
		Engine.Call( scriptWithMethodToInvoke, methodToInvokeOnSelect );
	}
}

public class UITextField : MonoBehaviour
{
	public string Text = string.Empty;
}

public class UIPanel : MonoBehaviour
{
	public string transition;
	public void StartTransition( string name ) { transition = name; }
}

public class SimpleSprite : MonoBehaviour
{
	public Texture2D texture;
	public float width, height;
	public int pixelWidth, pixelHeight;

	public void SetTexture( Texture2D t ) { texture = t; }
	public void SetSize( float w, float h ) { width = w; height = h; }
	public void SetPixelDimensions( int w, int h ) { pixelWidth = w; pixelHeight = h; }
	public void UpdateUVs() { }
}
