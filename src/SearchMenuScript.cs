/*
 * Immediate-mode search form that downloads a state, county and city XML list and draws three
 * combo boxes stacked above a Search button on each OnGUI pass. Each pass also moves the camera
 * for narrow aspect ratios and picks a skin by screen width. Choosing a state rebuilds the county
 * list, and choosing a county rebuilds the city list, each with a prompt entry at index 0. Search
 * appears only when all three have a real pick and no list is open; it then saves the three names
 * and loads the main scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SearchMenuScript : MonoBehaviour {

	public GUISkin skin20;
	public GUISkin skin30;
	public GUISkin skin40;
	public GUISkin skin50;
	private GameObject camera;
	
	public Texture2D searchDisabled;
	public Texture2D searchUp;
	public Texture2D searchDown;
	private bool loading;
	private WWW locations;
	/// <summary>
	/// Selected indexes into stateList, countyList and cityList, where 0 is the prompt row, so a
	/// real choice is above 0.
	/// </summary>
	private int currentState = 0;
	private int currentCounty = 0;
	private int currentCity = 0;
	
	/// <summary>
	/// Maps state to county to city names, built from nested XML tags.
	/// </summary>
	private Dictionary<string, Dictionary<string, ArrayList>> loc;
	
	private GUIContent[] stateList;
	private GUIContent[] countyList;
	private GUIContent[] cityList;

	GUIStyle listStyle = new GUIStyle();
	private ComboBox comboState = new ComboBox();
	private ComboBox comboCounty = new ComboBox();
	private ComboBox comboCity = new ComboBox();
	
	void Start() {
		Log.d ("SearchMenuScript.Start()");
		loading = true;
		locations = new WWW("http://data.example/justice/locations.php");
		// One placeholder row lets OnGUI index [0] and measure row height before data arrives; all
		// three fields share this array.
		stateList = cityList = countyList = new GUIContent[] {new GUIContent("Loading...")};
		
		camera = GameObject.Find("Main Camera");
		
		listStyle.fontSize = 25;
		listStyle.normal.textColor = Color.white;
		listStyle.hover.background = listStyle.onHover.background = new Texture2D(2, 2);
		listStyle.padding.right = listStyle.padding.left = listStyle.padding.top = listStyle.padding.bottom = 4;
	}
	
	void Update() {
		// Disable android back button behavior if we already have a search
		int valid = StateManager.loadStateInt("validSearch", 0);
		if (Application.platform == RuntimePlatform.Android && valid == 1 && Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel("mainScene");
		}
	}
	
	void OnGUI() {
		
		// change camera position
		float aspectRatio = (float)Screen.width/Screen.height;
		// Below a 2:3 aspect ratio the camera backs away along z: aspect 0.5 gives -16 + 48 × (0.5
		// - 0.667) ≈ -24, while 2:3 and wider stay at -16.
		float cameraZ = (aspectRatio < 2f/3f) ? 
						-16f + 47.999977f * (aspectRatio - 2f/3f)
							: -16f;
		camera.transform.position = new Vector3(0f, 0f, cameraZ);
		
		// change gui res
		GUI.skin = (Screen.width >= 720) ? skin50 :
				   (Screen.width >= 560) ? skin40 :
				   (Screen.width >= 400) ? skin30 :
				                           skin20 ;
		
		// Process location XML to populate state/county/city lists
		//   once the data download is done
		if (loading && locations.isDone) {
			Log.d (locations.text);
			TinyXmlReader reader = new TinyXmlReader(locations.text);
			loc = new Dictionary<string, Dictionary<string, ArrayList>>();
			string state = null;
			string county = null;
			
			// A county attaches to the last state read and a city to the last county read, so the
			// XML must nest them in that order.
			while (reader.Read()) {
				if (reader.isOpeningTag) {
					if (reader.tagName == "state") {
						loc.Add(state = reader.content.Trim(), new Dictionary<string, ArrayList>());
						Log.d ("Added state " + state);
					} else if (reader.tagName == "county") {
						loc[state].Add(county = reader.content.Trim(), new ArrayList());
						Log.d ("Added county " + county);
					} else if (reader.tagName == "city") {
						loc[state][county].Add(reader.content.Trim());
					} else {
						Log.d ("Unrecognized tag " + reader.tagName);
					}
				} else {
					Log.d ("Close tag " + reader.tagName);
				}
			}
			
			// An empty result is treated as a failure and the request restarts; loading stays
			// true, so later passes poll again.
			if (loc.Keys.Count == 0) {
				Log.d("Location download failed: " + locations.error);
				locations = new WWW("http://data.example/justice/locations.php");
			} else {
				// Row 0 is the prompt, so the k-th state in loc.Keys order sits at stateList[k +
				// 1].
				stateList = new GUIContent[loc.Keys.Count + 1];
				stateList[0] = new GUIContent("Select a state...");
				int stateListCount = 1;
				
				foreach (string stateName in loc.Keys) {
					stateList[stateListCount++] = new GUIContent(stateName);
				}
				
				cityList = countyList = new GUIContent[] {new GUIContent("Select a state...")};
				
				loading = false;
			}
		}
		
		// Calculate scaling factor with screen height
		float scale = Screen.height / 480f;
		
		// Calculate positions
		float searchLabelY = Screen.height/2 + 120f * scale;
		// Sizes scale from a 480-pixel-high base: at height 960 the scale is 2, giving inputs 126
		// high and a Search button 320 × 148.
		float searchInputHeight = 63f * scale;
		float comboRight = Screen.width * 0.98f;
		float comboMargin = Screen.width * 0.01f;
		// Every row is as tall as the first state entry rendered in listStyle.
		float comboHeight = listStyle.CalcHeight(stateList[0], 1f);
		
		GUIStyle searchStyle = new GUIStyle();
		searchStyle.normal.background = searchUp;
		searchStyle.active.background = searchDown;
		
		// Preprocessing
		bool listsShowing = comboCity.IsListOpen() || comboCounty.IsListOpen() || comboState.IsListOpen();
		bool selectionComplete = currentState > 0 && currentCounty > 0 && currentCity > 0;
		
		// Search is drawn only when all three picks are made and no list is open. Otherwise the
		// same rect shows the disabled texture as a plain label.
		if (!listsShowing && selectionComplete) {
			if (GUI.Button(new Rect(Screen.width/2 - 80f * scale, searchLabelY, 160f * scale, 74f * scale), string.Empty, searchStyle)) {
				
				// Names are read from the list rows, so the prompt offset needs no adjusting here.
				string state = stateList[currentState].text;
				string county = countyList[currentCounty].text;
				string city = cityList[currentCity].text;
				
				StateManager.saveState("selected.state", state);
				StateManager.saveState("selected.county", county);
				StateManager.saveState("selected.city", city);
				
				StateManager.saveState("validSearch", 1);
				
				Application.LoadLevel("mainScene");
			}
		} else {
			searchStyle.normal.background = searchDisabled;
			GUI.Label(new Rect(Screen.width/2 - 80f * scale, searchLabelY, 160f * scale, 74f * scale), string.Empty, searchStyle);
		}

		// Controls are placed bottom-up: city sits 1.35 input heights above Search, then county
		// and state each sit 0.8 higher.
		searchLabelY -= searchInputHeight * 1.35f;
		
		float comboX = comboMargin + comboRight/2.5f;
		
		Rect cityRect = new Rect(comboX, searchLabelY, comboRight - comboX, comboHeight);
		
		int newCity = comboCity.List(cityRect, cityList[comboCity.GetSelectedItemIndex()].text, cityList, listStyle, listsShowing);
		
		// City changed
		if (newCity != currentCity) {
			currentCity = newCity;
		}
		
		searchLabelY -= searchInputHeight * 0.8f;
		Rect countyRect = new Rect(comboX, searchLabelY, comboRight - comboX, comboHeight);
		
		int newCounty = comboCounty.List(countyRect, countyList[comboCounty.GetSelectedItemIndex()].text, countyList, listStyle, listsShowing);
		
		// County changed
		if (newCounty != currentCounty) {
			// A new county resets the city to its prompt row and rebuilds the city list from loc.
			// If the county prompt row was chosen, the city list becomes a "Select a county..."
			// placeholder instead.
			currentCounty = newCounty;
			// Reset City to 0
			comboCity.SetSelectedItemIndex(currentCity = 0);
			if (currentCounty == 0) {
				cityList = new GUIContent[] {new GUIContent("Select a county...")};
			} else {
				string state = stateList[currentState].text;
				string county = countyList[currentCounty].text;

				// Init city list box
				int cityListCount = 0;
				cityList = new GUIContent[loc[state][county].Count + 1];
				cityList[cityListCount++] = new GUIContent("Select a city...");
				foreach(string city in loc[state][county]) {
					cityList[cityListCount++] = new GUIContent(city);
				}
			}
		}
		
		searchLabelY -= searchInputHeight * 0.8f;
		Rect stateRect = new Rect(comboX, searchLabelY, comboRight - comboX, comboHeight);
		
		int newState = comboState.List(stateRect, stateList[comboState.GetSelectedItemIndex()].text, stateList, listStyle, listsShowing);
		
		// State changed
		if (newState != currentState) {
			// A new state resets both lower pickers to index 0 and rebuilds the county list with
			// its prompt row; the city list waits for a county.
			currentState = newState;
			
			// Reset list pickers to zero
			comboCity.SetSelectedItemIndex(currentCity = 0);
			comboCounty.SetSelectedItemIndex(currentCounty = 0);
			
			if (newState == 0) {
				cityList = countyList = new GUIContent[] {new GUIContent("Select a state...")};
				
			} else {
				string state = stateList[newState].text;
				
				// Init county list box
				int countyListCount = 0;
				countyList = new GUIContent[loc[state].Keys.Count + 1];
				countyList[countyListCount++] = new GUIContent("Select a county...");
				foreach(string county in loc[state].Keys) {
					countyList[countyListCount++] = new GUIContent(county);
				}
				cityList = new GUIContent[] {new GUIContent("Select a city...")};
			}
		}
	}
}
