using UnityEngine;

/// <summary>
/// Pushes are switched only on Android; on every other platform these calls do nothing.
/// </summary>
public class PushManager
{

    // Turns on push for the app manually
    public static void EnablePush()
    {
        // Android only for now.
        if (Application.platform == RuntimePlatform.Android)
        {
            EtceteraAndroid.urbanAirshipEnablePush();
        }
    }

    // Turns off push for the app manually.
    public static void DisablePush()
    {
        // Android only for now.
        if (Application.platform == RuntimePlatform.Android)
        {
            EtceteraAndroid.urbanAirshipDisablePush();
        }
    }

    // Checks if push should be enabled or disabled for the app.
    public static void CheckPush()
    {
        // Anything but a saved 1, including a missing setting, turns push off.
        int pref = StateManager.loadStateInt("settings.push", 0);
        if (pref == 1)
            EnablePush();
        else
            DisablePush();
    }

}
