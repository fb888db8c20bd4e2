using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads the state/county list, lets the user pick one of each, and saves both picks as strings
/// under settings.userState and settings.userCounty.
/// </summary>
public class SettingsMenu : MonoBehaviour
{
	public GameObject btnPush;
	public UIButton btnDone;
	public GameObject listSelection;
	public GameObject btnState;
	public GameObject btnCounty;
	public GameObject txtError;
	public GameObject pnlSelection;
	public GameObject imgLoading;
	public GameObject listItemPrefab;

	private bool loading = false;
	private WWW locations = null;
	/// <summary>
	/// Maps state name to county name to an ArrayList that stays empty; only the keys are used.
	/// List indices follow the enumeration order of these keys.
	/// </summary>
	private Dictionary<string, Dictionary<string, ArrayList>> loc = null;
	private string[] stateNames;
	private string[] countyNames;

	/// <summary>
	/// -1 means nothing is selected; otherwise the value indexes stateNames or countyNames.
	/// </summary>
	private int currentState = -1;
	private int currentCounty = -1;

	public enum SelectionType { None = 0, State = 1, County = 2 }
	private SelectionType currentSelectionType = SelectionType.None;

	void Start()
	{
		int push = StateManager.loadStateInt ("settings.push", 0);

		btnPush.GetComponent<UIStateToggleBtn> ().SetState (push);
		
		txtError.renderer.enabled = false;
		
		loading = true;
		// Update polls this request every frame while loading is true.
		locations = new WWW ("http://locations.example/justice/locations.php");
	
		// Both buttons stay blank and disabled until the list arrives and ResetState runs.
		HideState ();
	}

	UIListItem lou = null;

	void Update()
	{
		if( Application.platform == RuntimePlatform.Android && Input.GetKeyDown( KeyCode.Escape )){
			Application.LoadLevel("searchScene");
		}
		
		if (loading) {
			LoadIconManager.Show();
		} 
		else {
			LoadIconManager.Hide();
		}

		string curState = string.Empty;
		string curCounty = string.Empty;
		
		// Finished downloading
		if (loading && locations.isDone) {			
			// Each opening state tag starts a new state, and later county tags attach to the most
			// recent one. A county before any state looks up the empty key and throws, and a
			// repeated name makes Add throw.
			TinyXmlReader xml = new TinyXmlReader(locations.text);		
			loc = new Dictionary<string, Dictionary<string, ArrayList>>();
			
			// Process the XML into a dictionary of dictionaries
			while (xml.Read()){
				if (xml.isOpeningTag){
					if (xml.tagName == "state"){
						loc.Add( curState=xml.content.Trim(), new Dictionary<string, ArrayList>() );
					}
					else if (xml.tagName == "county"){
						loc[curState].Add( xml.content.Trim(), new ArrayList() );
					}
				}
			}
		
			// If nothing was parsed, we downloaded blank locations, so download again
			if (loc.Keys.Count == 0) {
				// A failed or empty result starts a new request. loading stays true, so the
				// spinner keeps showing and polling continues.
				Log.d ("Location download failed: " + locations.error);
				locations = new WWW ("http://locations.example/justice/locations.php");
			} 
			else {
				// Download complete
				loading = false;
				
				// ResetState reads loc, so it must run only after a successful parse.
				ResetState ();
			}
		}
		
		// Get the saved user state/county
		curState = StateManager.loadStateString ("settings.userState", string.Empty);
		// Read every frame, so the Done button and error text follow a saved selection straight
		// away.
		curCounty = StateManager.loadStateString ("settings.userCounty", string.Empty);

		// If nothing is loaded, there isn't a state/county combo set yet, so show the error and hide the done button
		if (curState == string.Empty || curCounty == string.Empty) {
			txtError.renderer.enabled = true;
			btnDone.gameObject.SetActiveRecursively (false);
		} else {
			txtError.renderer.enabled = false;
			btnDone.gameObject.SetActiveRecursively (true);
		}
	}

	// Add a state/county item to the selection list
	private void AddSelectionListItem( string s )
	{
		GameObject obj = Instantiate( listItemPrefab ) as GameObject;
		listSelection.GetComponent<UIScrollList>().AddItem( obj );
		SpriteText text = obj.GetComponent<UIListItem>().TextObj;
		text.Text = s;
	
		float listWidth = listSelection.GetComponent<UIScrollList>().viewableArea.x;
		float itemWidth = text.GetScreenWidth( s );

		// Shrink the text if it's too long
		if( itemWidth > listWidth ){
			// Scales the text to fit. With a list 300 wide and text 400 wide, the size is
			// multiplied by 0.75.
			text.SetCharacterSize( text.characterSize * ( listWidth/itemWidth ) );
		}
	}
	
	// Changes the text of the given button
	private void SetButtonText( UIButton button, string s )
	{
		button.spriteText.Text = s;
		float buttonWidth = button.width;
		float textWidth = button.spriteText.GetScreenWidth( s );
		
		// Shrink the text if it's too long
		if( textWidth > buttonWidth ){
			button.spriteText.SetCharacterSize( button.spriteText.characterSize * ( buttonWidth/textWidth ) );
		}
	}

	// Replaces the items in the selection list with state names
	private void PopulateStateList()
	{
		listSelection.GetComponent<UIScrollList>().ClearList(true);
		listSelection.GetComponent<UIScrollList>().ScrollPosition = 0;

		// Filled in the same order as the list items, so an item's Index maps straight into
		// stateNames.
		stateNames = new string[loc.Keys.Count];
		int i = 0;
		foreach( string s in loc.Keys ){
			stateNames[i++] = s;
			AddSelectionListItem( s );
		}
	
		// Scroll to cached index
		int bookmark = (currentState >= 0) ? currentState : 0;
		listSelection.GetComponent<UIScrollList>().ScrollToItem( bookmark, 0 );
	}

	// Replaces the items in the selection list with the state's county names
	private void PopulateCountyList()
	{
		listSelection.GetComponent<UIScrollList>().ClearList( true );
		listSelection.GetComponent<UIScrollList>().ScrollPosition = 0;

		// Scroll to cached index
		int bookmark = (currentCounty >= 0) ? currentCounty : 0;

		// Check if a state has been selected
		if( currentState >= 0 ){
			// Get the state the was selected in the state selection list
			string state = stateNames[currentState];

			// Populate the selection list with the county names
			countyNames = new string[loc[state].Keys.Count];
			int i = 0;
			foreach( string s in loc[state].Keys ){
				countyNames[i++] = s;
				AddSelectionListItem( s );
			}
		
			listSelection.GetComponent<UIScrollList>().ScrollToItem( bookmark, 0 );
		}
	}

	public void OnStateSelected()
	{
		IUIListObject selected = listSelection.GetComponent<UIScrollList>().SelectedItem;
		
		// Check if a different state was selected
		int newState = selected.Index;
		if( newState != currentState ){
			Debug.Log ("OnStateSelected: " + newState);
			currentState = newState;

			SetButtonText( btnState.GetComponent<UIButton>(), selected.TextObj.Text );
			listSelection.GetComponent<UIScrollList>().ScrollToItem( selected, 0.25f );
			
			StateManager.saveState( "settings.userState", selected.TextObj.Text );
			
			// A new state clears the saved county, so Done stays hidden until a county is picked
			// again.
			ResetCounty();
		}
		
		// Return to the previous panel (dismiss back)
		pnlSelection.GetComponent<UIPanel>().StartTransition( "Dismiss Back" );
	}
	
	public void OnCountySelected()
	{
		IUIListObject selected = listSelection.GetComponent<UIScrollList>().SelectedItem;
		
		// Check if a different county was selected
		int newCounty = selected.Index;
		if( newCounty != currentCounty ){
			Debug.Log ("OnCountySelected: " + newCounty);
			currentCounty = newCounty;

			SetButtonText( btnCounty.GetComponent<UIButton>(), selected.TextObj.Text );
			listSelection.GetComponent<UIScrollList>().ScrollToItem( selected, 0.25f );
			
			StateManager.saveState( "settings.userCounty", selected.TextObj.Text );
		}
		
		// Return to the previous panel (dismiss back)
		pnlSelection.GetComponent<UIPanel>().StartTransition( "Dismiss Back" );
	}
	
	public void OnStateButtonClicked()
	{
		// The one list serves both modes; the callback is chosen by method name.
		listSelection.GetComponent<UIScrollList>().methodToInvokeOnSelect = "OnStateSelected";
		pnlSelection.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		
		// The list is rebuilt only when switching mode, and reopening the same mode keeps the
		// items already shown.
		if( currentSelectionType != SelectionType.State ){
			currentSelectionType = SelectionType.State;
			PopulateStateList();
		}
	}
	
	public void OnCountyButtonClicked()
	{
		listSelection.GetComponent<UIScrollList>().methodToInvokeOnSelect = "OnCountySelected";
		pnlSelection.GetComponent<UIPanel>().StartTransition("Bring In Forward");
		
		if( currentSelectionType != SelectionType.County ){
			currentSelectionType = SelectionType.County;
			PopulateCountyList();
		}
	}
	
	public void ResetState()
	{
		// Check if a state/county has been saved
		string state = StateManager.loadStateString( "settings.userState", string.Empty );
		string county = StateManager.loadStateString( "settings.userCounty", string.Empty );
		
		if( state != string.Empty && county != string.Empty ){
			// Set selection the button text to the saved state/county
			currentState = -1;
			SetButtonText( btnState.GetComponent<UIButton>(), state );
			SetButtonText( btnCounty.GetComponent<UIButton>(), county );

			// Select the state/county in the selection list
			int index = 0;
			foreach( string s in loc.Keys ){
				if( s == state ){
					currentState = index;
					Debug.Log( "match state: " + s );
				}
				++index;
			}
			
			// Load the county names for the saved state and see if one matches the saved county
			if( currentState != -1 ){
				index = 0;
				foreach( string c in loc[state].Keys ){
					if( c == county ){
						currentCounty = index;
						Debug.Log( "match county: " + c );
					}
					++index;
				}
			}

			btnState.GetComponent<UIButton>().enabled = true;
			btnCounty.GetComponent<UIButton>().enabled = true;
			
			// Set state selection list items
			PopulateStateList();
		}
		else{
			// With no saved pair, only the state button is usable.
			btnState.GetComponent<UIButton>().Text = "Select State";
			btnState.GetComponent<UIButton>().enabled = true;
			HideCounty();

			currentState = -1;
		}
	}
	
	public void ResetCounty()
	{
		btnCounty.GetComponent<UIButton>().Text = "Select County";
		btnCounty.GetComponent<UIButton>().enabled = true;
		// Clears the stored county as well as the button.
		StateManager.saveState( "settings.userCounty", string.Empty );

		currentCounty = -1;
	}

	public void HideState()
	{
		btnState.GetComponent<UIButton>().Text = string.Empty;
		btnState.GetComponent<UIButton>().enabled = false;
		
		HideCounty();
	}

	public void HideCounty()
	{
		btnCounty.GetComponent<UIButton>().Text = string.Empty;
		btnCounty.GetComponent<UIButton>().enabled = false;
	}

	public void OnPushClicked()
	{
		int state = btnPush.GetComponent<UIStateToggleBtn>().StateNum;
		StateManager.saveState( "settings.push", state );

		PushManager.CheckPush ();
	}
	
	public void OnDoneClicked()
	{
		string state = StateManager.loadStateString( "settings.userState", string.Empty );
		string county = StateManager.loadStateString( "settings.userCounty", string.Empty );
		
		if( state != string.Empty && county != string.Empty ){
			// Done acts only when both values are saved, the same rule Update uses to show the
			// button.
			LocationManager.Reset();
			Application.LoadLevel( "searchScene" );
		}
	}
}
