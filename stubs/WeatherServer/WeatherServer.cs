// Stand-in for the weather service (m.weather.com.cn and www.weather.com.cn). It listens on
// 127.0.0.1 as the HTTP proxy that the app's http_proxy names, and answers each request from its
// folder by the uri's path (data/<id>.html, data/sk/<id>.html) as UTF-8 JSON, or 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class WeatherServer
{
    public static void Main(string[] args)
    {
        var listener = Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("Weather service stand-in on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts answering on the port (0 takes a free one) from the folder, in the background.</summary>
    public static TcpListener Start(int port, string folder)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        Answer(client, folder);
                    }
                    catch (IOException)
                    {
                        // The client went away before the answer was written.
                    }
                });
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    private static void Answer(TcpClient client, string folder)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine()))
            {
            }
            string path = request.Length > 1 && Uri.TryCreate(request[1], UriKind.Absolute, out var uri)
                ? uri.AbsolutePath : request.Length > 1 ? request[1] : "/";
            string file = Path.Combine(folder, path.TrimStart('/'));
            bool found = !path.Contains("..") && File.Exists(file);
            byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("Not found");
            string head = "HTTP/1.1 " + (found ? "200 OK" : "404 Not Found") + "\r\n"
                + "Content-Type: " + (found ? "application/json" : "text/plain") + "; charset=utf-8\r\n"
                + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
