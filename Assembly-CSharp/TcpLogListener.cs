/*
 * Connects once in the constructor, waiting a bounded time, then writes each line with a trailing
 * newline as UTF-8 without a byte order mark. Any failure, whether in connecting or in writing,
 * closes the client and nulls the writer, after which Log returns at once.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// Sends each log line over TCP. A failed connection is dropped quietly, later lines are lost.
/// </summary>
public class TcpLogListener : ILogListener
{
    private const int ConnectTimeoutMs = 2000;

    private TcpClient _client;
    private StreamWriter _writer;

    public TcpLogListener(string host, int port)
    {
        try
        {
            _client = new TcpClient();
            var result = _client.BeginConnect(host, port, null, null);
            // WaitOne blocks the constructing thread until the connection completes or the timeout
            // passes; on timeout the client is closed.
            if (!result.AsyncWaitHandle.WaitOne(ConnectTimeoutMs))
            {
                CloseTcpConnection();
                return;
            }
            _client.EndConnect(result);
            _writer = new StreamWriter(_client.GetStream(), new UTF8Encoding(false));
            // Each write is pushed to the stream immediately instead of waiting in the writer's
            // buffer.
            _writer.AutoFlush = true;
        }
        catch (Exception)
        {
            CloseTcpConnection();
        }
    }

    public void Log(string text)
    {
        if (_writer == null)
            return;
        try
        {
            _writer.Write(text + "\n");
        }
        catch (Exception)
        {
            CloseTcpConnection();
        }
    }

    public void CloseTcpConnection()
    {
        if (_client != null)
            _client.Close();
        _client = null;
        _writer = null;
    }
}
