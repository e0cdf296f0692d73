// Stands in for the host's shutdown service (the system's `shutdown` command that Functions.Shutdown starts at the end of a
// batch when the shutdown option is on). This machine is never shut down or restarted: the request is recorded instead, as a
// line in the program's log and a line in ShutdownRequest.txt in the temporary folder. It is compiled into the framework,
// whose Functions.Shutdown hands on to it (Stubs.csproj leaves it out).
using System;
using System.IO;
using AlnoZa.AppFx;

namespace AlnoZa.Utils
{
    internal static class SystemShutdown
    {
        /// <summary>The file each request is added to, one line each.</summary>
        public static readonly string RecordPath = Path.Combine(Path.GetTempPath(), "ShutdownRequest.txt");

        public static void Request(bool force, bool powerOff)
        {
            string request = (powerOff ? "power off" : "restart") + (force ? " (forced)" : "") + " requested by " + AppDomain.CurrentDomain.FriendlyName;
            Logger.GetLogger("Shutdown").Info(request + "; recorded in " + RecordPath + ", not carried out");
            File.AppendAllText(RecordPath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + request + Environment.NewLine);
        }
    }
}
