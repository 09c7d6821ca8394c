using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AppleTvStandIn;
using SimplProgram;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One Apple TV stand-in in-process with its config written, and the user module started in the
    /// example's host against it. The library's manager and Bonjour listener are process-wide, so
    /// every test that needs them shares this fixture.
    /// </summary>
    public sealed class AppleTvFixture : IDisposable
    {
        public const string Name = "Living Room";
        private readonly List<string> received = new List<string>();
        private readonly List<string> outputs = new List<string>();

        public AppleTvFixture()
        {
            var nvram = Path.Combine(Path.GetTempPath(), "atv-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("CRESTRON_NVRAM_DIR", nvram);
            StartAppleTv();
            Host = new SimplHost(Name);
            Host.OutputChanged += (name, value) => { lock (outputs) { outputs.Add(name + " = " + value); } };
            Host.Start();
            WaitFor(() => Output("VERIFIED") == "1", 30000);
        }

        public StandInAppleTv AppleTv { get; private set; }

        /// <summary>
        /// Stops the stand-in and starts a new one on the same NVRAM folder and port, as a user
        /// restarts it with ATV_PORT set, so the module's reconnect timer finds it without Bonjour.
        /// </summary>
        public void RestartAppleTv()
        {
            var port = AppleTv.Port;
            AppleTv.Dispose();
            StartAppleTv(port);
        }

        private void StartAppleTv(int port = 0)
        {
            AppleTv = new StandInAppleTv(Name);
            AppleTv.Log += line => { lock (received) { received.Add(line); } };
            AppleTv.WriteConfig();
            AppleTv.Start(port);
        }

        public SimplHost Host { get; private set; }

        public string Output(string name)
        {
            string value;
            return Host.Outputs.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>Runs host lines such as "push NAVUP", each a little apart.</summary>
        public void Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                Assert.Null(Host.Execute(line));
                Thread.Sleep(60);
            }
        }

        public void SendOnly(params string[] lines)
        {
            foreach (var line in lines)
            {
                Assert.Null(AppleTv.Apply(line));
            }
        }

        /// <summary>Sends state lines, then waits until the module has taken them all in.</summary>
        public void Send(params string[] lines)
        {
            var marker = "settle-" + Guid.NewGuid().ToString("N");
            SendOnly(lines);
            SendOnly("client=" + marker);
            WaitOutput("CLIENTID$", marker);
        }

        public int Mark()
        {
            lock (received)
            {
                return received.Count;
            }
        }

        public int OutputMark()
        {
            lock (outputs)
            {
                return outputs.Count;
            }
        }

        /// <summary>The messages the stand-in received since mark.</summary>
        public List<string> ReceivedSince(int mark)
        {
            lock (received)
            {
                return received.Skip(mark).ToList();
            }
        }

        public List<string> OutputsSince(int mark)
        {
            lock (outputs)
            {
                return outputs.Skip(mark).ToList();
            }
        }

        /// <summary>Waits until the stand-in has received lines containing each text, in order.</summary>
        public List<string> WaitReceived(int mark, params string[] texts)
        {
            List<string> lines = null;
            WaitFor(() => InOrder(lines = ReceivedSince(mark), texts), 10000);
            return lines;
        }

        public static bool InOrder(List<string> lines, string[] texts)
        {
            int next = 0;
            foreach (var line in lines)
            {
                if (next < texts.Length && line.Contains(texts[next]))
                {
                    next++;
                }
            }
            return next == texts.Length;
        }

        public void WaitOutput(string name, string value)
        {
            WaitFor(() => Output(name) == value, 10000, name + " = " + value + " (is " + Output(name) + ")");
        }

        /// <summary>Waits until the module is paired again after an earlier test.</summary>
        public void Ready()
        {
            WaitOutput("VERIFIED", "1");
        }

        public static void WaitFor(Func<bool> condition, int milliseconds, string what = "condition")
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            AppleTv.Dispose();
        }
    }

    [CollectionDefinition("Apple TV")]
    public class AppleTvCollection : ICollectionFixture<AppleTvFixture>
    {
    }
}
