using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Backend;
using Nakama;
using UnityEngine;

/// <summary>
/// The host: starts the backend and Nakama stand-ins, loads the scene and runs the frame loop at
/// about 60 frames a second until standard input closes. A line typed meanwhile is a debug console
/// command, such as "Test Push 0 5".
/// </summary>
public static class Program
{
    public static void Main()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string baseUrl = "http://127.0.0.1:" + port + "/";
        new BackendServer(baseUrl);
        NakamaServer.Start("127.0.0.1", 7350);
        Scene.Load(baseUrl, "127.0.0.1", 7350);

        var commands = new ConcurrentQueue<string>();
        var input = Task.Run(() =>
        {
            string line;
            while ((line = System.Console.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
        });
        while (!input.IsCompleted)
        {
            string command;
            while (commands.TryDequeue(out command))
            {
                var words = command.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                if (words.Length >= 2)
                {
                    SeganX.Console.Execute(words[0], words[1], words.Skip(2).ToArray());
                }
            }
            PlayerLoop.Tick(1f / 60);
            Thread.Sleep(16);
        }
        PlayerLoop.SendApplicationPause(true);
        PlayerLoop.Tick(1f / 60);
    }
}
