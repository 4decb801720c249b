/*
 * Static events for bomb blasts, flame-size increases, safe-cell updates and broken bricks. Each
 * has a Raise method that any code can call without holding an instance.
 */
using UnityEngine;

public class EventDelegates : MonoBehaviour
{
	public delegate void OnBombBlast ();
	/// <summary>
	/// Handlers on a static event stay attached until they are removed, even after their object is
	/// destroyed.
	/// </summary>
	public static event OnBombBlast onBombBlast;
	public static void RaiseOnBombBlast ()
	{
		// An event with no subscribers is null, and invoking it would throw, so each Raise method
		// checks first.
		if (onBombBlast != null)
			onBombBlast ();
	}
	
	public delegate void OnFlameSizeIncrease ();
	public static event OnFlameSizeIncrease onFlameSizeIncrease;
	public static void RaiseOnFlameSizeIncrease ()
	{
		if (onFlameSizeIncrease != null)
			onFlameSizeIncrease ();
	}
	
	public delegate void OnUpdateSafeCellOnBombBlast ();
	public static event OnUpdateSafeCellOnBombBlast onUpdateSafeCellOnBombBlast;
	public static void RaiseOnUpdateSafeCellOnBombBlast ()
	{
		if (onUpdateSafeCellOnBombBlast != null)
			onUpdateSafeCellOnBombBlast ();
	}
	
	public delegate void OnBrickBroken ();
	public static event OnBrickBroken onBrickBroken;
	public static void RaiseOnBrickBroken ()
	{
		
		if (onBrickBroken != null)
			onBrickBroken ();
	}
	
	/// <summary>
	/// DynamicWall raises this after emptying its grid cell.
	/// </summary>
	public delegate void OnSafeCellUpdate ();
	public static event OnSafeCellUpdate onSafeCellUpdate;
	public static void RaiseOnSafeCellUpdate ()
	{
		
		if (onSafeCellUpdate != null)
			onSafeCellUpdate ();
	}
}
