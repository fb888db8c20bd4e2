/*
 * Drives the player end to end. Each test gives Player.Run a script of commands, one per line, and
 * checks what it printed with substring searches, mostly through InOrder. Play prepares every run
 * the same way: it writes a temporary prefs file and sets process-wide environment variables. It
 * also replaces FavoritesManager.instance and redirects Console.Out, so runs cannot overlap; the
 * assembly attribute in ScriptTests turns off parallel tests. The data comes from one loopback
 * Server started when the class is first used, unless a test passes its own base address.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// Each job typed into the player, as a user would, on the server replacement's data.
public class PlayerTests
{
	/// <summary>
	/// Static initialisation starts the server once for the whole class; its accept thread is a
	/// background thread, so it does not keep the test process alive.
	/// </summary>
	static readonly string serverBase = StartServer();

	static string StartServer()
	{
		// Port 0 makes the OS pick a free port; the probe is stopped at once so Server.Start can
		// bind that port.
		TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server.Start( port );
		return "http://127.0.0.1:" + port;
	}

	// Runs the player on the commands, as a new process would, with prefs holding the given lines
	// ("i" or "s", key and value, tab-separated), and gives what it printed, then the prefs file.
	static string Play( string commands, string prefs = "", string location = "1", string platform = "Android", string screen = "640x960", string wwwBase = null )
	{
		string file = Path.GetTempFileName();
		// Every space becomes a tab, so "i ad.hideSplashAd 1" becomes "i\tad.hideSplashAd\t1", and
		// "s settings.userCounty " ends in a tab, which gives an empty value.
		File.WriteAllText( file, prefs.Replace( ' ', '\t' ) );
		// A null wwwBase falls back to the shared server; the retry test passes its own address
		// instead.
		Environment.SetEnvironmentVariable( "UNITY_WWW_BASE", wwwBase ?? serverBase );
		Environment.SetEnvironmentVariable( "UNITY_PREFS", file );
		Environment.SetEnvironmentVariable( "UNITY_LOCATION", location );
		Environment.SetEnvironmentVariable( "UNITY_PLATFORM", platform );
		Environment.SetEnvironmentVariable( "UNITY_SCREEN", screen );
		// A new FavoritesManager.instance for each run, so favorites loaded in an earlier run are
		// not reused.
		FavoritesManager.instance = new FavoritesManager();
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		// Everything the player prints goes to the StringWriter; the finally block puts the
		// console back and deletes the prefs file even when Run throws.
		Console.SetOut( output );
		try{
			// "; " is the separator in test scripts, so a script like "wait 3; quit" becomes two
			// lines.
			Player.Run( new StringReader( commands.Replace( "; ", "\n" ) ) );
			// The "prefs file:" marker lets a test search the saved prefs apart from the printed
			// log.
			output.Write( "prefs file:\n" + File.ReadAllText( file ) );
		}
		finally{
			Console.SetOut( console );
			File.Delete( file );
		}
		return output.ToString();
	}

	static void InOrder( string output, params string[] lines )
	{
		// Each search starts where the previous match ended, so the lines must appear in the given
		// order. A repeated line, such as "level: settingsScene" given twice, needs two separate
		// occurrences.
		int at = 0;
		foreach( string line in lines ){
			int next = output.IndexOf( line, at );
			Assert.True( next >= 0, line + " not found in order in:\n" + output );
			at = next + line.Length;
		}
	}

	[Fact]
	public void SplashShowsTheAdThenGoesToSearch()
	{
		string output = Play( "show; wait 1.5; show; wait 1.5" );
		// Splitting on the searchScene load gives everything printed before it in shows[0]; a
		// length of 2 means searchScene loaded exactly once.
		string[] shows = output.Split( "level: searchScene" );
		Assert.Contains( "SplashAd(Clone) at (0, 0, -6)", shows[0] );
		InOrder( shows[0], "AdPage.LoadAd()", "AdPage: loaded", "adPage: renderer on", "loadIcon at (0, 0, 10): renderer off" );
		Assert.Equal( 2, shows.Length );
	}

	[Theory]
	[InlineData( "", "0", "settingsScene" )]
	[InlineData( "s settings.userCounty ", "0", "settingsScene" )]
	[InlineData( "", "1", "searchScene" )]
	[InlineData( "s settings.userState Ohio\ns settings.userCounty Summit", "0", "searchScene" )]
	public void SplashGoesToSettingsOnlyWhenAPlaceIsUnsetOrEmptyAndLocationIsOff( string prefs, string location, string level )
	{
		// The cases: no prefs with location off goes to settings; an empty county also goes to
		// settings; location on goes to search with no place saved; state and county both set go
		// to search.
		Assert.Contains( "level: " + level, Play( "wait 3", prefs, location ) );
	}

	[Fact]
	public void AppManagerLogsLaunchPauseResumeAndQuit()
	{
		InOrder( Play( "wait 3; pause; resume; quit" ),
			"level: searchScene", "onStartSession", "logEvent(app-launch)",
			"logEvent(app-pause)", "onEndSession()", "logEvent(app-resume)", "onStartSession", "logEvent(app-quit)", "onEndSession()" );
		string ios = Play( "wait 3; pause; quit", platform: "IPhonePlayer" );
		InOrder( ios, "logEvent(app-launch)", "logEvent(app-pause)", "logEvent(app-quit)" );
		// On IPhonePlayer the launch, pause and quit events are still logged, but no session call
		// appears.
		Assert.DoesNotContain( "Session", ios );
	}

	[Fact]
	public void ServiceManagerStartsOnceAndShowsTheSplashAdOnResumeUnlessHidden()
	{
		string output = Play( "wait 3; load settingsScene; load searchScene; wait 0.3; resume; show; resume; show", "i ad.hideSplashAd 1" );
		string[] shows = output.Split( "SplashAdManager\n" );
		foreach( string once in new[] { "SocialManager.init()", "Loading Favorites", "Input.location.Start()" } ){
			// IndexOf equal to LastIndexOf means the text appears at most once; when it is absent
			// both give -1.
			Assert.Equal( output.IndexOf( once ), output.LastIndexOf( once ) );
		}
		foreach( string once in new[] { "GlobalAppManager(Clone)", "AndroidFacebookManager(Clone)", "AndroidEtceteraManager(Clone)" } ){
			// A split length of 2 means the manager appears exactly once after the last
			// SplashAdManager line.
			Assert.Equal( 2, shows[^1].Split( once ).Length );
		}
		// Only the part after the last SplashAdManager line may show the splash ad.
		Assert.DoesNotContain( "SplashAd(Clone)", shows[^2] );
		Assert.Contains( "SplashAd(Clone)", shows[^1] );
		string ios = Play( "wait 3; show", platform: "IPhonePlayer" );
		Assert.Contains( "IOSTwitterManager(Clone)", ios );
		Assert.DoesNotContain( "Android", ios );
		Assert.DoesNotContain( "FacebookManager", Play( "wait 3; show", platform: "WindowsPlayer" ) );
	}

	[Fact]
	public void PushFollowsTheSavedSettingAndTheSettingsToggle()
	{
		string output = Play( "wait 3; tap btnSettings; wait 0.2; tap btnPush; prefs", "i settings.push 1" );
		// Tapping btnPush with push saved as 1 must disable push and save settings.push as 0.
		InOrder( output, "urbanAirshipEnablePush()", "level: settingsScene", "urbanAirshipDisablePush()", "settings.push = 0" );
		Assert.DoesNotContain( "urbanAirship", Play( "wait 3", "i settings.push 1", platform: "IPhonePlayer" ) );
	}

	[Fact]
	public void SettingsSavesStateThenCountyAndDoneGoesToSearch()
	{
		// The first btnDone tap comes before settingsScene is on screen. Picks 1 and 2 choose Ohio
		// and Summit, and on the second visit pick 0 chooses Delaware.
		string output = Play( "wait 3; tap btnSettings; wait 0.2; tap btnDone; tap btnState; pick 1; tap btnCounty; pick 2; show; tap btnDone; prefs; "
			+ "wait 0.2; load settingsScene; wait 0.2; show; tap btnState; pick 0; prefs; key escape" );
		// The trailing "\n" after "settings.userCounty = " checks that choosing a new state saves
		// the county as empty, not just that the key is listed.
		InOrder( output, "level: settingsScene", "tap: no btnDone on the screen", "btnDone: button", "btnState: button, text \"Ohio\"", "btnCounty: button, text \"Summit\"",
			"txtError: renderer off", "Input.location.Stop()", "Input.location.Start()", "level: searchScene", "settings.userCounty = Summit", "settings.userState = Ohio",
			"level: settingsScene", "btnState: button, text \"Ohio\"", "btnCounty: button, text \"Summit\"",
			"settings.userCounty = \n", "settings.userState = Delaware", "level: searchScene" );
	}

	[Fact]
	public void SettingsAndSearchRetryWhileTheDownloadFails()
	{
		// A server that is down: it notes the first line of each request and closes without an answer.
		TcpListener down = new TcpListener( IPAddress.Loopback, 0 );
		// Each connection is read for its first request line and then disposed, so the client gets
		// a closed socket and no response.
		down.Start();
		ConcurrentQueue<string> asked = new ConcurrentQueue<string>();
		new Thread( () => {
			while( true ){
				using( TcpClient client = down.AcceptTcpClient() ) asked.Enqueue( new StreamReader( client.GetStream() ).ReadLine() );
			}
		} ) { IsBackground = true }.Start();
		string output = Play( "wait 3; wait 0.3; show; tap btnSettings; wait 0.3; show", wwwBase: "http://" + down.LocalEndpoint );
		InOrder( output, "level: searchScene", "Location download failed", "btnState: button disabled", "imgLoading: renderer on", "level: settingsScene", "Location download failed", "imgLoading: renderer on" );
		// Each retry asks what the first download asked.
		Assert.Equal( new[] { "GET /justice/locations.php HTTP/1.1", "GET /justice/searchparams2.php HTTP/1.1" }, asked.Distinct().OrderBy( line => line ) );
	}

	[Fact]
	public void SearchSavesTheSelectionLogsItAndGoesToMain()
	{
		// The script types a one-letter name first, then picks state 2, county 0 and later 1, and
		// crime 3, and turns on the images toggle.
		string output = Play( "wait 3; type inpName J; tap btnSearch; tap btnState; pick 2; tap btnCounty; show; pick 0; tap btnSearch; pick 1; "
			+ "tap btnCrime; pick 3; tap tglImages; tap btnSearch; prefs; load searchScene; wait 0.2; show; key escape" );
		// The logged search has name= empty even though J was typed. The selected.* lines and then
		// the tab-separated prefs line show how the choice is saved.
		InOrder( output, "tap: btnSearch is disabled", "listItem(Clone): item 0, text \"All\"", "listItem(Clone): item 1, text \"Clark NV\"", "tap: btnSearch is disabled",
			"logEventWithParameters(search, state=Nevada, county=Clark NV, name=, crime=DUI)", "level: mainScene",
			"selected.county = Clark NV", "selected.crime = DUI", "selected.imagesOnly = 1", "selected.state = Nevada", "validSearch = 1",
			"btnState: button, text \"Nevada\"", "btnCounty: button, text \"Clark NV\"", "tglImages: toggle 1", "level: mainScene",
			"prefs file:", "s\tselected.county\tClark NV" );
	}

	[Fact]
	public void SearchTakesATwoLetterNameAndTheOtherButtons()
	{
		// "key escape" comes first, before any search is saved.
		string output = Play( "wait 3; key escape; type inpName Jo; tap btnSearch; prefs; load searchScene; tap btnFavorites; prefs; load searchScene; tap btnSettings" );
		InOrder( output, "logEventWithParameters(search, state=, county=, name=Jo, crime=)", "level: mainScene", "selected.name = Jo",
			"level: searchScene", "level: mainScene", "favorites.lastViewedPage = 0", "showFavorites = 1", "level: settingsScene" );
		// The back key before any saved search stays on searchScene.
		Assert.Equal( 3, output.Split( "level: mainScene" ).Length );
	}

	[Fact]
	public void OldSearchFormChoosesStateCountyAndCity()
	{
		// The boxes, bottom up: city at y 549.9, county at 449.1, state at 348.3, each list's items 33 high below it.
		string output = Play( "load oldSearchScene; wait 0.3; click 300 360; click 300 450; click 300 460; click 300 520; click 300 560; click 300 620; wait 0.1; show; "
			+ "click 300 360; click 300 490; wait 0.1; show; click 300 460; click 300 520; click 300 560; click 300 620; wait 0.1; click 300 750; prefs" );
		// The control at (160, 720, 320, 148) must be a button once Ohio, Franklin and Columbus
		// are chosen. It must be a label after the state changes to Nevada and county and city go
		// back to their prompts. The last click at y 750 lies inside 720 to 868 and opens
		// mainScene.
		InOrder( output, "gui: Button \"\" at (160, 720, 320, 148)", "Button \"Columbus\"", "Button \"Franklin\"", "Button \"Ohio\"",
			"gui: Label \"\" at (160, 720, 320, 148)", "Button \"Select a city...\"", "Button \"Select a county...\"", "Button \"Nevada\"", "level: mainScene",
			"selected.city = Las Vegas", "selected.county = Clark", "selected.state = Nevada" );
	}

	[Fact]
	public void GTCMatchScoresPassesTheTurnAndDisablesTheOpponentsGuess()
	{
		string output = Play( "load multiplayerScene; wait 0.2; show; tap btnAnswer2; show; tap btnOK; tap btnSimulate; show; tap btnAnswer3; tap btnAnswer0; show; tap btnSimulate; tap btnAnswer2; show" );
		// Each show prints the UICamera line first, so shows[1] is the first show, shows[2] the
		// second, and so on.
		string[] shows = output.Split( "UICamera" );
		InOrder( shows[1], "txtRound: renderer on, text \"Round 1\"", "btnAnswer3: button,", "pnlWait: panel Dismiss Back" );
		// The "\\n" in the expected text matches a literal backslash-n in the show output, which
		// prints newlines escaped.
		InOrder( shows[2], "pnlWait: panel Bring In Forward", "Round 2\\nYou: 1000\\nOpponent: 0", "pnlPrompt: panel Bring In Forward", "Correct!" );
		Assert.DoesNotContain( "btnAnswer", shows[2] );
		InOrder( shows[3], "text \"Round 2\"", "btnAnswer2: button,", "btnAnswer3: button disabled", "pnlPrompt: panel Dismiss Back" );
		InOrder( shows[4], "Incorrect!" );
		// The answer the opponent guessed wrongly is disabled, so the tap on btnAnswer3 is
		// refused.
		Assert.Contains( "tap: btnAnswer3 is disabled", shows[3] );
		// The score goes from 1000 to 1250, so the Round 2 answer, given after one wrong guess,
		// added 250.
		InOrder( shows[5], "Round 3\\nYou: 1250\\nOpponent: 0" );
	}

	[Fact]
	public void MugShotsLoadAndTheGroupDragsWithinItsRange()
	{
		string output = Play( "load mugDetailScene; wait 0.3; show; drag 160; show; drag 2000; drag 100; show; drag -4000; show" );
		// All four mug paths answer with the same blank.jpg, so each texture reports the same 176
		// bytes.
		for( int i = 1; i <= 4; i++ ) Assert.Contains( "mugShot_0" + i + ": renderer on texture mug_0" + i + ".jpg (176 bytes)", output );
		// A drag of 160 moves the group to x -10. Drags of 2000 and then 100 leave it at -80, and
		// -4000 brings it back to 0, so x stays between -80 and 0.
		InOrder( output, "TextField \"0\"", "mugGroup at (-10, 1, 16)", "TextField \"-10\"", "mugGroup at (-80, 1, 16)", "TextField \"-80\"", "mugGroup at (0, 1, 16)", "TextField \"0\"" );
	}

	[Fact]
	public void OrthoCameraSizeIsHalfTheScreenHeight()
	{
		// 800 high gives 800 / 2 = 400.
		Assert.Contains( "UICamera: camera orthographic size 400", Play( "show", screen: "480x800" ) );
	}

	[Fact]
	public void BackgroundIsStretchedToTheScreen()
	{
		// The background sprite must take the whole 480x800 screen.
		Assert.Contains( "Background: sprite 480x800", Play( "show", screen: "480x800" ) );
	}
}
