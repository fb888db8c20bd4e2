/*
 * Makes the camera orthographic with one world unit per screen pixel.
 */
using UnityEngine;

public class OrthoCamera : MonoBehaviour {
	void Awake() {
        camera.orthographic = true;
        camera.orthographicSize = Screen.height * 0.5f;
        Log.d(Screen.width + "," + Screen.height);
    }
}
