using System;

namespace SimplProgram
{
    /// <summary>
    /// Starts the user module with the Apple TV's name (first argument, or ATV_NAME), prints every
    /// output as NAME = value, and takes push/release/set lines from stdin.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var name = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ATV_NAME") ?? "Living Room";
            var host = new SimplHost(name);
            host.OutputChanged += (output, value) => Console.WriteLine("{0} = {1}", output, value);
            host.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                var error = host.Execute(line);
                if (error != null)
                {
                    Console.WriteLine(error);
                }
            }
        }
    }
}
