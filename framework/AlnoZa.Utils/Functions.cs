using System;
using System.Diagnostics;
using System.Media;
using System.Text;

namespace AlnoZa.Utils
{
    /// <summary>
    /// Helpers the programs share.
    /// </summary>
    public static class Functions
    {
        public enum FinishSound
        {
            FSND_SUCCESS,
            FSND_FAIL,
            Success = FSND_SUCCESS,
            Fail = FSND_FAIL,
        }

        /// <summary>Text whose characters each hold one byte of UTF-8 (as the engine hands it over), decoded.</summary>
        public static string Utf8ToUnicode(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 0xFF)
                    return text;
                bytes[i] = (byte)text[i];
            }
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>The text as UTF-16 (little-endian) bytes, the form the engine takes file paths in.</summary>
        public static byte[] UnicodeToByteArray(string text)
        {
            return Encoding.Unicode.GetBytes(text ?? string.Empty);
        }

        /// <summary>Starts a helper program of the suite (CommonBin) with the arguments; with wait, returns when it has
        /// ended. False when it could not be started.</summary>
        public static bool LaunchTool(Programs.ToolID tool, string arguments, bool wait)
        {
            try
            {
                string exe = FileUtils.CombinePath(FileUtils.GetDvsPath(FileUtils.DvsFolderType.CommonBin), tool + ".exe");
                using (Process process = Process.Start(exe, arguments))
                {
                    if (wait)
                        process.WaitForExit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Starts the system-report tool on the programs' logs, to send them to support.</summary>
        public static bool RunLogReport()
        {
            return LaunchTool(Programs.ToolID.DVSSysReport, "-logs \"" + FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData) + "\"", false);
        }

        /// <summary>True when the AVG antivirus runs (it is known to block downloads).</summary>
        public static bool checkForAVG()
        {
            foreach (string name in new[] { "avgui", "avgsvc", "avgnt", "avgidsagent" })
                if (Process.GetProcessesByName(name).Length > 0)
                    return true;
            return false;
        }

        /// <summary>Turns the computer off (powerOff) or restarts it; force closes programs that do not end by themselves. The
        /// host's shutdown is a stand-in here (stubs/SystemShutdown.cs): it records the request.</summary>
        public static void Shutdown(bool force, bool powerOff)
        {
            SystemShutdown.Request(force, powerOff);
        }

        /// <summary>Plays the system sound that tells a job ended well (Asterisk) or badly (Hand).</summary>
        public static void PlayFinishSound(FinishSound sound)
        {
            // Off Windows Mono plays it through ALSA; with no sound card its player never ends and keeps a thread busy.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT && !System.IO.Directory.Exists("/dev/snd"))
                return;
            (sound == FinishSound.FSND_SUCCESS ? SystemSounds.Asterisk : SystemSounds.Hand).Play();
        }
    }
}
