/*
 * Search form that downloads state, county and crime lists, lets the user pick from them through
 * one shared pop-up scroll list, and saves the choices before loading the main scene. Start begins
 * the download and hides the pickers. Update polls the download, parses the XML into loc and
 * crimes, and restores earlier picks from StateManager; it enables Search once a name or a
 * specific county is set. Each picker button points the shared list at its own select handler, and
 * the index fields tie list rows to the name arrays read when searching.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SearchMenu : MonoBehaviour {
	public GameObject globalAppManager;
    public GameObject ad;
    public GameObject listSelection;
	public GameObject btnSearch;
	public GameObject btnState;
	public GameObject btnCounty;
	public GameObject btnCrime;
	public GameObject inpName;
	public UIStateToggleBtn tglImages;
	public GameObject pnlSelection;
	public GameObject imgLoading;
	public GameObject listItemPrefab;
	
	/// <summary>
	/// Static so it outlives scene reloads; a later start of this scene finds the earlier instance
	/// and does not create another.
	/// </summary>
	private static GameObject objGlobalAppManager = null;
	
	private bool loading;
	private WWW locations;
	/// <summary>
	/// Selected row indexes into stateNames, countyNames and crimes; -1 means nothing chosen.
	/// </summary>
	private int currentState = -1;
	private int currentCounty = -1;
	private int currentCrime = -1;
	
	public enum SelectionType {
		None,
		State,
		County,
		Crime
	}
	private ArrayList crimes = new ArrayList();
	/// <summary>
	/// Maps state name to county name to a list. Each state's first key is "All" with a null list,
	/// and only the keys are read in this class.
	/// </summary>
	private Dictionary<string, Dictionary<string, ArrayList>> loc;
	private string[] stateNames;
	private string[] countyNames;
	private SelectionType currentSelectionType;

	private UIListItem lou;
	
	void Start() {
        
		loading = true;
		// Loading stays true until Update sees a finished download that yields at least one state.
		locations = new WWW("http://data.example/justice/searchparams2.php");
		
		btnSearch.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		
		// The state and crime pickers stay blank and disabled until the location data is parsed.
		HideState();
		HideCrime();
        
        ad.GetComponent<AdPage>().LoadAd();
        ad.GetComponent<AdPage>().ShowAd();

        // Restore image flag save from previous times
        int imagesOnly = StateManager.loadStateInt("selected.imagesOnly", 0);
        tglImages.SetState(imagesOnly);

		// Get the global app manager
		if (globalAppManager != null) {
			if (SearchMenu.objGlobalAppManager == null) {
				SearchMenu.objGlobalAppManager = (GameObject)Instantiate(globalAppManager);
				DontDestroyOnLoad(SearchMenu.objGlobalAppManager);
			}
		} 
	}
	
	void Update() {
		// Disable android back button behavior if we already have a search
		int valid = StateManager.loadStateInt("validSearch", 0);
        // Escape on Android leaves this screen only after OnSearchClicked has saved validSearch as
        // 1.
        if (Application.platform == RuntimePlatform.Android && valid == 1 && Input.GetKeyDown(KeyCode.Escape))
        {
			Application.LoadLevel("mainScene");
		}

		// Show/Hide loading icon
		if (loading) {
			LoadIconManager.Show();
		} else {
			LoadIconManager.Hide();
		}
		
		// Process location data when loading is done
		if (loading && locations.isDone) {
			TinyXmlReader reader = new TinyXmlReader(locations.text);
			loc = new Dictionary<string, Dictionary<string, ArrayList>>();
			string state = null;
			string post = null;
			
			crimes.Clear();
			// Crime row 0 is always "Any", so real crime types start at index 1.
			crimes.Add("Any");
			
			while (reader.Read()) {
				if (reader.isOpeningTag) {
					if (reader.tagName == "s") {
						// Each "s" tag holds "state,suffix", and the suffix is appended to every
						// following "c" county name, so under "Ohio,County" a county "Adams"
						// becomes "Adams County". A repeated state, or a repeated county within
						// one state, makes Dictionary.Add throw.
						string[] parts = reader.content.Trim().Split(",".ToCharArray());
						state = parts[0];
						post = parts[1];
						
						loc.Add(state, new Dictionary<string, ArrayList>());
						// "All" is added first, so county index 0 is always "All"; the Search
						// check below treats only indexes above 0 as a chosen county.
						loc[state].Add("All", null);
					} else if (reader.tagName == "c") {
						loc[state].Add(reader.content.Trim() + " " + post, new ArrayList());
					} else if (reader.tagName == "ct") {
                        crimes.Add(reader.content.Trim());
					}
				}
			}
			
			// No parsed states counts as a failed download: a new request starts and loading stays
			// true, so later frames poll it again.
			if (loc.Keys.Count == 0) {
				Log.d("Location download failed: " + locations.error);
				locations = new WWW("http://data.example/justice/searchparams2.php");
			} else {
				loading = false;
				
				// Order matters: ResetCounty reads stateNames only when ResetState found a saved
				// state and filled stateNames through PopulateStateList.
				ResetState();
				ResetCounty(true);
				ResetCrime();
			}
		}
		
		// Update search button
		bool searchable = false;
		
		// Search is enabled by a name of two or more characters or by a county index above 0. The
		// "All" row alone does not count, so a state plus "All" with a one-letter name leaves
		// Search disabled.
		if (inpName.GetComponent<UITextField>().Text.Length > 1) searchable = true;
		if (currentCounty > 0) searchable = true;
		
		if (searchable) {
			btnSearch.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.NORMAL);
		} else {
			btnSearch.GetComponent<UIButton>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	void AddSelectionListItem(string s) {
		GameObject o = Instantiate(listItemPrefab) as GameObject;
		listSelection.GetComponent<UIScrollList>().AddItem(o);
		SpriteText text = o.GetComponent<UIListItem>().TextObj;
		text.Text = s;
        
        // Scale the font if it's too big
        float buttonWidth =  listSelection.GetComponent<UIScrollList>().viewableArea.x;
        // Shrinks the font by the width ratio so the label fits: a text 250 wide in an area 200
        // wide gets 0.8 of its size.
        float textWidth = text.GetScreenWidth(s);
        if (textWidth > buttonWidth) {
            text.SetCharacterSize(text.characterSize * (buttonWidth/textWidth));
        }
	}
	
	void SetButtonText(UIButton button, string s) {
		button.spriteText.Text = s;
		
        // Scale the font if it's too big
        float buttonWidth = button.width;
		// Same fit rule as the list rows, measured against the button width.
		float textWidth = button.spriteText.GetScreenWidth(s);
        if (textWidth > buttonWidth) {
            button.spriteText.SetCharacterSize(button.spriteText.characterSize * (buttonWidth/textWidth));
        }
	}
	
	private void PopulateStateList() {
		listSelection.GetComponent<UIScrollList>().ClearList(true);
		listSelection.GetComponent<UIScrollList>().ScrollPosition = 0;
		// stateNames follows loc.Keys order, the same order in which rows are added, so a row
		// index is also an index into stateNames.
		stateNames = new string[loc.Keys.Count];
		int i = 0;
		foreach (string state in loc.Keys) {
			stateNames[i++] = state;
			AddSelectionListItem(state);
		}
		// Scrolls to the current state, or to the top when none is chosen.
		int curState = (currentState >= 0) ? currentState : 0;
		listSelection.GetComponent<UIScrollList>().ScrollToItem(curState, 0.0f);
	}
	
	private void PopulateCountyList() {
		listSelection.GetComponent<UIScrollList>().ClearList(true);
		listSelection.GetComponent<UIScrollList>().ScrollPosition = 0;
		int curCounty = (currentCounty >= 0) ? currentCounty : 0;
		
		// With no state chosen the list stays empty and countyNames keeps its previous contents.
		if (currentState >= 0) {
			string state = stateNames[currentState];
			countyNames = new string[loc[state].Keys.Count];
			
			int i = 0;
			foreach (string county in loc[state].Keys) {
				countyNames[i++] = county;
				AddSelectionListItem(county);
			}
			listSelection.GetComponent<UIScrollList>().ScrollToItem(curCounty, 0.0f);
		}
		
	}
	
	public void PopulateCrimeList() {
		listSelection.GetComponent<UIScrollList>().ClearList(true);
		listSelection.GetComponent<UIScrollList>().ScrollPosition = 0;
		foreach (string crime in crimes) {
			AddSelectionListItem(crime);
		}
		int curCrime = (currentCrime >= 0) ? currentCrime : 0;
		listSelection.GetComponent<UIScrollList>().ScrollToItem(curCrime, 0.0f);
	}
	
	/// <summary>
	/// The shared list calls this after OnStateButtonClicked routes it here. A different state
	/// clears the county without restoring saved picks; the same state only closes the panel.
	/// </summary>
	public void OnStateSelected() {
		IUIListObject itm = listSelection.GetComponent<UIScrollList>().SelectedItem;
		int index = itm.Index;
		if (index != currentState) {
			Debug.Log("OnStateSelected: " + index);
			
			// Update the state button
            currentState = index;
            SetButtonText(btnState.GetComponent<UIButton>(), itm.TextObj.Text);
			listSelection.GetComponent<UIScrollList>().ScrollToItem(itm, 0.25f);
			ResetCounty(false);
		}
		pnlSelection.GetComponent<UIPanel>().StartTransition("Dismiss Back");
	}
	
	/// <summary>
	/// Same flow as OnStateSelected, without clearing any other picker.
	/// </summary>
	public void OnCountySelected() {
		IUIListObject itm = listSelection.GetComponent<UIScrollList>().SelectedItem;
		int index = itm.Index;
		if (index != currentCounty) {
			Debug.Log("OnCountySelected: " + index);
			
			// Update the county button
            currentCounty = index;
            SetButtonText(btnCounty.GetComponent<UIButton>(), itm.TextObj.Text);
			listSelection.GetComponent<UIScrollList>().ScrollToItem(itm, 0.25f);
		}
		pnlSelection.GetComponent<UIPanel>().StartTransition("Dismiss Back");
	}
	
	/// <summary>
	/// Same flow for crimes; the row index maps straight into crimes, with 0 being "Any".
	/// </summary>
	public void OnCrimeSelected() {
		IUIListObject itm = listSelection.GetComponent<UIScrollList>().SelectedItem;
		int index = itm.Index;
		if (index != currentCrime) {
			Debug.Log("OnCrimeSelected: " + index);
			
			// Update the crime button
            currentCrime = index;
            SetButtonText(btnCrime.GetComponent<UIButton>(), itm.TextObj.Text);
			listSelection.GetComponent<UIScrollList>().ScrollToItem(itm, 0.25f);
		}
		pnlSelection.GetComponent<UIPanel>().StartTransition("Dismiss Back");
	}
	
	public void OnStateButtonClicked() {
		// The one scroll list serves all three pickers. Its select callback is switched by name
		// before the panel opens, and rows are rebuilt only when the picker type changes.
		listSelection.GetComponent<UIScrollList>().methodToInvokeOnSelect = "OnStateSelected";
        pnlSelection.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		if (currentSelectionType != SelectionType.State) {
			currentSelectionType = SelectionType.State;
			PopulateStateList();
		}
	}
	
	public void OnCountyButtonClicked() {
		listSelection.GetComponent<UIScrollList>().methodToInvokeOnSelect = "OnCountySelected";
        pnlSelection.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		if (currentSelectionType != SelectionType.County) {
			currentSelectionType = SelectionType.County;
			PopulateCountyList();
		}
	}
	
	public void OnCrimeButtonClicked() {
		listSelection.GetComponent<UIScrollList>().methodToInvokeOnSelect = "OnCrimeSelected";
        pnlSelection.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		if (currentSelectionType != SelectionType.Crime) {
			currentSelectionType = SelectionType.Crime;
			PopulateCrimeList();
		}
	}
	
	public void ResetState() {
		// Restores the state saved by the last search. The button shows the saved name, and
		// currentState becomes its position in loc.Keys, staying -1 if that name is no longer in
		// the data.
		string state = StateManager.loadStateString("selected.state", string.Empty);
		
		// See if user has already submitted a search previously
		if (state != string.Empty) {
			currentState = -1;
            SetButtonText(btnState.GetComponent<UIButton>(), state);
            
			int i = 0;
			foreach(string key in loc.Keys) {
				if (key == state) {
					currentState = i;
					Log.d("match state: " + key);
				}
				i++;
			}
			
			btnState.GetComponent<UIButton>().enabled = true;
			
			PopulateStateList();
			
		} else {
			btnState.GetComponent<UIButton>().Text = "Select State";
			btnState.GetComponent<UIButton>().enabled = true;
			// Set default state
			HideCounty();
			currentState = -1;
		}
	}
	/// <summary>
	/// Only the first successful load in Update passes true. OnStateSelected passes false, so the
	/// county button falls back to "Select County".
	/// </summary>
	public void ResetCounty(bool usePrefs) {
		// Cleared first, so a saved county missing from this state's keys leaves no county chosen.
		currentCounty = -1;
		if (currentState >= 0) {
			string state = stateNames[currentState];
			string county = StateManager.loadStateString("selected.county", string.Empty);
			
			// See if user has already submitted a search previously
			if (county != string.Empty && usePrefs) {
                SetButtonText(btnCounty.GetComponent<UIButton>(), county);
                
				// Update index
				if (currentState != -1) {
					int i = 0;
					foreach(string key in loc[state].Keys) {
						if (key == county) {
							currentCounty = i;
							Log.d("match county: " + key);
						}
						i++;
					}
				}
				
				btnCounty.GetComponent<UIButton>().enabled = true;
				PopulateCountyList();
			} else {
				btnCounty.GetComponent<UIButton>().Text = "Select County";
				btnCounty.GetComponent<UIButton>().enabled = true;
			}
		} else {
			HideCounty();
		}
	}
	
	public void ResetCrime() {
        btnCrime.GetComponent<UIButton>().Text = "Select Crime";
		btnCrime.GetComponent<UIButton>().enabled = true;
        // With -1, OnSearchClicked sends an empty crime.
        currentCrime = -1;
	}
	
	/// <summary>
	/// The county is hidden as well, because county rows come from the chosen state.
	/// </summary>
	public void HideState() {
		btnState.GetComponent<UIButton>().Text = string.Empty;
		btnState.GetComponent<UIButton>().enabled = false;
		HideCounty();
	}
	
	public void HideCounty() {
		btnCounty.GetComponent<UIButton>().Text = string.Empty;
		btnCounty.GetComponent<UIButton>().enabled = false;
	}
	
	public void HideCrime() {
		btnCrime.GetComponent<UIButton>().Text = string.Empty;
		btnCrime.GetComponent<UIButton>().enabled = false;
	}


    // Jumps back to main page with favorites
    public void OnFavoritesClicked() {
        // Show the number of favorites
        StateManager.saveState("showFavorites", 1);
        
        // Toggle delete is default to off
        StateManager.saveState("favorites.deleting", 0);

        // Reset the last viewed page
        StateManager.saveState("favorites.lastViewedPage", 0);

        Application.LoadLevel("mainScene");
    }

    // Opens up the settings screen
    public void OnSettingsClicked() {
        Application.LoadLevel("settingsScene");
    }

    // Starts the search on main page
    public void OnSearchClicked() {
        // Unchosen fields are saved as empty strings. A name shorter than two characters is
        // dropped, matching the Search enable rule in Update.
        string state = string.Empty;
        string county = string.Empty;
        string name = string.Empty;
        string crime = string.Empty;


        if (currentState != -1)
            state = stateNames[currentState];

        // A chosen "All" row is saved as the text "All", just as crime row 0 is saved as "Any".
        if (currentCounty != -1)
            county = countyNames[currentCounty];

        if (inpName.GetComponent<UITextField>().Text.Length > 1)
            name = inpName.GetComponent<UITextField>().Text;

        if (currentCrime != -1)
            crime = crimes[currentCrime] as string;

        StateManager.saveState("selected.state", state);
        StateManager.saveState("selected.county", county);
        StateManager.saveState("selected.name", name);
        StateManager.saveState("selected.crime", crime);

        // validSearch 1 also lets the Android Escape key in Update leave this screen on later
        // visits.
        StateManager.saveState("validSearch", 1);
        
        StateManager.saveState("showFavorites", 0);
        StateManager.saveState("favorites.lastViewedPage", -1);
        StateManager.saveState("favorites.deleting", 0);

        // The same four values are logged as a Flurry "search" event.
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict["state"] = state;
        dict["county"] = county;
        dict["name"] = name;
        dict["crime"] = crime;
        FlurryBinding.logEventWithParameters("search", dict, false);

        Application.LoadLevel("mainScene");
    }
    
    /// <summary>
    /// Saved so that Start restores the toggle the next time the screen opens.
    /// </summary>
    public void OnToggleImagesClicked() {
        int imagesOnly = tglImages.StateNum;
        StateManager.saveState("selected.imagesOnly", imagesOnly);
    }

}
