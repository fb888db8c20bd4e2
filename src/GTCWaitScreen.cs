using UnityEngine;

/// <summary>
/// Shown while it is the other player's turn, with the round and both scores.
/// </summary>
public class GTCWaitScreen : MonoBehaviour
{
	public SpriteText txtScores;
	public GameObject waitPanel;
	
	public void Show( GTCMatchData md )
	{
		UIPanel panel = waitPanel.GetComponent<UIPanel>();
		panel.StartTransition( "Bring In Forward" );
		txtScores.Text = "Round " + md.roundId + "\nYou: " + md.playerScores[0] + "\nOpponent: " + md.playerScores[1];
	}
	
	public void Hide()
	{
		UIPanel panel = waitPanel.GetComponent<UIPanel>();
		panel.StartTransition( "Dismiss Back" );
	}
}
