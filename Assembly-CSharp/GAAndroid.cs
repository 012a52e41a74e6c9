/*
 * Forwards analytics calls from static methods to a Java plugin object on Android, and page views,
 * events, social actions and tracker start also to GAWebManager.analytics on every platform. The
 * static constructor fetches the plugin instance only on Android. Each method that reaches _plugin
 * checks the platform first, so on other platforms only the web side runs. Shorter overloads fill
 * in defaults and pass them to one full signature.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public sealed class GAAndroid : MonoBehaviour
{
    private static AndroidJavaClass _pluginClass;
    private static AndroidJavaObject _plugin;
		
	/// <summary>
	/// Runs once, before the first use of the class; off Android _plugin stays null, which is why
	/// every Java call is guarded by a platform check.
	/// </summary>
	static GAAndroid()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		// The using disposes the class handle right after the singleton is fetched, so later calls
		// go only through _plugin.
		using( _pluginClass = new AndroidJavaClass( "com.elsavik.android.analytics.GAPlugin" ) )
        {
	        _plugin = _pluginClass.CallStatic<AndroidJavaObject>( "instance" );
        }
	}
	
	
	public static void SetLogParam( bool debug, bool toast )
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call( "SetLogParam", debug, toast );
	}
	
	
	public static void StartMutualTracker( string id )
	{
		// An empty string stands in for the second tracker id.
		StartMutualTracker( id, string.Empty );
	}
	
	public static void StartMutualTracker( string id, string idAnother )
	{
		Debug.Log("GAWebManager.analytics.trackingCode : "+GAWebManager.analytics.trackingCode);
		// The web tracker code is assigned before AwakeThis and on every platform, ahead of the
		// Android check.
		GAWebManager.analytics.trackingCode = id;
		
		GAWebManager.analytics.AwakeThis();	
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "StartMutualTracker", id, idAnother );
	}
	
	
	public static void SendView( string page )
	{
		// The page name doubles as its title.
		SendView( page , page);
	}
	public static void SendView( string page , string pageTitle)
	{
		
		GAWebManager.analytics.logPageView(page,pageTitle);
		
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call( "SendView", page );
	}
	
	
	public static void SendEvent( string Category, string Action, string Label)
	{
		// Category fills page, title and category, so SendEvent("Shop","Buy","Sword") logs page
		// "Shop", title "Shop", category "Shop", and value 0.
		SendEvent(Category, Category,  Category,  Action,  Label, 0L);
	}
	
	public static void SendEvent( string Category, string Action, string Label, long Valuelong )
	{
		SendEvent(Category, Category,  Category,  Action,  Label, Valuelong);
	}
	
	public static void SendEvent( string page, string Category, string Action, string Label, long Valuelong )
	{
		SendEvent(page, page,  Category,  Action,  Label, Valuelong);
	}
	
	public static void SendEvent( string page , string pageTitle, string Category, string Action, string Label, long? Valuelong )
	{
		// A null value becomes 0, and the cast to int truncates any long outside int range; the
		// Java call below still gets the original nullable value.
		GAWebManager.analytics.logEvent(page,pageTitle,  Category, Action,  Label, (int) Valuelong.GetValueOrDefault());
		
		if( Application.platform != RuntimePlatform.Android )

		{
			return;
		}
		_plugin.Call( "SendEvent", Category, Action, Label, Valuelong );
	}
	

	public static void SendTiming( string Category, long Interval )
	{
		SendTiming( Category, Interval, string.Empty, string.Empty );
	}
	
	/// <summary>
	/// Timing is sent only to the Java plugin, with no web logging.
	/// </summary>
	public static void SendTiming( string Category, long Interval, string Name, string Label )
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call( "SendTiming", Category, Interval, Name, Label );
	}
	
	public static void sendSocial(string Network, string Action, string Target)
	{	
		// The web side uses the three-argument logEvent, with Network, Action and Target in that
		// order.
		GAWebManager.analytics.logEvent( Network,  Action,  Target);
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call( "sendSocial", Network, Action, Target );
		
		
	}
	
	
	
	public static void setDispatchPeriod( int value )
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call( "setDispatchPeriod", value );
	}
	
	
	public static void Dispatch()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		_plugin.Call( "Dispatch" );
	}
	
	
	public static void getVersion()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		
		_plugin.Call( "getVersion" );
	}
	
	#region e-commerce
	
	public static void purchaseCompleted( Dictionary<string, string> Transaction, Dictionary<string, string> Item )
	{
		if( Application.platform != RuntimePlatform.Android )
			return;
		
		// Both dictionaries are serialized to JSON strings with the Prime31 toJson extension
		// before crossing to Java.
		_plugin.Call( "purchaseCompleted", Transaction.toJson(), Item.toJson() );
	}
	
	#endregion
	
	#region EasyTracker Sessions

	public static void onStartSessionPlugin()
    {
        if( Application.platform != RuntimePlatform.Android )
            return;

        _plugin.Call( "EasyTrackerOnStart" );
    }

    public static void onEndSessionPlugin()
    {
        if( Application.platform != RuntimePlatform.Android )
            return;

        _plugin.Call( "EasyTrackerOnStop" );
    }
    
    public static void tracerL( string message )
    {
    	if( Application.platform != RuntimePlatform.Android )
            return;

        _plugin.Call( "tracerL", message );
    }
    
    public static void tracerS( string message )
    {
    	if( Application.platform != RuntimePlatform.Android )
            return;

        _plugin.Call( "tracerS", message );
    }
    
    public static void tracerE( string message )
    {
    	// Delegates, so tracerE and sendException(message) send the same "tracerE" call.
    	sendException(message);
    }
    
    public static void sendException(string message)
    {
        if( Application.platform != RuntimePlatform.Android )
            return;
        // The first argument to the Java "tracerE" is always an empty string.
        _plugin.Call( "tracerE", string.Empty, message );
    }
    
    public static void sendException(string message, bool fatal)
    {
        if( Application.platform != RuntimePlatform.Android )
            return;
        
        // Same Java method as the one-argument form, with the fatal flag added as a third
        // argument.
        _plugin.Call( "tracerE", string.Empty, message, fatal );
    }

    
    #endregion
}
