using System;
using System.IO;
using Xunit;

public class GAAndroidTests
{
    [Fact]
    public void SendViewReachesTheWebTracker()
    {
        var output = new StringWriter();
        var previous = Console.Out;
        Console.SetOut(output);
        try
        {
            GAAndroid.SendView("Menu");
        }
        finally
        {
            Console.SetOut(previous);
        }
        Assert.Contains("t=pageview&dp=Menu&dt=Menu", output.ToString());
    }
}
