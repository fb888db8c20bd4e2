/*
 * Shows an ad page with a loading icon, then fires OnCloseListener and destroys itself. It closes
 * 2 seconds after the ad loads, or just after 5 seconds if no ad has loaded.
 */
using UnityEngine;

public class SplashAd : MonoBehaviour
{
	// Delegates and properties
	public delegate void OnCloseDelegate();
	public OnCloseDelegate OnCloseListener;
	
	// Variables
	public GameObject adPage;
	public GameObject loadIcon;
	
	// Private vars
	private bool closed = false;
	private bool adLoaded = false;
	private float updateTime = 0;
	
	void Start()	
	{	
		adPage.GetComponent<AdPage>().LoadAd();
		adPage.GetComponent<AdPage>().ShowAd();
		adPage.renderer.enabled = false;
		adPage.GetComponent<AdPage>().OnLoadedListener = OnAdLoaded;
		
		closed = false;
		
		LoadIconManager.Show();
		loadIcon.transform.position = new Vector3(loadIcon.transform.position.x, loadIcon.transform.position.y, 10);
	}
	
	void Update()
	{
		if( closed ){
			return;
		}
		
		updateTime += Time.deltaTime;
		
		// If the ad loads at 3 s, OnAdLoaded resets the timer to 0, and closing comes at about 5 s
		// in total.
		if( adLoaded || (!adLoaded && updateTime > 5) ){
			if( updateTime >= 2 ){
				// Close transition timer has completed
				if( OnCloseListener != null ){
					OnCloseListener();
				}
				
				// Stops further Update work until Destroy takes effect at the end of the frame.
				closed = true;
				Destroy( gameObject );
			}
		}
	}
	
	private void OnAdLoaded()
	{
		adLoaded = true;
		updateTime = 0;
		adPage.renderer.enabled = true;
		
		LoadIconManager.Hide();
	}
}
