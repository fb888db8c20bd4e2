/*
 * Unit tests call script classes directly. MessageBox is checked by setting Engine's click and
 * screen height before one Draw. RC4, TinyXmlReader and GTCMatchData are checked by round trips
 * and by parsing. The assembly attribute below makes all tests in the assembly run one at a time,
 * since they share static and environment state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class ScriptTests
{
	/// <summary>
	/// Each call sets the click for one frame and draws once, so the result shows only that click.
	/// </summary>
	static int Click( MessageBox box, float x, float y )
	{
		Engine.screenHeight = 960;
		Engine.click = new Vector2( x, y );
		return box.Draw( new GUIStyle() );
	}

	[Fact]
	public void MessageBoxReturnsTheButtonClickedInThatFrameOnly()
	{
		// 400x200 at the origin on a 960 px screen: buttons 80 high at y 100, B1 from x 40, B2 from x 205.
		MessageBox two = new MessageBox( new Rect( 0, 0, 400, 200 ), "Delete?", "Yes", "No" );
		Assert.Equal( MessageBox.B1, Click( two, 50, 110 ) );
		Assert.Equal( MessageBox.B2, Click( two, 250, 110 ) );
		// x 200 lies between B1 and the start of B2 at 205, so it hits neither button.
		Assert.Equal( MessageBox.NONE, Click( two, 200, 110 ) );
		// y 90 lies above the buttons, which start at 100.
		Assert.Equal( MessageBox.NONE, Click( two, 50, 90 ) );

		// One centred button, half as wide: from x 120 to 280.
		MessageBox one = new MessageBox( new Rect( 0, 0, 400, 200 ), "Done", "OK", null );
		Assert.Equal( MessageBox.B1, Click( one, 130, 110 ) );
		Assert.Equal( MessageBox.NONE, Click( one, 50, 110 ) );
	}

	[Fact]
	public void RC4TurnsBytesIntoCipherAndBack()
	{
		byte[] cipher = new RC4( RC4.DEFAULT_KEY ).crypt( RC4.ToASCII( "arrest records" ) );
		Assert.NotEqual( "arrest records", RC4.FromASCII( cipher ) );
		Assert.Equal( cipher, RC4.FromHex( RC4.ToHex( cipher ) ) );
		// RC4 applies the same keystream XOR both ways, so a fresh instance with the same key
		// decrypts.
		Assert.Equal( "arrest records", RC4.FromASCII( new RC4( RC4.DEFAULT_KEY ).crypt( cipher ) ) );
		Assert.NotEqual( cipher, new RC4( 7 ).crypt( RC4.ToASCII( "arrest records" ) ) );
		// Start 2, length 4 of "arrest" gives "rest".
		Assert.Equal( "rest", RC4.FromASCII( RC4.ToASCII( "arrest" ), 2, 4 ) );
		// The hex is read without regard to case, and the unpaired trailing "b" is dropped.
		Assert.Equal( new byte[] { 0x3F, 0xA0 }, RC4.FromHex( "3fA0b" ) );
	}

	[Fact]
	public void TinyXmlReaderWalksTagsAndStopsAtTheClosingTagAsked()
	{
		TinyXmlReader reader = new TinyXmlReader( "<state> Ohio <county>Summit</county></state><crime a=\"1\">DUI</crime>" );
		List<string> seen = new List<string>();
		while( reader.Read( "state" ) ) seen.Add( (reader.isOpeningTag ? "" : "/") + reader.tagName + " " + reader.content );
		Assert.Equal( new[] { "state Ohio", "county Summit", "/county Summit" }, seen );
		// Reading goes on after </state>, and the attribute on crime does not change its tagName.
		Assert.True( reader.Read() );
		Assert.Equal( "crime", reader.tagName );
		Assert.Equal( "DUI", reader.content );

		TinyXmlReader full = new TinyXmlReader( "<a>1</a><b> 2 </b>" );
		full.ReadFull();
		// ReadFull puts each tag's trimmed content in dict by tag name.
		Assert.Equal( new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }, full.dict );
	}

	[Fact]
	public void GTCMatchDataKeepsTheMatchThroughItsStringAndCountsGuessesPerRound()
	{
		GTCMatchData md = new GTCMatchData();
		md.playerIds[0] = "me";
		md.playerIds[1] = "them";
		md.roundId = 3;
		md.AddLocalScore( 750 );
		md.AddWrongGuess( 1 );
		md.AddWrongGuess( 3 );
		md.NextTurn();

		GTCMatchData loaded = new GTCMatchData();
		loaded.Load( md.Generate() );
		// Generate after Load gives the same string, so the format keeps every field.
		Assert.Equal( md.Generate(), loaded.Generate() );
		Assert.Equal( new[] { 750, 0 }, loaded.playerScores );
		// The two wrong guesses count as 2 for round 3, and the NextTurn call hands the turn away.
		Assert.Equal( 2, loaded.guesses );
		Assert.False( loaded.ourTurn );

		loaded.NextRound();
		loaded.NextTurn();
		loaded.Load( loaded.Generate() );
		// NextRound moves roundId from 3 to 4 and starts the guess count over at 0.
		Assert.Equal( 0, loaded.guesses );
		Assert.Equal( 4, loaded.roundId );
		Assert.True( loaded.ourTurn );
	}
}
