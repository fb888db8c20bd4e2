/*
 * Popup panel that slides in with a message and slides back out on OK.
 */
using UnityEngine;

// A generic popup
public class MultiplayerResultPrompt : MonoBehaviour {

	public SpriteText txtName;
	public GameObject promptPanel;
	
	private bool isVisible = false;
	
	void Start() {
		Hide();
	}
	
	public void Show(string text)
	{
		// While the popup is already shown, a repeat Show keeps the old text and skips the
		// transition.
		if (!isVisible) {
            UIPanel panel = promptPanel.GetComponent<UIPanel>();
            panel.StartTransition("Bring In Forward");
			txtName.Text = text;
		}
		isVisible = true;
	}
	
	public void Hide()
	{
        UIPanel panel = promptPanel.GetComponent<UIPanel>();
        panel.StartTransition("Dismiss Back");
		isVisible = false;
	}
	
	public void OnOKClicked()
	{
		if (isVisible)
			Hide();
	}
}
