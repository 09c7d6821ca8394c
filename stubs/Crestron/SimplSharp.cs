// Stand-in for the Crestron SDK (Crestron.SimplSharp): only the members this project calls,
// doing their work on plain .NET.
using System;
using System.Threading;

namespace Crestron.SimplSharp
{
    /// <summary>Re-entrant lock, as the library relies on.</summary>
    public class CCriticalSection
    {
        private readonly object gate = new object();

        public void Enter()
        {
            Monitor.Enter(gate);
        }

        public void Leave()
        {
            Monitor.Exit(gate);
        }
    }

    public delegate void CTimerCallbackFunction(object userSpecific);

    /// <summary>Timer on a thread-pool timer; a stopped timer stays silent until Reset.</summary>
    public class CTimer : IDisposable
    {
        private readonly Timer timer;
        private readonly long dueTime, repeatPeriod;

        public CTimer(CTimerCallbackFunction callback, object userSpecific, long dueTime, long repeatPeriod)
        {
            this.dueTime = dueTime;
            this.repeatPeriod = repeatPeriod;
            timer = new Timer(state => callback(state), userSpecific, dueTime, repeatPeriod);
        }

        public CTimer(CTimerCallbackFunction callback, long dueTime)
            : this(callback, null, dueTime, Timeout.Infinite)
        {
        }

        public void Stop()
        {
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Reset()
        {
            Reset(dueTime, repeatPeriod);
        }

        public void Reset(long dueTime, long repeatPeriod)
        {
            timer.Change(dueTime, repeatPeriod);
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }

    public class CEvent
    {
        private readonly AutoResetEvent handle = new AutoResetEvent(false);

        public void Close()
        {
            handle.Close();
        }

        public bool Reset()
        {
            return handle.Reset();
        }

        public bool Set()
        {
            return handle.Set();
        }

        public bool Wait(int timeOutInMs)
        {
            return handle.WaitOne(timeOutInMs);
        }
    }

    public class CMutex
    {
        private readonly SemaphoreSlim handle = new SemaphoreSlim(1, 1);

        public void Close()
        {
            handle.Dispose();
        }

        public void ReleaseMutex()
        {
            handle.Release();
        }

        public bool WaitForMutex()
        {
            handle.Wait();
            return true;
        }
    }

    /// <summary>The processor's error log, written to the console.</summary>
    public static class ErrorLog
    {
        public static void Notice(string format, params object[] args)
        {
            Write("Notice", format, args);
        }

        public static void Warn(string format, params object[] args)
        {
            Write("Warning", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            Write("Error", format, args);
        }

        public static void Exception(string message, Exception ex)
        {
            Write("Error", "{0} {1}", new object[] { message, ex });
        }

        private static void Write(string level, string format, object[] args)
        {
            var text = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.WriteLine("{0}: {1}", level, text);
        }
    }

    public static class CrestronConsole
    {
        /// <summary>Answers "ver" with a version line carrying the processor serial.</summary>
        public static bool SendControlSystemCommand(string command, ref string response)
        {
            // Only "ver" is answered in this stub; any other command gets a fixed error text and
            // false, whereas a processor runs the text as a console command and returns its
            // output.
            if (command.Trim().ToLowerInvariant() != "ver")
            {
                response = "Bad or Incomplete Command";
                return false;
            }
            response = string.Format("CP4 Cntrl Eng [v2.8000.00000 (Dec 14 2026), #{0}] @E-{1}",
                StandInSettings.Serial, StandInSettings.Mac.Replace(":", string.Empty));
            return true;
        }
    }

    public static class CrestronEthernetHelper
    {
        public enum ETHERNET_PARAMETER_TO_GET
        {
            GET_MAC_ADDRESS
        }

        public static string GetEthernetParameter(ETHERNET_PARAMETER_TO_GET what, short adapterId)
        {
            // Whatever parameter and adapter are asked for, this stub returns the configured MAC
            // text, whereas the SDK returns the requested parameter of that adapter.
            return StandInSettings.Mac;
        }

        public static short GetAdapterdIdForSpecifiedAdapterType(Crestron.SimplSharp.CrestronSockets.EthernetAdapterType type)
        {
            return 0;
        }
    }

    /// <summary>An IPv4 address compared by value.</summary>
    public class IPAddress
    {
        internal readonly System.Net.IPAddress Address;

        public IPAddress(byte[] address)
        {
            Address = new System.Net.IPAddress(address);
        }

        public static IPAddress Parse(string text)
        {
            return new IPAddress(System.Net.IPAddress.Parse(text).GetAddressBytes());
        }

        public override bool Equals(object obj)
        {
            var other = obj as IPAddress;
            return other != null && Address.Equals(other.Address);
        }

        public override int GetHashCode()
        {
            return Address.GetHashCode();
        }

        public override string ToString()
        {
            return Address.ToString();
        }
    }

    public class IPEndPoint
    {
        public IPAddress Address;
        public int Port;

        public IPEndPoint(IPAddress address, int port)
        {
            Address = address;
            Port = port;
        }
    }
}
