using UnityEngine;

/// <summary>
/// Hooks for analytics request logging: start, success and failure with an error text.
/// </summary>
internal interface IGALogger
{
    void log(string data);
    void logStartRequest(string url);
    void logSuccessfulRequest(string url);
    void logFailedRequest(string url, string error);
}
