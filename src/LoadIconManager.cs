using UnityEngine;

/// <summary>
/// Sits on each loading icon. The icon woken last is the one that Show and Hide turn on and off.
/// </summary>
public class LoadIconManager : MonoBehaviour
{
	private static LoadIconManager current = null;
	
	void Awake()
	{
		current = this;
	}
	
	public static void Show()
	{
		SetVisible( true );
	}
	
	public static void Hide()
	{
		SetVisible( false );
	}
	
	private static void SetVisible( bool visible )
	{
		// The current icon is gone once its level is unloaded.
		if( current != null ){
			current.renderer.enabled = visible;
		}
	}
}
