using UnityEngine;

/// A logger interface that can be attached to all the operations executed by the client.
/// Very useful for debugging pourposes.
/// <summary>
/// Hooks for analytics request logging: start, success and failure with an error text.
/// </summary>
internal interface IGALogger
{
	void log(string data);

	/// <summary>
	/// Request hooks take the request URL; only the failure hook also gets error text.
	/// </summary>
	void logStartRequest(string url);
	void logSuccessfulRequest(string url);
	void logFailedRequest(string url, string error);
}
