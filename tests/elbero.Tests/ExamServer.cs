using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace elbero.Tests
{
    /// <summary>
    /// Runs stubs/server/serve, the exam server's stand-in, for the tests that share it, and
    /// points the app at it through the ELBERO_SERVER setting.
    /// </summary>
    public sealed class ExamServer : IDisposable
    {
        public const string Address = "http://127.0.0.1:8765";

        readonly Process _server;

        /// <summary>
        /// The lines the server logged, one for each request.
        /// </summary>
        public static ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        public ExamServer()
        {
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "elbero.slnx")))
                root = Path.GetDirectoryName(root);

            _server = Process.Start(new ProcessStartInfo(Path.Combine(root, "stubs", "server", "serve"))
            {
                RedirectStandardError = true,
                RedirectStandardOutput = true
            });
            _server.ErrorDataReceived += (s, e) => Requests.Enqueue(e.Data);
            _server.BeginErrorReadLine();
            _server.BeginOutputReadLine();

            for (var i = 0; !IsListening() && i < 100; i++)
                Thread.Sleep(100);
            Environment.SetEnvironmentVariable("ELBERO_SERVER", Address);
        }

        /// <summary>
        /// Runs the action with the app pointed at a port where no server listens.
        /// </summary>
        public static void Offline(Action action)
        {
            Environment.SetEnvironmentVariable("ELBERO_SERVER", "http://127.0.0.1:9");
            try
            {
                action();
            }
            finally
            {
                Environment.SetEnvironmentVariable("ELBERO_SERVER", Address);
            }
        }

        static bool IsListening()
        {
            try
            {
                using (new TcpClient("127.0.0.1", 8765))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _server.Kill(true);
            _server.WaitForExit();
        }
    }

    [CollectionDefinition(nameof(ExamServer))]
    public class ExamServerCollection : ICollectionFixture<ExamServer>
    {
    }
}
