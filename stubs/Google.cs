// Stand-in for the web analytics tracker (not the real tracker): each call builds its hit from its arguments
// and the tracking code and logs it as "GA hit: ..."; no server is reached.
using UnityEngine;

public class Google
{
    public static Google analytics = new Google();

    public string trackingCode;
    public string domain;

    public void AwakeThis()
    {
        Send("t=start");
    }

    public void logPageView(string page, string title)
    {
        Send(string.Format("t=pageview&dp={0}&dt={1}", page, title));
    }

    public void logEvent(string page, string title, string category, string action, string label, int value)
    {
        Send(string.Format("t=event&dp={0}&dt={1}&ec={2}&ea={3}&el={4}&ev={5}", page, title, category, action, label, value));
    }

    public void logEvent(string category, string action, string label)
    {
        Send(string.Format("t=event&ec={0}&ea={1}&el={2}", category, action, label));
    }

    private void Send(string hit)
    {
        Debug.Log(string.Format("GA hit: tid={0}&dh={1}&{2}", trackingCode, domain, hit));
    }
}
