using System;

/// <summary>
/// The plugin's web side: its own web tracker and the event raised for web callbacks.
/// </summary>
public class GAWebManager
{
	public static Google analytics = new Google();

	public static event Action<string> onSomethingWebEvent;
}
