using System;

/// <summary>
/// onClickEvent tells the listeners of a menu button press; it is called with false when the menu
/// hands over to an overlay (more games shows or hides). It starts as a no-op so it can be called
/// with no listener.
/// </summary>
public class ButtonController
{
	public static Action<bool> onClickEvent = (a) => { };
}
