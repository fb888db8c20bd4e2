using UnityEngine;

/// <summary>
/// Saved values, kept in PlayerPrefs and written out as soon as they are set. A missing key gives
/// the default passed in.
/// </summary>
public class StateManager
{
	public static void saveState( string key, int value )
	{
		PlayerPrefs.SetInt( key, value );
		PlayerPrefs.Save();
	}
	
	public static void saveState( string key, string value )
	{
		PlayerPrefs.SetString( key, value );
		PlayerPrefs.Save();
	}
	
	public static int loadStateInt( string key, int defaultValue )
	{
		return PlayerPrefs.GetInt( key, defaultValue );
	}
	
	public static string loadStateString( string key, string defaultValue )
	{
		return PlayerPrefs.GetString( key, defaultValue );
	}
}
