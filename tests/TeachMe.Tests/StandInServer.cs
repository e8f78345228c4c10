/*
 * Starts a Python script as a child process on a free loopback port for the tests and kills it
 * when the fixture is disposed. The constructor picks the port first and then walks up from the
 * test's base directory until it finds the script. It starts python3 with the script path and the
 * port as arguments, and waits for the script's first line of output before returning. Port then
 * tells tests where to connect.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace TeachMe.Tests
{
    /// <summary>
    /// Runs stubs/server/server.py on a free 127.0.0.1 port while the class's tests run.
    /// </summary>
    public class StandInServer : IDisposable
    {
        private readonly Process _server;

        public StandInServer()
        {
            // Binding to port 0 lets the operating system choose an unused port, which is read
            // back and then released so that the script can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.py")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            _server = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1}", Path.Combine(dir, "stubs", "server", "server.py"), Port))
                                        {
                                            UseShellExecute = false,
                                            RedirectStandardOutput = true
                                        });
            // Blocks until the script writes its first line, so the constructor returns only after
            // the script has produced output.
            _server.StandardOutput.ReadLine();
        }

        public int Port { get; private set; }

        public void Dispose()
        {
            _server.Kill();
            _server.WaitForExit();
        }
    }
}
