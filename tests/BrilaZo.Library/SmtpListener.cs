using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A one-message SMTP server on 127.0.0.1 that records every line it receives.
/// </summary>
sealed class SmtpListener : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly StringBuilder received = new StringBuilder();
    readonly Thread thread;

    public SmtpListener()
    {
        listener.Start();
        thread = new Thread(Serve) { IsBackground = true };
        thread.Start();
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public string Received()
    {
        thread.Join(10000);
        lock (received) return received.ToString();
    }

    void Serve()
    {
        try
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                writer.WriteLine("220 localhost");
                bool data = false;
                for (string line; (line = reader.ReadLine()) != null; )
                {
                    lock (received) received.AppendLine(line);
                    string verb = line.Split(' ')[0].ToUpperInvariant();
                    if (data) { data = line != "."; if (!data) writer.WriteLine("250 queued"); }
                    else if (verb == "DATA") { data = true; writer.WriteLine("354 end with ."); }
                    else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                    else writer.WriteLine("250 ok");
                }
            }
        }
        catch (SocketException) { }
    }

    public void Dispose() => listener.Stop();
}
