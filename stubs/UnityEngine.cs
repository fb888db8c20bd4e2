// Stand-in for the Unity engine (namespace UnityEngine), which does not run here: the objects, the
// lifecycle the engine drives, levels, input, PlayerPrefs and WWW, with the members the app's scripts
// call. Engine, at the end, does the player's part: it runs frames and loads levels. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Object, GameObject and Component hold what Engine reads each frame: the active and destroyed
	/// flags, the parent and child links, and the awoken and started marks. Instantiate, Destroy,
	/// SetActiveRecursively and Application.LoadLevel pass their work to Engine, where destruction
	/// and level loads wait for the end of the frame.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==( Object a, Object b )
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return (aNull || bNull) ? aNull == bNull : ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b ) { return !(a == b); }
		public override bool Equals( object o ) { return ReferenceEquals( this, o ); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate( Object original ) { return Engine.Clone( (GameObject)original, ((GameObject)original).transform.position ); }
		/// <summary>
		/// The rotation is ignored in this stub, unlike Unity, which gives the copy that rotation;
		/// also only a GameObject can be copied here, where Unity also takes a component.
		/// </summary>
		public static Object Instantiate( Object original, Vector3 position, Quaternion rotation ) { return Engine.Clone( (GameObject)original, position ); }
		/// <summary>
		/// Only a GameObject can be destroyed here, as the cast throws for a component, while Unity
		/// also destroys a single component.
		/// </summary>
		public static void Destroy( Object obj ) { Engine.destroyQueue.Add( (GameObject)obj ); }
		public static void DontDestroyOnLoad( Object obj ) { ((GameObject)obj).keep = true; }
	}

	public class GameObject : Object
	{
		public Transform transform = new Transform();
		public List<Component> components = new List<Component>();
		public GameObject parent;
		public List<GameObject> children = new List<GameObject>();
		public bool active = true;
		internal bool keep;

		public GameObject( string name ) { this.name = name; }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add( c );
			return c;
		}

		public void SetActiveRecursively( bool state )
		{
			foreach( GameObject o in Engine.Tree( this ) ){
				o.active = state;
			}
			if( state ){
				foreach( GameObject o in Engine.Tree( this ) ){
					Engine.Wake( o );
				}
			}
		}

		public static GameObject Find( string name )
		{
			return Engine.objects.FirstOrDefault( o => o.active && o.name == name );
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public bool enabled = true;
		internal bool awoken, started;
		internal IEnumerator routine;

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return gameObject.camera; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		internal Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class MonoBehaviour : Component { }

	public class Transform
	{
		public Vector3 position;

		public void Translate( float x, float y, float z )
		{
			position = new Vector3( position.x + x, position.y + y, position.z + z );
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Texture2D mainTexture;
	}

	public class Camera : Component
	{
		public bool orthographic;
		public float orthographicSize;
	}

	public class Texture2D : Object
	{
		public int width, height;
		public byte[] data;
		public Texture2D( int width, int height ) { this.width = width; this.height = height; }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2( float x, float y ) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static RuntimePlatform platform { get { return Engine.platform; } }
		public static void LoadLevel( string name ) { Engine.pendingLevel = name; }
	}

	public static class Time
	{
		/// <summary>
		/// A fixed 0.1 seconds every frame, unlike Unity, where it is the time the last frame took.
		/// </summary>
		public static float deltaTime { get { return Engine.step; } }
	}

	public static class Screen
	{
		public static int width { get { return Engine.screenWidth; } }
		public static int height { get { return Engine.screenHeight; } }
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
	}

	public enum KeyCode { Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 deltaPosition;
	}

	public class LocationService
	{
		public LocationServiceStatus status;
		public bool isEnabledByUser { get { return Engine.locationEnabled; } }

		public void Start()
		{
			Debug.Log( "Input.location.Start()" );
			// The status becomes Running at once and whether the user enabled location is not
			// checked, unlike Unity, which passes through Initializing and can end in Failed.
			status = LocationServiceStatus.Running;
		}

		public void Stop()
		{
			Debug.Log( "Input.location.Stop()" );
			status = LocationServiceStatus.Stopped;
		}
	}

	public static class Input
	{
		public static LocationService location = new LocationService();
		public static bool GetKeyDown( KeyCode key ) { return Engine.keysDown.Contains( key ); }
		public static int touchCount { get { return Engine.touches.Count; } }
		public static Touch GetTouch( int index ) { return Engine.touches[index]; }
	}

	// Lines of "type TAB key TAB value" in the file that the player's setting names.
	public static class PlayerPrefs
	{
		public static SortedDictionary<string, object> values = new SortedDictionary<string, object>();

		public static int GetInt( string key, int defaultValue )
		{
			object v;
			return values.TryGetValue( key, out v ) && v is int ? (int)v : defaultValue;
		}

		public static string GetString( string key, string defaultValue )
		{
			object v;
			return values.TryGetValue( key, out v ) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt( string key, int value ) { values[key] = value; }
		public static void SetString( string key, string value ) { values[key] = value; }

		public static void Save()
		{
			File.WriteAllLines( Engine.prefsFile, values.Select( p => (p.Value is int ? "i" : "s") + "\t" + p.Key + "\t" + p.Value ) );
		}

		internal static void Load()
		{
			values.Clear();
			if( !File.Exists( Engine.prefsFile ) ) return;
			foreach( string line in File.ReadAllLines( Engine.prefsFile ) ){
				string[] f = line.Split( '\t' );
				values[f[1]] = f[0] == "i" ? int.Parse( f[2] ) : (object)f[2];
			}
		}
	}

	// A real HTTP GET of the URL's path on the base address that the player's setting names, made
	// at once and waited for.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();

		public string text = string.Empty;
		public string error;
		public Texture2D texture;
		/// <summary>
		/// Always true, as the constructor has already waited for the reply; in Unity it stays
		/// false until the download ends.
		/// </summary>
		public bool isDone { get { return true; } }

		public WWW( string url )
		{
			Uri uri = new Uri( new Uri( Engine.wwwBase ), new Uri( url ).PathAndQuery );
			try{
				HttpResponseMessage response = client.GetAsync( uri ).Result;
				byte[] body = response.Content.ReadAsByteArrayAsync().Result;
				if( !response.IsSuccessStatusCode ){
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
					return;
				}
				text = Encoding.UTF8.GetString( body );
				// The texture keeps the raw body and a size of 0 by 0, unlike Unity, which decodes
				// the image and gives its real size.
				texture = new Texture2D( 0, 0 ) { name = Path.GetFileName( uri.AbsolutePath ), data = body };
			}
			catch( Exception e ){
				error = e.GetBaseException().Message;
			}
		}
	}

	/// <summary>
	/// The player's part: the objects of the running levels, the frame step and the settings, read
	/// from the environment by Reset.
	/// </summary>
	public static class Engine
	{
		public const float step = 0.1f;
		public static RuntimePlatform platform;
		public static string wwwBase, prefsFile;
		public static int screenWidth, screenHeight;
		public static bool locationEnabled;

		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static List<Touch> touches = new List<Touch>();
		public static Vector2? click;
		public static List<string> drawn = new List<string>();
		internal static List<GameObject> destroyQueue = new List<GameObject>();
		internal static string pendingLevel;

		public static void Reset()
		{
			platform = (RuntimePlatform)Enum.Parse( typeof( RuntimePlatform ), Setting( "UNITY_PLATFORM", "Android" ) );
			wwwBase = Setting( "UNITY_WWW_BASE", "http://127.0.0.1:8080" );
			prefsFile = Setting( "UNITY_PREFS", "playerprefs.txt" );
			string[] size = Setting( "UNITY_SCREEN", "640x960" ).Split( 'x' );
			screenWidth = int.Parse( size[0] );
			screenHeight = int.Parse( size[1] );
			locationEnabled = Setting( "UNITY_LOCATION", "0" ) == "1";
			foreach( GameObject o in objects ) Kill( o );
			objects.Clear();
			scenes.Clear();
			pendingLevel = null;
			Input.location.status = LocationServiceStatus.Stopped;
			PlayerPrefs.Load();
		}

		static string Setting( string name, string defaultValue )
		{
			return Environment.GetEnvironmentVariable( name ) ?? defaultValue;
		}

		/// <summary>A new object in the running level, under parent when one is given.</summary>
		public static GameObject Create( string name, GameObject parent = null )
		{
			GameObject o = new GameObject( name );
			if( parent != null ){
				o.parent = parent;
				parent.children.Add( o );
			}
			objects.Add( o );
			return o;
		}

		/// <summary>Takes an object and its children out of the level, to serve as a prefab.</summary>
		public static GameObject Prefab( GameObject root )
		{
			foreach( GameObject o in Tree( root ) ) objects.Remove( o );
			return root;
		}

		public static IEnumerable<GameObject> Tree( GameObject root )
		{
			return new[] { root }.Concat( root.children.SelectMany( Tree ) );
		}

		internal static void Wake( GameObject o )
		{
			foreach( Component c in o.components.ToList() ){
				if( o.active && !c.awoken ){
					c.awoken = true;
					Call( c, "Awake" );
				}
			}
		}

		// Copies the object with its children and components; references inside it are pointed at
		// the copies. The copy wakes at once.
		internal static GameObject Clone( GameObject original, Vector3 position )
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = Copy( original, null, map );
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			foreach( Component c in map.Values.OfType<Component>() ){
				for( Type t = c.GetType(); t != typeof( Component ); t = t.BaseType ){
					foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ){
						Object value = f.GetValue( c ) as Object;
						if( (object)value != null && map.ContainsKey( value ) ) f.SetValue( c, map[value] );
					}
				}
			}
			foreach( GameObject o in Tree( clone ) ) Wake( o );
			return clone;
		}

		static GameObject Copy( GameObject original, GameObject parent, Dictionary<Object, Object> map )
		{
			GameObject copy = Create( original.name, parent );
			map[original] = copy;
			copy.active = original.active;
			copy.transform.position = original.transform.position;
			foreach( Component c in original.components ){
				Component k = c.Copy();
				k.gameObject = copy;
				copy.components.Add( k );
				map[c] = k;
			}
			foreach( GameObject child in original.children ) Copy( child, copy, map );
			return copy;
		}

		static void Kill( GameObject o )
		{
			o.destroyed = true;
			foreach( Component c in o.components ) c.destroyed = true;
		}

		public static object Call( object target, string method, params object[] args )
		{
			MethodInfo m = target.GetType().GetMethod( method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
			try{
				return m == null ? null : m.Invoke( target, args );
			}
			catch( TargetInvocationException e ){
				// As in the engine, a script's exception is logged and the frame goes on.
				Console.WriteLine( "Exception: " + e.InnerException );
				return null;
			}
		}

		static List<MonoBehaviour> Live()
		{
			return objects.Where( o => o.active && !o.destroyed ).SelectMany( o => o.components ).OfType<MonoBehaviour>().Where( c => c.enabled && !c.destroyed ).ToList();
		}

		/// <summary>Calls the method on every enabled script of the active objects.</summary>
		public static void Broadcast( string method, params object[] args )
		{
			foreach( MonoBehaviour c in Live() ) Call( c, method, args );
		}

		/// <summary>
		/// One frame: waiting Start coroutines go on, new scripts start, then Update and OnGUI; the
		/// frame's input is used up, and destroyed objects and a level to load are dealt with.
		/// </summary>
		public static void Frame()
		{
			foreach( MonoBehaviour c in Live() ){
				// Whatever a coroutine yields, it resumes on the next frame, so a WaitForSeconds
				// waits one frame here rather than its time as in Unity.
				if( c.routine != null && !c.routine.MoveNext() ) c.routine = null;
			}
			foreach( MonoBehaviour c in Live() ){
				if( !c.started ){
					c.started = true;
					c.routine = Call( c, "Start" ) as IEnumerator;
					if( c.routine != null && !c.routine.MoveNext() ) c.routine = null;
				}
			}
			foreach( MonoBehaviour c in Live() ) if( c.started ) Call( c, "Update" );
			drawn.Clear();
			// OnGUI runs once a frame here; Unity calls it at least twice, for layout and repaint,
			// plus once per input event.
			foreach( MonoBehaviour c in Live() ) if( c.started ) Call( c, "OnGUI" );
			click = null;
			keysDown.Clear();
			touches.Clear();

			foreach( GameObject o in destroyQueue.SelectMany( Tree ).ToList() ) Kill( o );
			destroyQueue.Clear();
			if( pendingLevel != null ){
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel( level );
			}
			objects.RemoveAll( o => o.destroyed );
		}

		/// <summary>
		/// Every object not kept by DontDestroyOnLoad goes; the level is built and woken whole.
		/// A level with no builder is loaded empty.
		/// </summary>
		public static void LoadLevel( string level )
		{
			foreach( GameObject o in objects ){
				GameObject root = o;
				while( root.parent != null ) root = root.parent;
				if( !root.keep ) Kill( o );
			}
			objects.RemoveAll( o => o.destroyed );
			Console.WriteLine( "level: " + level );
			int first = objects.Count;
			Action build;
			if( scenes.TryGetValue( level, out build ) ) build();
			foreach( GameObject o in objects.Skip( first ).ToList() ) Wake( o );
		}

		/// <summary>Notes an OnGUI control; true when this frame's click lies in its rect.</summary>
		internal static bool Draw( string kind, Rect r, string text )
		{
			drawn.Add( kind + " \"" + text + "\" at " + r );
			return click.HasValue && r.Contains( click.Value );
		}
	}
}
