using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using SapServer;

// One program at a time: the runs wait for the app to settle, and the tests that open the app's
// database or container in this process share its process-wide state.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Babel.Tests
{
    /// <summary>
    /// Runs the program as a user would here: the SAP stand-in in this process, on its own port
    /// and state file, and the app in the text host with its own home folder (database, logs,
    /// preferences), fed a list of commands. Several runs share the home folder, so a second run is
    /// the program started again.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        private readonly WebApplication sap;
        private readonly int port;

        public string Home { get; }
        public string StatePath { get; }
        public string Culture { get; set; } = "en-US";

        private AppRun()
        {
            Home = Directory.CreateTempSubdirectory("babel-run-").FullName;
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            StatePath = Path.Combine(Home, "sap-world.json");
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            sap = StandIn.Build(port.ToString(), AppContext.BaseDirectory, StatePath);
            sap.StartAsync().GetAwaiter().GetResult();
        }

        public static AppRun Start() => new AppRun();

        /// <summary>
        /// Starts the program, types the commands, quits, and returns what the screen showed.
        /// </summary>
        public string Run(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Home,
            };
            // The host runs on this test assembly's runtime settings and dependencies, which hold
            // the host's and the stand-in's.
            string tests = Path.Combine(AppContext.BaseDirectory, typeof(AppRun).Assembly.GetName().Name!);
            foreach (string arg in new[] { "exec", "--runtimeconfig", tests + ".runtimeconfig.json", "--depsfile", tests + ".deps.json",
                Path.Combine(AppContext.BaseDirectory, "TextHost.dll"), "--prefs", Path.Combine(Home, "prefs.json"),
                "--pref", "prefConnectionType=CONNECTION_TEST_INTERNAL", "--console-log", Path.Combine(Home, "console.log"), "--culture", Culture })
            {
                start.ArgumentList.Add(arg);
            }
            start.Environment["HOME"] = Home;
            start.Environment["HTTP_PROXY"] = $"http://127.0.0.1:{port}";
            start.Environment["NO_PROXY"] = string.Empty;
            using Process host = Process.Start(start)!;
            Task<string> output = host.StandardOutput.ReadToEndAsync();
            Task<string> errors = host.StandardError.ReadToEndAsync();
            foreach (string command in commands)
            {
                host.StandardInput.WriteLine(command);
            }
            host.StandardInput.WriteLine("quit");
            host.StandardInput.Close();
            if (!host.WaitForExit(TimeSpan.FromMinutes(4)))
            {
                host.Kill(true);
            }
            return output.GetAwaiter().GetResult() + errors.GetAwaiter().GetResult();
        }

        /// <summary>
        /// The stand-in's world as the bookings left it.
        /// </summary>
        public JsonObject State()
        {
            return File.Exists(StatePath) ? JsonNode.Parse(File.ReadAllText(StatePath))!.AsObject() : new JsonObject();
        }

        /// <summary>
        /// The screen after the last command (the host prints the page after each one).
        /// </summary>
        public static string LastScreen(string output)
        {
            int last = output.LastIndexOf("\n> ", StringComparison.Ordinal);
            int before = last > 0 ? output.LastIndexOf("\n> ", last - 1, StringComparison.Ordinal) : -1;
            return before >= 0 ? output.Substring(before, last - before) : output;
        }

        public void Dispose()
        {
            sap.StopAsync().GetAwaiter().GetResult();
            try
            {
                Directory.Delete(Home, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
