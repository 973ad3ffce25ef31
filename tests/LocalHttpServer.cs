using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A small HTTP server on 127.0.0.1 for the update tests: it serves Files by the last segment of
/// the requested path, so it answers a proxy's absolute request too, and keeps every request head.
/// With ProxyCredential set, a request without that Basic Proxy-Authorization gets 407.
/// </summary>
sealed class LocalHttpServer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
    public readonly List<string> Requests = new List<string>();
    public string ProxyCredential;

    public LocalHttpServer()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    public string Url(string file)
    {
        return "http://127.0.0.1:" + Port + "/" + file;
    }

    void Serve()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(delegate { using (client) Answer(client.GetStream()); });
            }
        }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
    }

    void Answer(NetworkStream stream)
    {
        StreamReader reader = new StreamReader(stream, Encoding.ASCII);
        string line, head = reader.ReadLine();
        while (!string.IsNullOrEmpty(line = reader.ReadLine()))
        {
            head += "\n" + line;
        }
        lock (Requests) Requests.Add(head);
        string path = head.Split(' ')[1];
        byte[] body;
        string status = "404 Not Found", extra = "";
        if (ProxyCredential != null && !head.Contains("Proxy-Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(ProxyCredential))))
        {
            status = "407 Proxy Authentication Required";
            extra = "Proxy-Authenticate: Basic realm=\"proxy\"\r\n";
            body = new byte[0];
        }
        else if (Files.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out body))
        {
            status = "200 OK";
        }
        else
        {
            body = new byte[0];
        }
        byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + extra + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(header, 0, header.Length);
        stream.Write(body, 0, body.Length);
    }

    public void Dispose()
    {
        listener.Stop();
    }
}
