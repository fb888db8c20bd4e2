/*
 * Finds a scroll group and four mug shot objects by scene name on Awake, then Start downloads four
 * images and sets each as the matching object's main texture. Each frame, a one-finger drag
 * scrolls the group sideways with x kept within -80 to 0. The current x is written into the text
 * field that OnGUI draws.
 */
using UnityEngine;
using System.Collections;

public class mugDetailSceneScript : MonoBehaviour {
	
	public GameObject mugGroup;
	
	public GameObject mug_01;
	public GameObject mug_02;
	public GameObject mug_03;
	public GameObject mug_04;
	
	public string stringToEdit ;
	
	public string m1Path = "http://www.studio.example/justice/mugShots/mug_01.jpg";
	public string m2Path = "http://www.studio.example/justice/mugShots/mug_02.jpg";
	public string m3Path = "http://www.studio.example/justice/mugShots/mug_03.jpg";
	public string m4Path = "http://www.studio.example/justice/mugShots/mug_04.jpg";
	
	
	void OnGUI() {
        stringToEdit = GUI.TextField(new Rect(200,200,100,20),stringToEdit, 25);
    }
	void Awake() {
	
		mugGroup = GameObject.Find("mugGroup");
		
		
		
		mug_01 = GameObject.Find("mugShot_01");
		mug_02 = GameObject.Find("mugShot_02");
		mug_03 = GameObject.Find("mugShot_03");
		mug_04 = GameObject.Find("mugShot_04");
		
	}
	// Use this for initialization
	IEnumerator  Start () {
		
		// All four requests are created before any yield, so they download together and the total
		// wait is about the slowest one.
		WWW m1 = new WWW (m1Path);
		WWW m2 = new WWW (m2Path);
		WWW m3 = new WWW (m3Path);
		WWW m4 = new WWW (m4Path);
		yield return m1;
		yield return m2;
		yield return m3;
		yield return m4;
		mug_01.renderer.material.mainTexture = m1.texture;
		mug_02.renderer.material.mainTexture = m2.texture;
		mug_03.renderer.material.mainTexture = m3.texture;
		mug_04.renderer.material.mainTexture = m4.texture;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{
			
				Vector2 touchDeltaPosition = Input.GetTouch(0).deltaPosition;
		
				if (mugGroup.transform.position.x <= 0){
					if (mugGroup.transform.position.x >= -80)
					{
						// The drag is inverted and scaled, so a 16-pixel drag to the right moves
						// the group 1 unit left.
						mugGroup.transform.Translate(-touchDeltaPosition.x * 0.0625f,0,0);
					}
				}
			
				// Translate can overshoot the range. For example, x -79 with a 32-pixel rightward
				// drag becomes -81 and is snapped back to -80, with y and z also reset to 1 and
				// 16.
				if (mugGroup.transform.position.x > 0) {
					mugGroup.transform.position = new Vector3(0,1.0f,16);
				}
				
				if (mugGroup.transform.position.x < -80) {
					mugGroup.transform.position = new Vector3(-80,1.0f,16);
				}
		
			}
		}
		
		// Runs every frame, so any text typed into the field is replaced by the position.
		stringToEdit = mugGroup.transform.position.x.ToString();
	}
}
