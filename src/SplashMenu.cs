using UnityEngine;

public class SplashMenu : MonoBehaviour
{
	void Start()
	{	
		GameObject splashAd = SplashAdManager.ShowSplashAd();
		splashAd.GetComponent<SplashAd>().OnCloseListener = OnSplashClosed;
	}
	
	/// <summary>
	/// Active GPS skips the settings check. A state or county that was never saved, or was saved
	/// empty, leads to the settings screen.
	/// </summary>
	private void OnSplashClosed()
	{
		if (LocationManager.GPSActive()) {
			Application.LoadLevel ("searchScene");
		}
		else if (StateManager.loadStateString("settings.userState", string.Empty) == string.Empty ||
		    StateManager.loadStateString("settings.userCounty", string.Empty) == string.Empty) {
			Application.LoadLevel ("settingsScene");
		}
		else {
			Application.LoadLevel ("searchScene");
		}
	}
}
