using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Static class that sets up the library's diagnostic settings.
/// </summary>
public sealed class TraceSetup
{
    /// <summary>
    /// Initializes the library's trace switch.
    /// </summary>
    public static void Initialize()
    {
        TraceController.SetTraceSwitch(
            new TraceSwitch("BrilaZo.Library.TraceLevel", "BrilaZo Library General Dignostic Switch"));
    }
}

/// <summary>
/// Helper class for writing diagnostic messages.
/// </summary>
public sealed class TraceController
{
    /// <summary>
    /// Gets the trace switch.
    /// </summary>
    public static TraceSwitch GetTraceSwitch()
    {
        return traceSwitch;
    }

    /// <summary>
    /// Sets the trace switch.
    /// </summary>
    public static void SetTraceSwitch(TraceSwitch value)
    {
        traceSwitch = value;
    }

    /// <summary>
    /// Writes a trace message to the trace listeners in the 
    /// System.Diagnostics.Trace.Listeners collection if the 
    /// trace switch is set to at least the specified level.
    /// </summary>
    public static void WriteTrace(TraceLevel traceLevel, string message)
    {
        if (traceSwitch != null && traceSwitch.Level >= traceLevel)
        {
            Trace.WriteLine(message);
        }
    }

    /// <summary>
    /// The trace switch.
    /// </summary>
    private static TraceSwitch traceSwitch = null;
} // TraceController

public class TimestampedTraceListener : TextWriterTraceListener
{
    public TimestampedTraceListener(Stream stream, String name) : base(stream, name)
    {
    }

    public TimestampedTraceListener(Stream stream) : base(stream)
    {
    }

    public TimestampedTraceListener(String fileName, String name) : base(fileName, name)
    {
    }

    public TimestampedTraceListener(String fileName) : base(fileName)
    {
    }

    public TimestampedTraceListener(TextWriter writer, String name) : base(writer, name)
    {
    }

    public TimestampedTraceListener(TextWriter writer) : base(writer)
    {
    }

    public override void WriteLine(string message)
    {
        base.Write(DateTime.Now.ToString());
        base.Write(" ");
        base.WriteLine(message);
    }
}

/// <summary>
/// Helper class for assertions that are written to the trace.
/// </summary>
public sealed class AssertHelper
{
    /// <summary>
    /// Gets a stack frame description.
    /// </summary>
    public static string FormatStackLocation(int frames)
    {
        StackFrame sf = new StackFrame(frames, true);
        return sf.GetFileName() + "(" + sf.GetFileLineNumber() + ")";
    }

    /// <summary>
    /// Writes the caller's location to the trace if the condition is false.
    /// </summary>
    public static void Assert(bool cond)
    {
        if (!cond && TraceController.GetTraceSwitch() != null &&
            TraceController.GetTraceSwitch().Level >= TraceLevel.Error)
        {
            Trace.WriteLine("Assert failed at " + FormatStackLocation(2));
        }
    }
} // AssertHelper
