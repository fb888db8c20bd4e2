using UnityEngine;

/// <summary>
/// Keeps the device's location service running while the user has location enabled.
/// </summary>
public class LocationManager
{
	public static bool GPSActive()
	{
		return Input.location.isEnabledByUser;
	}
	
	// Called every frame by ServiceManager.
	public static void Update()
	{
		if( Input.location.isEnabledByUser && Input.location.status == LocationServiceStatus.Stopped ){
			Input.location.Start();
		}
	}
	
	// Stops the service, so the next Update starts it again.
	public static void Reset()
	{
		Input.location.Stop();
	}
}
