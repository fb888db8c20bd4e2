/*
 * Exposes its prefab statically, so ShowSplashAd can spawn splash ads after Awake.
 */
using UnityEngine;

public class SplashAdManager : MonoBehaviour
{
	public GameObject prefab;
	public static GameObject splashAdPrefab;
	
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		splashAdPrefab = prefab;
	}
	
	public static GameObject ShowSplashAd()
	{
		return Instantiate( splashAdPrefab, new Vector3(0,0,UILayer.SplashAd), Quaternion.identity ) as GameObject;
	}
}
