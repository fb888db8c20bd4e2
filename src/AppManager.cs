/*
 * Reports app launch, pause, resume and quit to FlurryBinding as events through Unity's lifecycle
 * callbacks. On Android it also opens a session in Start and on resume, and ends it on pause and
 * quit. On other platforms it only logs the events.
 */
using UnityEngine;

public class AppManager : MonoBehaviour 
{
	// Manage application flow and lifecycle
	
	private static string FLURRY_ANDROID_KEY = "YOUR_FLURRY_ANDROID_KEY";
	
	// Use this for initialization
	void Start() 
	{
		Log.d ("AppManager::Start()");
		
		if( Application.platform == RuntimePlatform.Android ){
			FlurryBinding.onStartSession( FLURRY_ANDROID_KEY );
		}

		FlurryBinding.logEvent( "app-launch", false );
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnApplicationPause( bool pause )
	{
		Log.d ("AppManager::OnApplicationPause(" + pause + ")");
		
		// The event is logged before the Android session is ended or restarted.
		FlurryBinding.logEvent( pause ? "app-pause" : "app-resume", false );

		if( Application.platform == RuntimePlatform.Android ){
			if( pause ){
				FlurryBinding.onEndSession();
			}
			else{
				FlurryBinding.onStartSession( FLURRY_ANDROID_KEY );
			}
		}
	}
	
	void OnApplicationQuit()
	{
		Log.d ("AppManager::OnApplicationQuit()");

		FlurryBinding.logEvent( "app-quit", false );
		
		if( Application.platform == RuntimePlatform.Android ){
			FlurryBinding.onEndSession();
		}
	}
}
