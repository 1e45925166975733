// Stand-in for the update server, which can't be had here. It listens on 127.0.0.1 and is
// reached through the http_proxy setting, so the program keeps its own address and the request
// line holds that whole address. For the path the program asks for, it answers the version text
// from a file (version.txt beside this one); any other path is not found.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

class UpdateServer
{
    const string VersionPath = "/diarium/files/version.txt";

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8089;
        string file = args.Length > 1 ? args[1] : Path.Combine("stubs", "UpdateServer", "version.txt");

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Serving " + file + " for " + VersionPath + " on 127.0.0.1:" + port);

        while (true)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                    // the headers are not needed
                }

                string target = request.Length > 1 ? request[1] : "";
                Uri uri;
                string path = Uri.TryCreate(target, UriKind.Absolute, out uri) ? uri.AbsolutePath : target;

                string status = "404 Not Found";
                string body = "";
                if (path == VersionPath)
                {
                    status = "200 OK";
                    body = File.ReadAllText(file);
                }
                Console.WriteLine(string.Join(" ", request) + " -> " + status);

                byte[] content = Encoding.ASCII.GetBytes(body);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Type: text/plain\r\n"
                    + "Content-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(content, 0, content.Length);
            }
        }
    }
}
