// Stand-in for the Crestron SDK: the settings that replace what a real control processor knows
// about itself. Each one is read from an environment variable, with a default.
using System;
using System.IO;

namespace Crestron.SimplSharp
{
    public static class StandInSettings
    {
        /// <summary>Folder that the processor's \NVRAM\ root maps to (CRESTRON_NVRAM_DIR).</summary>
        public static string NvramFolder
        {
            get { return Get("CRESTRON_NVRAM_DIR", Path.Combine(Path.GetTempPath(), "crestron-nvram")); }
        }

        /// <summary>Processor serial (TSID) answered by the "ver" command (CRESTRON_SERIAL).</summary>
        public static string Serial
        {
            get { return Get("CRESTRON_SERIAL", "1A2B3C4D"); }
        }

        /// <summary>Processor MAC address, colon-separated (CRESTRON_MAC).</summary>
        public static string Mac
        {
            get { return Get("CRESTRON_MAC", "00:10:7f:a1:b2:c3"); }
        }

        /// <summary>
        /// Loopback address used on the wire in place of the mDNS group 224.0.0.251
        /// (CRESTRON_MDNS_ADDRESS); nothing leaves 127.0.0.0/8.
        /// </summary>
        public static string MdnsAddress
        {
            get { return Get("CRESTRON_MDNS_ADDRESS", "127.0.0.251"); }
        }

        public const string MdnsGroup = "224.0.0.251";

        /// <summary>Maps a processor path such as \NVRAM\Zenvatix\x.json into the NVRAM folder.</summary>
        public static string MapPath(string path)
        {
            const string root = @"\NVRAM\";
            if (path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                return Path.Combine(NvramFolder, path.Substring(root.Length).Replace('\\', Path.DirectorySeparatorChar));
            }
            return path;
        }

        private static string Get(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }
    }
}
