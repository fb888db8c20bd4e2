using UnityEngine;

/// <summary>
/// The GTC game view: shows a round with the answers already guessed wrong disabled, and reports the
/// answer picked to the scene's MultiplayerController.
/// </summary>
public class GTCController : MonoBehaviour
{
	public MultiplayerController multiplayerController;
	public SpriteText txtRound;
	public UIButton[] btnAnswers;
	// The round's right answer, set by the scene.
	public int correctAnswer;
	
	public void Initialize( GTCMatchData md )
	{
		gameObject.SetActiveRecursively( true );
		txtRound.Text = "Round " + md.roundId;
		
		for( int i = 0; i < btnAnswers.Length; i++ ){
			btnAnswers[i].SetControlState( md.wrongAnswers.Contains( i ) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL );
		}
	}
	
	public void Close()
	{
		gameObject.SetActiveRecursively( false );
	}
	
	public void OnAnswer0() { PickAnswer( 0 ); }
	public void OnAnswer1() { PickAnswer( 1 ); }
	public void OnAnswer2() { PickAnswer( 2 ); }
	public void OnAnswer3() { PickAnswer( 3 ); }
	
	private void PickAnswer( int answer )
	{
		if( answer == correctAnswer ){
			multiplayerController.OnCorrectAnswer();
		}
		else{
			multiplayerController.OnWrongAnswer( answer );
		}
	}
}
