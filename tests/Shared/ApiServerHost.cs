using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Tests.Shared
{
    /// <summary>
    /// Starts the API server stand-in (stubs/ApiServer, its built dll) on a free loopback port and
    /// stops it on Dispose. Each instance is its own server process with its own port and fresh
    /// in-memory state (sessions, tokens, devices). Usable directly or as an xunit IClassFixture.
    /// The test project references stubs/ApiServer with ReferenceOutputAssembly="false" so the
    /// dll is built beside it. In the test csproj:
    ///   &lt;Compile Include="../Shared/**/*.cs" /&gt;
    ///   &lt;ProjectReference Include="../../stubs/ApiServer/ApiServer.csproj" ReferenceOutputAssembly="false" /&gt;
    /// The server process also ends when the test process ends (--parentpid).
    /// </summary>
    public sealed class ApiServerHost : IDisposable
    {
        private readonly Process _process;

        /// <summary>What the server has printed (e.g. each image record it receives).</summary>
        public System.Collections.Concurrent.ConcurrentQueue<string> Salida { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

        /// <summary>Port the server listens on (127.0.0.1).</summary>
        public int Port { get; }

        /// <summary>Base address without trailing slash, e.g. http://127.0.0.1:5123</summary>
        public string BaseUrl => $"http://127.0.0.1:{Port}";

        /// <summary>Address answering the caller's IP as plain text (REGISTROSESION_IP_SERVICE).</summary>
        public string IpServiceUrl => BaseUrl + "/ip";

        public ApiServerHost()
        {
            var dll = ServerDll();
            var psi = new ProcessStartInfo("dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(dll),
            };
            psi.ArgumentList.Add(dll);
            psi.ArgumentList.Add("--urls");
            psi.ArgumentList.Add("http://127.0.0.1:0");
            psi.ArgumentList.Add("--parentpid");
            psi.ArgumentList.Add(Environment.ProcessId.ToString());
            psi.Environment.Remove("ASPNETCORE_URLS");

            var ready = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
            _process = new Process { StartInfo = psi, EnableRaisingEvents = true };
            _process.OutputDataReceived += (s, e) =>
            {
                if (e.Data != null) Salida.Enqueue(e.Data);
                var m = e.Data == null ? null : Regex.Match(e.Data, @"http://127\.0\.0\.1:(\d+)");
                if (m != null && m.Success) ready.TrySetResult(int.Parse(m.Groups[1].Value));
            };
            _process.ErrorDataReceived += (s, e) => { };
            _process.Exited += (s, e) => ready.TrySetResult(-1);
            _process.Start();
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();

            Port = ready.Task.Wait(TimeSpan.FromSeconds(90)) ? ready.Task.Result : -1;
            if (Port <= 0)
            {
                Dispose();
                throw new InvalidOperationException("El servidor API no ha arrancado: " + dll);
            }
        }

        public void Dispose()
        {
            try
            {
                if (!_process.HasExited)
                {
                    _process.Kill(true);
                    _process.WaitForExit(10000);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// .build/SLOT/bin/TESTS/CONFIG/TFM/ (this test's output) -> .build/SLOT/bin/ApiServer/CONFIG/TFM/ApiServer.dll
        /// </summary>
        private static string ServerDll()
        {
            var tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var config = tfm.Parent;
            var binRoot = config.Parent.Parent;
            return Path.Combine(binRoot.FullName, "ApiServer", config.Name, tfm.Name, "ApiServer.dll");
        }
    }
}
