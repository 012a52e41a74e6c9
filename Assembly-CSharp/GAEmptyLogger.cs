/// <summary>
/// No-op logger: every call discards its input.
/// No-op IGALogger: every call is accepted and discarded.
/// </summary>
public class GAEmptyLogger : IGALogger
{
	public void log(string data)
	{
		
	}

	public void logStartRequest(string url)
	{	
	}

	public void logSuccessfulRequest(string url)
	{
	}

	public void logFailedRequest(string url, string error)
	{
	}
}
