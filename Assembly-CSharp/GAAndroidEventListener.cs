using UnityEngine;


public class GAAndroidEventListener : MonoBehaviour
{
	#if UNITY_ANDROID
	void OnEnable()
	{
		// Listen to all events for illustration purposes
		GAAndroidManager.getVersionEvent += getVersionEvent;
		GAAndroidManager.onSomethingEvent += onSomethingEvent;
		GAWebManager.onSomethingWebEvent += onSomethingWebEvent;
	}
	
	
	void OnDisable()
	{
		// Remove all event handlers
		GAAndroidManager.getVersionEvent -= getVersionEvent;
		GAAndroidManager.onSomethingEvent -= onSomethingEvent;
		GAWebManager.onSomethingWebEvent -= onSomethingWebEvent;
	}
	
	
	void getVersionEvent( string someEvent )
	{
		Debug.Log( "getVersionEvent: " + someEvent );
	}
	
	void onSomethingEvent(string someEvent)
	{
		Debug.Log("onSomethingEvent: " + someEvent);
	}
	
	void onSomethingWebEvent(string someEvent)
	{
		Debug.Log("onSomethingWebEvent: " + someEvent);
	}
	#endif
}
