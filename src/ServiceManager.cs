/*
 * Keeps one persistent host that sets up platform services for the run. It initializes
 * SocialManager, instantiates the Android or iOS manager prefabs, loads favorites when they are
 * not ready, and checks push. The created objects sit in static fields, so null checks stop them
 * being made twice. Each frame it advances LocationManager. On resume it may show a splash ad and
 * fires the one-shot regainFocusOnce callback.
 */
using UnityEngine;

public class ServiceManager : MonoBehaviour
{
    public GameObject androidFacebookManager;
    public GameObject androidFacebookEventListener;
    public GameObject androidTwitterManager;
    public GameObject androidTwitterEventListener;
    public GameObject androidEtceteraManager;
    public GameObject androidEtceteraEventListener;
    public GameObject iosFacebookManager;
    public GameObject iosFacebookEventListener;
    public GameObject iosTwitterManager;
    public GameObject iosTwitterEventListener;
    public GameObject iosEtceteraManager;
    public GameObject iosFEtceteraEventListener;

    /// <summary>
    /// These are static so they outlive this component and are shared by every host. Null means the
    /// object has not been created yet.
    /// </summary>
    private static GameObject objFacebookManager = null;
    private static GameObject objFacebookEventListener = null;
    private static GameObject objTwitterManager = null;
	private static GameObject objTwitterEventListener = null;
    private static GameObject objEtceteraManager = null;
    private static GameObject objEtceteraEventListener = null;
	
	// Delegates
	// CAUTION: don't access outside main UnityEngine thread!
	public delegate void RegainFocus();
	/// <summary>
	/// Invoked on the next resume and then set to null, so each assignment fires at most once.
	/// </summary>
	public RegainFocus regainFocusOnce;

    /// <summary>
    /// Set in Start by the surviving host. It stays null until a Start has run.
    /// </summary>
    public static ServiceManager instance;
    
    void Start() 
	{
		// A reloaded scene's copy goes, so only the first host stays.
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		}
		// Keeps this host alive through scene loads.
		DontDestroyOnLoad (this.gameObject);

		instance = this;
		SocialManager.init ();
        if (Application.platform == RuntimePlatform.Android)
        {
            if (androidFacebookManager != null && objFacebookManager == null)
            {
                // Created at most once per run, because the static field is checked first.
                objFacebookManager = Instantiate(androidFacebookManager) as GameObject;
                DontDestroyOnLoad(objFacebookManager);
            }

            if (androidTwitterManager != null && objTwitterManager == null)
            {
                objTwitterManager = Instantiate(androidTwitterManager) as GameObject;
                DontDestroyOnLoad(objTwitterManager);
            }

            if (androidEtceteraManager != null && objEtceteraManager == null)
            {
                objEtceteraManager = Instantiate(androidEtceteraManager) as GameObject;
                DontDestroyOnLoad(objEtceteraManager);
            }
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (iosFacebookManager != null && objFacebookManager == null)
            {
                objFacebookManager = Instantiate(iosFacebookManager) as GameObject;
                DontDestroyOnLoad(objFacebookManager);
            }

            if (iosTwitterManager != null && objTwitterManager == null)
            {
                objTwitterManager = Instantiate(iosTwitterManager) as GameObject;
                DontDestroyOnLoad(objTwitterManager);
            }

            if (iosEtceteraManager != null && objEtceteraManager == null)
            {
                objEtceteraManager = Instantiate(iosEtceteraManager) as GameObject;
                DontDestroyOnLoad(objEtceteraManager);
            }
        }

		// Favorites load only when FavoritesManager is not ready yet, so a repeated Start does not
		// reload them.
		if (!FavoritesManager.instance.isReady) {
			Debug.Log ("Loading Favorites");
			FavoritesManager.instance.LoadFavorites();
		}

		PushManager.CheckPush ();

    }
	
	void Update () {
		// Runs from this persistent host, so location updates continue across scene changes.
		LocationManager.Update ();
	}
    

    void OnApplicationPause(bool pause)
    {
		Log.d ("OnApplicationPause: " + pause);
        if (!pause)
        {
			// A non-zero ad.hideSplashAd skips the ad for one resume only, because the next line
			// resets it to 0. For example, saving 1 before leaving suppresses the ad on that
			// return.
			if (StateManager.loadStateInt("ad.hideSplashAd", 0) == 0) {
				SplashAdManager.ShowSplashAd ();
			}
			StateManager.saveState("ad.hideSplashAd", 0);
			if (regainFocusOnce != null){
				regainFocusOnce ();
				// Cleared after the call, so a handler that assigns a new callback inside it is
				// dropped too.
				regainFocusOnce=null;
			}
        }
    }
}
