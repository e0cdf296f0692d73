// Stands in for the suite's system-report tool DVSSysReport (CommonBin), which Functions.LaunchTool starts from the Help menu
// (log report: "-logs <the suite's application-data folder>"; system report) to gather what support needs. It sends nothing:
// it writes one report file in the temporary folder with its arguments, the programs' logs (*.exe.log in the temporary
// folder, *.log in a -logs folder), the OS and the memory, and prints where the file is.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Stubs
{
    static class DVSSysReport
    {
        static int Main(string[] args)
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine("Arguments: " + string.Join(" ", args));
            report.AppendLine("OS: " + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? ", 64-bit" : "") + ", " + Environment.ProcessorCount + " processors, machine " + Environment.MachineName);
            if (File.Exists("/proc/meminfo"))
                report.AppendLine("Memory: " + string.Join(", ", File.ReadAllLines("/proc/meminfo").Where(line => line.StartsWith("Mem")).Select(line => string.Join(" ", line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))));
            int logs = Array.IndexOf(args, "-logs");
            string[] logFolders = logs >= 0 && logs + 1 < args.Length && Directory.Exists(args[logs + 1]) ? new[] { args[logs + 1] } : new string[0];
            foreach (string log in Directory.GetFiles(Path.GetTempPath(), "*.exe.log").Concat(logFolders.SelectMany(folder => Directory.GetFiles(folder, "*.log", SearchOption.AllDirectories))))
                report.AppendLine().AppendLine("== " + log).AppendLine(File.ReadAllText(log));
            string path = Path.Combine(Path.GetTempPath(), "DVSSysReport-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".txt");
            File.WriteAllText(path, report.ToString());
            Console.WriteLine("System report written to " + path);
            return 0;
        }
    }
}
