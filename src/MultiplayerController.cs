/*
 * Runs a two-player turn-based match held in one shared match-data object. Answer callbacks update
 * score, round and turn, then regenerate the data and reload it through ProcessMatchData. That
 * method shows the question view on our turn and the wait screen otherwise.
 */
using UnityEngine;

public class MultiplayerController: MonoBehaviour {
	public GTCController gtcController;
	public GTCWaitScreen gtcWaitScreen;
	public MultiplayerResultPrompt resultPrompt;
	
	private int mode = -1; //-1 = none ; 0 = gtc
	
	// GTC
	private GTCMatchData gtcMatchData = new GTCMatchData();
	
	void Start() {
		
		mode = StateManager.loadStateInt("mp.mode", 0);
		
		switch (mode) {
			case 0: // GTC
			InitGTC();
			break;
		}
		
        
	}
	
	void Update() {

	}
	
	// ------------ GTC ---------------
	private void InitGTC() {
		// Builds a fresh match, with both scores 0, round 1 and player 0 to move, and loads it
		// through the same string path as any later update.
		GTCMatchData md = new GTCMatchData ();
		md.playerIds[0] = "test player id 1";
		md.playerScores[0] = 0;
		md.playerIds[1] = "test player id 2";
		md.playerScores[1] = 0;
		md.roundId = 1;
		md.whosTurn = 0;
		ProcessMatchData (md.Generate ());
	}
	
	public void OnCorrectAnswer() {
		Debug.Log("MultiplayerController: OnCorrectAnswer");
		
		switch (mode) {
			case 0: // GTC
			gtcController.Close ();
			resultPrompt.gameObject.SetActiveRecursively(true);
			resultPrompt.Show ("Correct!\nNice move! Now it's your opponent's turn. Check back soon to see when it's your move again!");
			break;
		}
		
		// Score drops by 250 per recorded guess: 0 guesses gives 1000, 2 guesses give 500. It is
		// added before the round and turn advance.
		gtcMatchData.AddLocalScore (1000 - gtcMatchData.guesses * 250);
		gtcMatchData.NextRound ();
		gtcMatchData.NextTurn ();
		
		UpdateMatchData ();
	}
	
	public void OnWrongAnswer(int answer) {
		Debug.Log("MultiplayerController: OnWrongAnswer");
		
		switch (mode) {
			case 0: // GTC
			gtcController.Close ();
			resultPrompt.gameObject.SetActiveRecursively(true);
			resultPrompt.Show ("Incorrect!\nNow it's your opponent's turn. Check back soon to see when it's your move again!");
			break;
		}
		
		gtcMatchData.AddWrongGuess(answer);
		gtcMatchData.NextTurn ();
		
		UpdateMatchData ();
	}
	
	private void UpdateMatchData() {
		
		
		string data = gtcMatchData.Generate ();
		
		ProcessMatchData(data);
		
	}
	
	public void ProcessMatchData(string data) {
		gtcMatchData.Load (data);
		
		if (gtcMatchData.ourTurn) {
			gtcWaitScreen.Hide();
			gtcController.Initialize(gtcMatchData);
		} else {
			gtcWaitScreen.Show(gtcMatchData);
		}
	}
	
	/// <summary>
	/// Plays the opponent's move locally by recording wrong guess 3 and passing the turn back.
	/// </summary>
	public void OnSimulateOpponent() {
		gtcMatchData.AddWrongGuess(3);
		gtcMatchData.NextTurn ();
		ProcessMatchData(gtcMatchData.Generate ());
	}
}
