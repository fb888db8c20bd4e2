using UnityEngine;

public class SplashMenu : MonoBehaviour
{
	void Start()
	{	
		GameObject splashAd = SplashAdManager.ShowSplashAd();
		splashAd.GetComponent<SplashAd>().OnCloseListener = OnSplashClosed;
	}
	
	/// <summary>
	/// Active GPS skips the settings check. A value is treated as unset only when saved as exactly
	/// empty, since the null default never equals it.
	/// </summary>
	private void OnSplashClosed()
	{
		if (LocationManager.GPSActive()) {
			Application.LoadLevel ("searchScene");
		}
		else if (StateManager.loadStateString("settings.userState", null) == string.Empty ||
		    StateManager.loadStateString("settings.userCounty", null) == string.Empty) {
			Application.LoadLevel ("settingsScene");
		}
		else {
			Application.LoadLevel ("searchScene");
		}
	}
}
