using System;
using System.IO;
using System.Reflection;

namespace FakeSetup
{
    /// <summary>
    /// A setup for the tests: it leaves its arguments beside itself, prints them and exits with 7.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            File.WriteAllText(Assembly.GetEntryAssembly().Location + ".args", string.Join(" ", args));
            Console.Write("installed " + string.Join(" ", args));
            return 7;
        }
    }
}
