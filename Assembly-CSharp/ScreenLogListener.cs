/*
 * Buffers log lines in a queue capped at a fixed count, dropping the oldest, and joins them with
 * newlines for on-screen display.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps the last lines for the on-screen log.
/// </summary>
public class ScreenLogListener : ILogListener
{
    private readonly int _maxLines;
    private readonly Queue<string> _lines = new Queue<string>();

    public ScreenLogListener(int maxLines)
    {
        _maxLines = maxLines;
    }

    public void Log(string text)
    {
        _lines.Enqueue(text);
        // Trimming runs after every enqueue, so with a cap of zero nothing is kept.
        while (_lines.Count > _maxLines)
            _lines.Dequeue();
    }

    public string GetString()
    {
        return string.Join("\n", _lines.ToArray());
    }
}
