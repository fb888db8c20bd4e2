// Stand-in for the Unity engine's immediate-mode GUI (namespace UnityEngine): the controls the app's
// OnGUI code calls. Nothing is drawn; each control is noted with its rect, and a button is true when
// the frame's click lies in its rect.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public bool Contains( Vector2 p ) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public override string ToString() { return "(" + x + ", " + y + ", " + width + ", " + height + ")"; }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), onHover = new GUIStyleState(), active = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public bool wordWrap;
		public int fontSize;

		// One line of text: the font size (14 when unset) and the padding above and below.
		public float CalcHeight( GUIContent content, float width )
		{
			return (fontSize > 0 ? fontSize : 14) + padding.top + padding.bottom;
		}
	}

	public class GUISkin : Object { }

	public class GUIContent
	{
		public string text;
		public GUIContent( string text ) { this.text = text; }
	}

	public static class GUI
	{
		public static GUISkin skin;
		public static void Box( Rect r, string text ) { Engine.Draw( "Box", r, text ); }
		public static void Label( Rect r, string text, GUIStyle style ) { Engine.Draw( "Label", r, text ); }
		public static bool Button( Rect r, string text ) { return Engine.Draw( "Button", r, text ); }
		public static bool Button( Rect r, string text, GUIStyle style ) { return Engine.Draw( "Button", r, text ); }

		public static string TextField( Rect r, string text, int maxLength )
		{
			Engine.Draw( "TextField", r, text );
			return text;
		}
	}
}
