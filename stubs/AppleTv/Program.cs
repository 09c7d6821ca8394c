// Stand-in for an Apple TV, as a console program: writes the commissioning config, answers
// Bonjour and MRP, prints each message it receives, and sends the state typed as key=value lines.
using System;

namespace AppleTvStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var name = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ATV_NAME") ?? "Living Room";
            var port = int.Parse(Environment.GetEnvironmentVariable("ATV_PORT") ?? "0");
            using (var appleTv = new StandInAppleTv(name))
            {
                appleTv.Log += Console.WriteLine;
                appleTv.WriteConfig();
                appleTv.Start(port);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }
                    var error = appleTv.Apply(line);
                    if (error != null)
                    {
                        Console.WriteLine(error);
                    }
                }
            }
        }
    }
}
