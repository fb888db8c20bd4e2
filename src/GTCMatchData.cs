using System;
using System.Collections.Generic;

/// <summary>
/// One GTC match: both players and their scores, the round, whose turn it is and the answers guessed
/// wrong this round. Player 0 is the one on this device.
/// </summary>
public class GTCMatchData
{
	public string[] playerIds = new string[2];
	public int[] playerScores = new int[2];
	public int roundId;
	public int whosTurn;
	public List<int> wrongAnswers = new List<int>();
	// Set by Load.
	public bool ourTurn;
	
	// Wrong guesses so far this round.
	public int guesses
	{
		get { return wrongAnswers.Count; }
	}
	
	/// <summary>
	/// The match as one string: its fields joined by '|', the wrong answers by ','.
	/// </summary>
	public string Generate()
	{
		return string.Join( "|", playerIds[0], playerIds[1], playerScores[0], playerScores[1], roundId, whosTurn, string.Join( ",", wrongAnswers ) );
	}
	
	public void Load( string data )
	{
		string[] fields = data.Split( '|' );
		playerIds[0] = fields[0];
		playerIds[1] = fields[1];
		playerScores[0] = int.Parse( fields[2] );
		playerScores[1] = int.Parse( fields[3] );
		roundId = int.Parse( fields[4] );
		whosTurn = int.Parse( fields[5] );
		
		wrongAnswers.Clear();
		foreach( string answer in fields[6].Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries ) ){
			wrongAnswers.Add( int.Parse( answer ) );
		}
		
		ourTurn = (whosTurn == 0);
	}
	
	public void AddLocalScore( int score )
	{
		playerScores[0] += score;
	}
	
	public void NextRound()
	{
		roundId++;
		wrongAnswers.Clear();
	}
	
	public void NextTurn()
	{
		whosTurn = 1 - whosTurn;
	}
	
	public void AddWrongGuess( int answer )
	{
		wrongAnswers.Add( answer );
	}
}
