/*
 * Relays string results passed to onSomething and getVersion into the matching static events,
 * skipping the raise when nobody subscribed; the static constructor registers the type with
 * AbstractManager.
 */
using UnityEngine;
using System;
using Prime31;


public class GAAndroidManager : AbstractManager
{
	
	static GAAndroidManager()
	{
		AbstractManager.initialize( typeof( GAAndroidManager ) );
	}
	
	
	public static event Action<string> getVersionEvent;
	
	public static event Action<string> onSomethingEvent;
	
	
	
	public void onSomething( string result )
	{
		if( onSomethingEvent != null )
			onSomethingEvent( result );
	}
	
	public void getVersion( string result )
	{
		if( getVersionEvent != null )
			getVersionEvent( result );
	}

}
