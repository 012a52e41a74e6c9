/// <summary>
/// Receives every line written through Logger.
/// </summary>
public interface ILogListener
{
    void Log(string text);
}
