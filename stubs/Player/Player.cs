// Stand-in for the engine's player, which does not run here: it builds each scene of the app with its
// real scripts and the objects their fields name, loads splashScene, runs frames and reads typed
// commands, one a line, each followed by a frame. Settings come from the environment (see README.md).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Run clears the engine, maps each level name to its builder, loads splashScene and runs one
/// frame. Each input line is then split into a command word and at most two arguments, carried out
/// by Command and followed by one frame. A command that throws is reported with its line and the
/// loop goes on; quit, or the end of input, stops it. For wait, seconds become frames by the 0.1
/// step: wait 1 gives round(10) = 10, of which the loop runs 9 and the frame after the command runs
/// the tenth. The scene builders create each level's objects with Obj and its helpers and set the
/// fields the scripts read, while Engine.Prefab takes templates out of the level.
/// </summary>
public static class Player
{
	public static void Main()
	{
		Run( Console.In );
	}

	public static void Run( TextReader input )
	{
		Engine.Reset();
		Engine.scenes["splashScene"] = SplashScene;
		Engine.scenes["settingsScene"] = SettingsScene;
		Engine.scenes["searchScene"] = SearchScene;
		Engine.scenes["oldSearchScene"] = OldSearchScene;
		Engine.scenes["multiplayerScene"] = MultiplayerScene;
		Engine.scenes["mugDetailScene"] = MugDetailScene;
		Engine.LoadLevel( "splashScene" );
		Engine.Frame();

		string line;
		while( (line = input.ReadLine()) != null ){
			string[] w = line.Trim().Split( ' ', 3 );
			try{
				if( !Command( w ) ) return;
			}
			catch( Exception e ){
				Console.WriteLine( "cannot " + line + ": " + e.Message );
			}
			Engine.Frame();
		}
	}

	// Carries out one command; false to quit.
	static bool Command( string[] w )
	{
		switch( w[0] ){
			case "wait":
				for( int i = (int)Math.Round( float.Parse( w[1] ) / Engine.step ); i > 1; i-- ) Engine.Frame();
				break;
			case "load":
				Application.LoadLevel( w[1] );
				break;
			case "tap":
				GameObject o = GameObject.Find( w[1] );
				UIButton button = o == null ? null : o.GetComponent<UIButton>();
				if( button == null ) Console.WriteLine( "tap: no " + w[1] + " on the screen" );
				else if( !button.Tap() ) Console.WriteLine( "tap: " + w[1] + " is disabled" );
				break;
			case "pick":
				Engine.objects.Where( g => g.active ).Select( g => g.GetComponent<UIScrollList>() ).First( l => l != null ).Pick( int.Parse( w[1] ) );
				break;
			case "type":
				GameObject.Find( w[1] ).GetComponent<UITextField>().Text = w.Length > 2 ? w[2] : string.Empty;
				break;
			case "click":
				Engine.click = new Vector2( float.Parse( w[1] ), float.Parse( w[2] ) );
				break;
			case "drag":
				Engine.touches.Add( new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2( float.Parse( w[1] ), 0 ) } );
				break;
			case "key":
				Engine.keysDown.Add( KeyCode.Escape );
				break;
			case "pause":
			case "resume":
				Engine.Broadcast( "OnApplicationPause", w[0] == "pause" );
				break;
			case "quit":
				Engine.Broadcast( "OnApplicationQuit" );
				return false;
			case "show":
				Show();
				break;
			case "prefs":
				foreach( var p in PlayerPrefs.values ) Console.WriteLine( p.Key + " = " + p.Value );
				break;
			default:
				throw new ArgumentException( "unknown command" );
		}
		return true;
	}

	// Each active object with what its components hold, then the OnGUI controls of the last frame.
	static void Show()
	{
		foreach( GameObject o in Engine.objects.Where( g => g.active ) ){
			string parts = string.Join( ", ", o.components.Select( Describe ).Where( d => d != null ) );
			Vector3 at = o.transform.position;
			Console.WriteLine( "  " + o.name + (at.x != 0 || at.y != 0 || at.z != 0 ? " at " + at : "") + (parts == "" ? "" : ": " + parts) );
		}
		foreach( string control in Engine.drawn ) Console.WriteLine( "  gui: " + control );
	}

	static string Describe( Component c )
	{
		switch( c ){
			case UIStateToggleBtn t: return "toggle " + t.StateNum + (t.takesTaps ? "" : " disabled");
			case UIButton b: return "button" + (b.takesTaps ? "" : " disabled");
			case SpriteText s: return "text \"" + s.Text.Replace( "\n", "\\n" ) + "\"";
			case UITextField f: return "field \"" + f.Text + "\"";
			case UIPanel p: return "panel " + (p.transition ?? "none");
			case UIScrollList l: return "list of " + l.items.Count;
			case UIListItem i: return "item " + i.Index;
			case Renderer r: return "renderer " + (r.enabled ? "on" : "off") + (r.material.mainTexture == null ? "" : " texture " + r.material.mainTexture.name + " (" + r.material.mainTexture.data.Length + " bytes)");
			case Camera k: return "camera " + (k.orthographic ? "orthographic" : "perspective") + " size " + k.orthographicSize;
			case SimpleSprite s: return "sprite " + s.width + "x" + s.height;
			default: return null;
		}
	}

	static GameObject Obj( string name, GameObject parent = null )
	{
		return Engine.Create( name, parent );
	}

	static T Button<T>( string name, MonoBehaviour script, string method, GameObject parent = null ) where T : UIButton, new()
	{
		GameObject o = Obj( name, parent );
		T button = o.AddComponent<T>();
		button.spriteText = o.AddComponent<SpriteText>();
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		return button;
	}

	static UIButton Button( string name, MonoBehaviour script, string method, GameObject parent = null )
	{
		return Button<UIButton>( name, script, method, parent );
	}

	static SpriteText Text( string name, string text, GameObject parent = null )
	{
		GameObject o = Obj( name, parent );
		o.AddComponent<Renderer>();
		SpriteText t = o.AddComponent<SpriteText>();
		t.Text = text;
		return t;
	}

	static GameObject Panel( string name )
	{
		GameObject o = Obj( name );
		o.AddComponent<UIPanel>();
		return o;
	}

	static GameObject LoadIcon( string name, GameObject parent = null )
	{
		GameObject o = Obj( name, parent );
		o.AddComponent<Renderer>();
		o.AddComponent<LoadIconManager>();
		return o;
	}

	// The UI camera and the background of an EZ GUI screen.
	static void UIScreen()
	{
		GameObject camera = Obj( "UICamera" );
		camera.AddComponent<Camera>();
		camera.AddComponent<OrthoCamera>();
		GameObject background = Obj( "Background" );
		background.AddComponent<SimpleSprite>();
		background.AddComponent<UIBackground>().defaultBackground = new Texture2D( 640, 960 );
	}

	// The shared selection list of the settings and search screens, its panel and item prefab.
	static void SelectionList( MonoBehaviour menu, out GameObject list, out GameObject panel, out GameObject itemPrefab )
	{
		panel = Panel( "pnlSelection" );
		list = Obj( "listSelection", panel );
		list.AddComponent<UIScrollList>().scriptWithMethodToInvoke = menu;
		itemPrefab = Obj( "listItem" );
		itemPrefab.AddComponent<UIListItem>().TextObj = itemPrefab.AddComponent<SpriteText>();
		Engine.Prefab( itemPrefab );
	}

	static void SplashScene()
	{
		UIScreen();
		GameObject ad = Obj( "SplashAd" );
		SplashAd splash = ad.AddComponent<SplashAd>();
		splash.adPage = Obj( "adPage", ad );
		splash.adPage.AddComponent<Renderer>();
		splash.adPage.AddComponent<AdPage>();
		splash.loadIcon = LoadIcon( "loadIcon", ad );
		Engine.Prefab( ad );
		Obj( "SplashAdManager" ).AddComponent<SplashAdManager>().prefab = ad;
		Obj( "SplashMenu" ).AddComponent<SplashMenu>();
	}

	static void SettingsScene()
	{
		UIScreen();
		SettingsMenu menu = Obj( "SettingsMenu" ).AddComponent<SettingsMenu>();
		menu.btnPush = Button<UIStateToggleBtn>( "btnPush", menu, "OnPushClicked" ).gameObject;
		menu.btnDone = Button( "btnDone", menu, "OnDoneClicked" );
		menu.btnState = Button( "btnState", menu, "OnStateButtonClicked" ).gameObject;
		menu.btnCounty = Button( "btnCounty", menu, "OnCountyButtonClicked" ).gameObject;
		menu.txtError = Text( "txtError", "Please select your state and county" ).gameObject;
		menu.imgLoading = LoadIcon( "imgLoading" );
		SelectionList( menu, out menu.listSelection, out menu.pnlSelection, out menu.listItemPrefab );
	}

	static void SearchScene()
	{
		UIScreen();
		SearchMenu menu = Obj( "SearchMenu" ).AddComponent<SearchMenu>();
		GameObject manager = Obj( "GlobalAppManager" );
		manager.AddComponent<AppManager>();
		ServiceManager services = manager.AddComponent<ServiceManager>();
		services.androidFacebookManager = Engine.Prefab( Obj( "AndroidFacebookManager" ) );
		services.androidTwitterManager = Engine.Prefab( Obj( "AndroidTwitterManager" ) );
		services.androidEtceteraManager = Engine.Prefab( Obj( "AndroidEtceteraManager" ) );
		services.iosFacebookManager = Engine.Prefab( Obj( "IOSFacebookManager" ) );
		services.iosTwitterManager = Engine.Prefab( Obj( "IOSTwitterManager" ) );
		services.iosEtceteraManager = Engine.Prefab( Obj( "IOSEtceteraManager" ) );
		menu.globalAppManager = Engine.Prefab( manager );

		menu.ad = Obj( "ad" );
		menu.ad.AddComponent<Renderer>();
		menu.ad.AddComponent<AdPage>();
		menu.btnSearch = Button( "btnSearch", menu, "OnSearchClicked" ).gameObject;
		menu.btnState = Button( "btnState", menu, "OnStateButtonClicked" ).gameObject;
		menu.btnCounty = Button( "btnCounty", menu, "OnCountyButtonClicked" ).gameObject;
		menu.btnCrime = Button( "btnCrime", menu, "OnCrimeButtonClicked" ).gameObject;
		Button( "btnFavorites", menu, "OnFavoritesClicked" );
		Button( "btnSettings", menu, "OnSettingsClicked" );
		menu.inpName = Obj( "inpName" );
		menu.inpName.AddComponent<UITextField>();
		menu.tglImages = Button<UIStateToggleBtn>( "tglImages", menu, "OnToggleImagesClicked" );
		menu.imgLoading = LoadIcon( "imgLoading" );
		SelectionList( menu, out menu.listSelection, out menu.pnlSelection, out menu.listItemPrefab );
	}

	static void OldSearchScene()
	{
		Obj( "Main Camera" ).AddComponent<Camera>();
		SearchMenuScript menu = Obj( "SearchMenuScript" ).AddComponent<SearchMenuScript>();
		menu.skin20 = new GUISkin();
		menu.skin30 = new GUISkin();
		menu.skin40 = new GUISkin();
		menu.skin50 = new GUISkin();
		menu.searchDisabled = new Texture2D( 160, 74 );
		menu.searchUp = new Texture2D( 160, 74 );
		menu.searchDown = new Texture2D( 160, 74 );
	}

	static void MultiplayerScene()
	{
		UIScreen();
		MultiplayerController controller = Obj( "MultiplayerController" ).AddComponent<MultiplayerController>();

		GameObject view = Obj( "GTCView" );
		GTCController gtc = controller.gtcController = view.AddComponent<GTCController>();
		gtc.multiplayerController = controller;
		gtc.correctAnswer = 2;
		gtc.txtRound = Text( "txtRound", string.Empty, view );
		gtc.btnAnswers = Enumerable.Range( 0, 4 ).Select( i => Button( "btnAnswer" + i, gtc, "OnAnswer" + i, view ) ).ToArray();

		GTCWaitScreen wait = controller.gtcWaitScreen = Obj( "GTCWaitScreen" ).AddComponent<GTCWaitScreen>();
		wait.waitPanel = Panel( "pnlWait" );
		wait.txtScores = Text( "txtScores", string.Empty, wait.waitPanel );
		Button( "btnSimulate", controller, "OnSimulateOpponent", wait.waitPanel );

		MultiplayerResultPrompt prompt = controller.resultPrompt = Obj( "ResultPrompt" ).AddComponent<MultiplayerResultPrompt>();
		prompt.promptPanel = Panel( "pnlPrompt" );
		prompt.txtName = Text( "txtName", string.Empty, prompt.promptPanel );
		Button( "btnOK", prompt, "OnOKClicked", prompt.promptPanel );
	}

	static void MugDetailScene()
	{
		Obj( "mugDetailScript" ).AddComponent<mugDetailSceneScript>();
		GameObject group = Obj( "mugGroup" );
		group.transform.position = new Vector3( 0, 1, 16 );
		for( int i = 1; i <= 4; i++ ) Obj( "mugShot_0" + i, group ).AddComponent<Renderer>();
	}
}
