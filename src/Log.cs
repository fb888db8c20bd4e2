/*
 * Routes debug messages through one static call to Debug.Log.
 */
using UnityEngine;

public class Log
{
	public static void d( string message )
	{
		Debug.Log( message );
	}
}
