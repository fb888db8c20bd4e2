using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Forward-only scan over '&lt;' and '&gt;' pairs. Attributes are skipped, not parsed.
/// </summary>
public class TinyXmlReader 
{
	public bool isOpeningTag = false;
	public string tagName = string.Empty;
	public string content = string.Empty;
	public Dictionary<string, string> dict = new Dictionary<string, string>(); 
	
	private string xmlString = string.Empty;
	private int idx = 0;
	
	public TinyXmlReader(string newXmlString)
	{
		xmlString = newXmlString;
	}
	
	private int IndexOf( char _c, int _i )
	{
		for( int i = _i; i < xmlString.Length; ++i ){
			if( xmlString[i] == _c ){
				return i;
			}
		}
		
		return -1;
	}
	
	public bool Read()
	{
		// Find opening tag
		if( idx > -1 ){
			idx = xmlString.IndexOf( "<", idx );
		}
		
		// There are no more tags
		if( idx == -1 ){
			return false;
		}
		
		++idx;
		
		// Get the closing tag
		int endidx = IndexOf( '>', idx );
		
		// Are there attributes?
		int attridx = IndexOf( ' ', idx );
		if( attridx == -1 || endidx < attridx ){
			attridx = endidx;
		}
		
		// The tag wasn't closed, so this is the end
		if( endidx == -1 ){
			return false;
		}
		
		// Find the tag name
		tagName = xmlString.Substring( idx, attridx-idx );
		// idx rests on '>' so the next search begins after this tag.
		idx = endidx;
		
		// Check if this is an opening tag
		if( tagName.StartsWith( "/" ) ){
			isOpeningTag = false;
			tagName = tagName.Remove( 0, 1 );
		}
		else{
			isOpeningTag = true;
		}
		
		// Check for content
		if( isOpeningTag ){
			int contentidx = xmlString.IndexOf( "<", idx );
			
			if( contentidx == -1 ){
				return false;
			}
			
			// Text between this tag and the next '<', trimmed. For "<state> A <county>" the
			// content is "A".
			content = xmlString.Substring( idx+1, contentidx-idx-1 );
			content = content.Trim();
		}
		
		return true;
	}
	
	public bool Read( string endingTag )
	{
		bool b = Read();
		
		// Returns false on reaching the given closing tag.
		if( tagName == endingTag && isOpeningTag == false ){
			b = false;
		}
		
		return b;
	}
	
	/// <summary>
	/// Keys are closing-tag names and values are the latest opening tag's content. A repeated name
	/// makes Add throw.
	/// </summary>
	public void ReadFull()
	{
		while( Read() ){
			if( !isOpeningTag ){
				dict.Add( tagName, content);
			}
		}
	}
}
