/*
 * Debug logging settings serialized to XML; the two flags are integers checked against 0 and 1.
 */
using System.Xml.Serialization;

public class ConfigurationInfo
{
    public int DebuggingIsEnableScreen;
    public int DebuggingIsEnableTcp;
    public string DebuggingTcpHost;
    public int DebuggingTcpPort;
}
