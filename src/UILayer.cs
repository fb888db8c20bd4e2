/*
 * Z depth constants for UI layers. Splash ads spawn at SplashAd.
 */
using UnityEngine;

public class UILayer 
{
	public const float Base = 0;
	public const float MugshotPage = -1;
	public const float Ad = -2;
	public const float MugshotDetail = -3;
	public const float AdPrompt = -4;
	public const float YesNoPrompt = -5;
	public const float SplashAd = -6;
}
