/*
 * Shared helpers for the test classes. The first use starts an HTTP backend on a free loopback
 * port. Load resets the scene, starts the realtime server and sends console output into a fresh
 * log. RunUntil and Run advance frames, and Count searches the log. Answering creates a tiny HTTP
 * server with a fixed reply, and EventRecorder collects game events. Because the scene, the log
 * and Console.Out are process-wide statics, the assembly attribute makes the tests run one at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Backend;
using Nakama;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene against the backend and Nakama stand-ins, and runs its frames.
/// </summary>
public static class TestScene
{
    public const int RealtimePort = 7350;
    /// <summary>
    /// Set on first use of the class, so one backend serves every test in the run.
    /// </summary>
    public static readonly string BackendUrl = StartBackend();
    public static StringWriter log;

    static string StartBackend()
    {
        string url = "http://127.0.0.1:" + FreePort() + "/";
        new BackendServer(url);
        return url;
    }

    public static int FreePort()
    {
        // Port 0 lets the OS pick a free port. The listener is stopped so that the backend can
        // then bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static Game Load(string baseUrl = null, int realtimePort = RealtimePort)
    {
        PlayerLoop.UnloadScene();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Always uses RealtimePort, whatever realtimePort says. Only the client's address follows
        // the argument.
        NakamaServer.Start("127.0.0.1", RealtimePort);
        log = new StringWriter();
        // Every console write from the game goes into the log, which is where Count looks.
        Console.SetOut(log);
        return Scene.Load(baseUrl ?? BackendUrl, "127.0.0.1", realtimePort);
    }

    /// <summary>
    /// Frames in real time until done holds, for at most ten seconds.
    /// </summary>
    public static bool RunUntil(Func<bool> done)
    {
        var watch = Stopwatch.StartNew();
        while (!done() && watch.Elapsed.TotalSeconds < 10)
        {
            // Each pass ticks 0.02 game seconds and sleeps 20 ms of real time, so socket work on
            // other threads can finish. The ten-second limit is wall-clock time.
            PlayerLoop.Tick(0.02f);
            Thread.Sleep(20);
        }
        // Checked once more so the caller learns whether the condition held, not merely that time
        // ran out.
        return done();
    }

    public static void Run(float seconds, float deltaTime = 0.1f)
    {
        // The 0.001 margin keeps float rounding from adding an extra tick. For example, Run(0.9f,
        // 0.3f) ticks at 0, 0.3 and 0.6, then stops because the sum of about 0.9000001 is not
        // below 0.899.
        for (float time = 0; time < seconds - 0.001f; time += deltaTime)
        {
            PlayerLoop.Tick(deltaTime);
        }
    }

    public static int Count(string text)
    {
        // Splitting on the text gives one more piece than there are non-overlapping matches; an
        // empty log gives 0.
        return log.ToString().Split(text).Length - 1;
    }

    /// <summary>
    /// A loopback server that answers every request with this status and body; with no body it
    /// takes the request and never answers.
    /// </summary>
    public static string Answering(int status, string body)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                // With no body, the connection is accepted and left open with no reply, so the
                // client waits until its own timeout.
                if (body == null)
                {
                    continue;
                }
                var stream = client.GetStream();
                // Only the request line is read before the reply; any headers that follow are
                // never read.
                await new StreamReader(stream).ReadLineAsync();
                var bytes = Encoding.UTF8.GetBytes(body);
                // The reply says Connection: close and the socket is then closed, so each client
                // gets one answer. The accept loop never ends.
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " X\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
                await stream.WriteAsync(bytes);
                client.Close();
            }
        });
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
    }
}

public class EventRecorder : EventListener
{
    /// <summary>
    /// Holds the events in the order OnEvent receives them.
    /// </summary>
    public readonly List<GameEvent> events = new List<GameEvent>();

    public EventRecorder()
    {
        // Registers with the EventManager of the scene loaded at that moment, so create it after
        // TestScene.Load.
        ServiceLocator.Find<EventManager>().Register(this);
    }

    public void OnEvent(GameEvent evt, object sender)
    {
        events.Add(evt);
    }
}
