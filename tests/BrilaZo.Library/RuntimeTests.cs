using System.Diagnostics;
using System.IO;
using Xunit;

public class RuntimeTests
{
    [Fact]
    public void DynamicTypeHostCallsNativeFunction()
    {
        var host = new DynamicTypeHost("libc");
        host.DefinePInvokeMethod("getpid", typeof(int), new System.Type[0]);
        host.FinalizeType();
        Assert.Equal(Process.GetCurrentProcess().Id, host.Invoke("getpid", new object[0]));
    }

    [Fact]
    public void TraceWritesAtSwitchLevelWithTimestamp()
    {
        TraceSetup.Initialize();
        TraceController.GetTraceSwitch().Level = TraceLevel.Warning;
        var text = new StringWriter();
        var listener = new TimestampedTraceListener(text);
        Trace.Listeners.Add(listener);
        try
        {
            TraceController.WriteTrace(TraceLevel.Error, "disk on fire");
            TraceController.WriteTrace(TraceLevel.Verbose, "all is well");
            AssertHelper.Assert(true);
            AssertHelper.Assert(false);
        }
        finally
        {
            Trace.Listeners.Remove(listener);
            TraceController.SetTraceSwitch(null);
        }
        string[] lines = text.ToString().TrimEnd().Split('\n');
        Assert.Equal(2, lines.Length);
        Assert.Matches(@"^\S.* disk on fire$", lines[0]);
        Assert.Contains("Assert failed at ", lines[1]);
    }
}
