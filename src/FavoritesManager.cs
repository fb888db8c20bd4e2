using System;
using System.Collections.Generic;

/// <summary>
/// The user's saved favourites, read once from the "favorites" value, one entry per '|'.
/// </summary>
public class FavoritesManager
{
	public static FavoritesManager instance = new FavoritesManager();
	
	public bool isReady = false;
	public List<string> favorites = new List<string>();
	
	public void LoadFavorites()
	{
		string saved = StateManager.loadStateString( "favorites", string.Empty );
		favorites = new List<string>( saved.Split( new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries ) );
		isReady = true;
	}
}
