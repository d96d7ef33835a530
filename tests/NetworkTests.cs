/*
 * Runs the example program over real sockets. One side runs in this test process through
 * BuildScene and Player. The other is a Peer: a separate dotnet process driven by console commands
 * such as "type", "click", "show", "wait" and "quit", with its output collected. RunUntil steps
 * frames at a real pace until a condition holds, and the count of NetworkView objects shows who is
 * connected. The tests cover a client finding a server and leaving, face, eye and tongue data
 * reaching the server, the UDP search ignoring everything but the marker, and the RPC handlers on
 * empty text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// BroadCast broadcasts to a fixed address: these tests run only in the private network namespace of tests/run.
public class NetworkTests : SceneTest
{
    /// <summary>
    /// Only a datagram whose text equals this marker makes the client connect; any other text is
    /// reported as of no use.
    /// </summary>
    const string Marker = "123!!@@##$$%%-MessageFormServerBroadCast";

    public NetworkTests()
    {
        // Fails every test at once unless the interface ft0 exists, naming the script to run them
        // through.
        Assert.True(NetworkInterface.GetAllNetworkInterfaces().Any(n => n.Name == "ft0"), "run the network tests through tests/run");
    }

    // The example started as a second process, driven through its console.
    sealed class Peer : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Both builders are filled from the process's reader threads, so every read and every
        /// append locks the builder.
        /// </summary>
        readonly StringBuilder output = new StringBuilder(), errors = new StringBuilder();

        public Peer(string args)
        {
            // The example's build output, four directories above the test binaries.
            string example = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../example/bin/Debug/net10.0/Example.dll"));
            process = Process.Start(new ProcessStartInfo("dotnet", example + " " + args)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            });
            // The handlers are attached before BeginOutputReadLine and BeginErrorReadLine start
            // the asynchronous reads.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Output { get { lock (output) return output.ToString(); } }
        public string Errors { get { lock (errors) return errors.ToString(); } }
        /// <summary>
        /// Each command is flushed at once, so the peer gets it immediately instead of when the
        /// buffer fills.
        /// </summary>
        public void Send(string command) { process.StandardInput.WriteLine(command); process.StandardInput.Flush(); }
        public bool Exited => process.HasExited;

        public void Dispose()
        {
            // Kills a peer that is still running, then waits, so the process has ended by the time
            // Dispose returns.
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
        }
    }

    // Frames at about their real pace, so that the peer and the sockets keep up.
    static bool RunUntil(Func<bool> done, float seconds)
    {
        // Checks done before each frame, so a condition that already holds costs no frame. Returns
        // false once more than the given seconds have passed. Frames are spaced by 15 ms plus the
        // frame's own time.
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Player.RunFrames(1);
            Thread.Sleep(15);
        }
        return true;
    }

    /// <summary>
    /// The assertions use this as a count: 1 once a server runs, 2 with a client's RPC object
    /// connected, and 0 on a client with no server.
    /// </summary>
    static int Views => UnityEngine.Object.FindObjectsOfType<NetworkView>().Length;

    static void Udp(int port, string text)
    {
        using var udp = new UdpClient();
        // Encoding.Unicode is UTF-16 little-endian; the marker test shows the client reads text in
        // this form.
        byte[] data = Encoding.Unicode.GetBytes(text);
        udp.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, port));
    }

    /// <summary>
    /// Builds a client scene on that port, types the port and clicks the start button, as a user
    /// would.
    /// </summary>
    void StartSearch(int port)
    {
        BuildScene(port: port);
        Player.Command("type " + port);
        Player.Command("click 开始");
    }

    [Fact]
    public void AClientFindsTheServerConnectsAndLeaves()
    {
        BuildScene(server: true, port: 7101);
        // The server's own view appears within 3 seconds.
        Assert.True(RunUntil(() => Views == 1, 3));
        Assert.Contains("GUI label: Server Started", Player.Show());

        using var client = new Peer("");
        client.Send("type 7101");
        client.Send("click 开始");
        Assert.True(RunUntil(() => Views == 2, 20), "the client's RPC object appears on the server");
        client.Send("show");
        // The client reports the server at an address in the 10.231.0 range of the private
        // network.
        Assert.True(RunUntil(() => client.Output.Contains("GUI label: I'm client, receive from ip:10.231.0."), 5));

        client.Send("quit");
        // Both must happen: the peer's process ends, and the server drops that client's objects
        // and goes back to one view. The log then names player 1.
        Assert.True(RunUntil(() => client.Exited && Views == 1, 10), "the server removes the objects of a client that left");
        Assert.Contains("Clean up after player 1", log.ToString());
    }

    [Fact]
    public void FaceDataReachesTheServerAndTheClientSearchesAgainWhenItGoes()
    {
        // The server replays a frame with no face and then a face, and after waiting 1.6 s it
        // picks the panda avatar.
        string recording = Recording.Write(new[] { Recording.NoFace, Recording.Face() });
        using var server = new Peer("--server --port 7102 --replay " + recording);
        server.Send("wait 1.6");
        server.Send("click panda_avatar");
        StartSearch(7102);
        // Connected means that ClientStart exists, its nt is set and two views are present.
        Assert.True(RunUntil(() => ClientStart.Instance != null && ClientStart.Instance.nt != null && Views == 2, 20), "connected");

        // "show" is sent again every 100 ms, because the peer's output only grows when it prints.
        Assert.True(RunUntil(() => { server.Send("show"); Thread.Sleep(100); return server.Output.Contains("panda_avatar-"); }, 10), "the server shows an avatar");

        // 22 points, from (300,400) to (405,463) with x = 300 + 5i and y = 400 + 3i, then three
        // more numbers, all joined by semicolons.
        string face = string.Join(";", Enumerable.Range(0, 22).Select(i => (300 + i * 5) + "," + (400 + i * 3))) + ";2.5;10;-4";
        // The empty text goes first; the later check that the server logs exactly one receipt line
        // shows that only the full face was logged.
        ClientSender.sendFaceData("");
        ClientSender.sendFaceData(face);
        ClientSender.sendEyeOpenData("{\"leftEyeState\":1,\"leftEyeProb\":0.9}");
        ClientSender.sendTongueData("{\"tongueState\":0}");
        // Tongue state 0 and then 1, so the avatar ends with TongueOut=100.
        ClientSender.sendTongueData("{\"tongueState\":1}");
        for (int i = 0; i < 3; i++) ClientSender.sendEyeBallData("{\"leftEyeBallDistanceX\":60,\"rightEyeBallDistanceX\":60}");
        Assert.True(RunUntil(() => { server.Send("show"); Thread.Sleep(100); return server.Output.Contains("TongueOut=100") && server.Output.Contains("eyeY=-100"); }, 10),
            "the tongue and the eyes reach the avatar on the server");
        // The three trailing numbers appear in the server's errors as 2.5, -10, -4, with the
        // middle one negated.
        Assert.Contains("===: 2.5 , -10 , -4", server.Errors);
        Assert.Single(server.Errors.Split('\n'), l => l.StartsWith("==接收到的数据为："));

        server.Send("quit");
        // With the server gone, the client drops all views and shows "Receiving..." again.
        Assert.True(RunUntil(() => server.Exited && Views == 0 && Player.Show().Contains("GUI label: Receiving..."), 10), "the client searches again");
    }

    [Fact]
    public void OnlyTheMarkerStartsAConnectionAndStopEndsTheSearch()
    {
        StartSearch(7103);
        Player.RunFrames(2);
        Udp(7103, "hello");
        // Any other text is received and reported with the "no use" suffix, and no connection
        // starts.
        Assert.True(RunUntil(() => Player.Show().Contains("GUI label: I'm client, receive from ip:127.0.0.1,but it no use!"), 3));
        Udp(7103, Marker);
        // The marker gives the same line without that suffix, ending at the newline.
        Assert.True(RunUntil(() => Player.Show().Contains("GUI label: I'm client, receive from ip:127.0.0.1\n"), 3));

        // After the marker, "Receiving..." stays away for 4.5 s and is back within one more
        // second.
        Player.RunSeconds(4.5f);
        Assert.DoesNotContain("Receiving...", Player.Show());
        Player.RunSeconds(1);
        Assert.Contains("GUI label: Receiving...", Player.Show());

        Player.Command("click 停止");
        Player.RunFrames(2);
        Assert.Contains("GUI button: 开始", Player.Show());
        Thread.Sleep(200);
        // Binding a new UdpClient to 7103 throws while the search still holds the port, so this
        // checks that stop released it; the 200 ms sleep gives the socket time to close.
        using var free = new UdpClient(7103);
    }

    [Fact]
    public void EmptyTextsOnTheRpcHandlers()
    {
        BuildScene(replay: Recording.Write(new[] { Recording.NoFace, Recording.Face() }));
        // A copy of the broadcaster's RpcObject, so its handlers can be called directly through
        // SendMessage.
        var rpc = UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectsOfType<BroadCast>().Single().RpcObject);
        Player.RunSeconds(2);
        // An empty TongueDataModel and then tongue state 1 bring the tongue to 100; the three eye
        // ball messages bring eyeUp to 100.
        ControlMiddleware.Instance.ControlShetou(new TongueDataModel());
        ControlMiddleware.Instance.ControlShetou(new TongueDataModel { tongueState = 1 });
        for (int i = 0; i < 3; i++) rpc.SendMessage("receiveEyeBallData", "{\"leftEyeBallDistanceX\":60,\"rightEyeBallDistanceX\":60}");
        var bean = DataCenter.Instance.pubControlDatasBean;
        Assert.Equal((100f, 100f), (bean.tongue, bean.eyeUp));

        // Empty face and tongue texts log no receipt line and leave the tongue at 100.
        rpc.SendMessage("receiveFaceData", "");
        rpc.SendMessage("receiveTongueData", "");
        Assert.DoesNotContain("==接收到的数据为：", log.ToString());
        Assert.Equal(100, bean.tongue);
        // An empty eye ball text is not ignored: it sets eyeUp back to 0.
        rpc.SendMessage("receiveEyeBallData", "");
        Assert.Equal(0, bean.eyeUp);
    }
}
