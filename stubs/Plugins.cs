// Stand-ins for the phone plug-ins: FlurryBinding (analytics), EtceteraAndroid (push), AdPage (the ad
// view) and SocialManager (social sign-in). Each prints one line per call and does nothing more; the
// ad view reports itself loaded on its first Update after LoadAd.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FlurryBinding
{
	public static void onStartSession( string apiKey ) { Debug.Log( "FlurryBinding.onStartSession(" + apiKey + ")" ); }
	public static void onEndSession() { Debug.Log( "FlurryBinding.onEndSession()" ); }
	public static void logEvent( string eventName, bool isTimed ) { Debug.Log( "FlurryBinding.logEvent(" + eventName + ")" ); }

	public static void logEventWithParameters( string eventName, Dictionary<string, string> parameters, bool isTimed )
	{
		Debug.Log( "FlurryBinding.logEventWithParameters(" + eventName + ", " + string.Join( ", ", parameters.Select( p => p.Key + "=" + p.Value ) ) + ")" );
	}
}

public class EtceteraAndroid
{
	public static void urbanAirshipEnablePush() { Debug.Log( "EtceteraAndroid.urbanAirshipEnablePush()" ); }
	public static void urbanAirshipDisablePush() { Debug.Log( "EtceteraAndroid.urbanAirshipDisablePush()" ); }
}

public class SocialManager
{
	public static void init() { Debug.Log( "SocialManager.init()" ); }
}

public class AdPage : MonoBehaviour
{
	public delegate void OnLoadedDelegate();
	public OnLoadedDelegate OnLoadedListener;
	private bool loading;

	public void LoadAd()
	{
		Debug.Log( "AdPage.LoadAd()" );
		loading = true;
	}

	public void ShowAd() { Debug.Log( "AdPage.ShowAd()" ); }

	void Update()
	{
		if( loading ){
			loading = false;
			Debug.Log( "AdPage: loaded" );
			if( OnLoadedListener != null ) OnLoadedListener();
		}
	}
}
